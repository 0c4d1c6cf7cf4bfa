/*
 * Step that shuffles its targets among their own positions RandomCount times over StillTime,
 * moving each one smoothly, then continues the chain.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

namespace People
{
    public class PeopleTransformProcess : PeopleBase
    {
        [ArrayEx]
        public Transform[] targets = new Transform[1];
        public float StillTime = 5;
        public int RandomCount = 10;
        public bool RealTime;

        public override void Enter()
        {
            base.Enter();
            StartCoroutine(Process());
        }

        IEnumerator Process()
        {
            // StillTime 5 and RandomCount 10 give 0.5 s rounds.
            var roundTime = StillTime / RandomCount; //每回合耗时
            for (int i = 0; i < RandomCount; i++)
            {
                List<Coroutine> coroutines = new List<Coroutine>();
                // Positions are read fresh each round, so every round permutes where the targets
                // are now; targets[j] moves to the j-th shuffled position.
                var tarPositionsOri = targets.Select(q=>q.position).ToArray();
                //洗牌式
                var tarPositionsFin = tarPositionsOri.OrderBy(q=>Random.Range(0f, 10f)).ToArray();
                
                for (int j = 0; j < tarPositionsFin.Length; j++)
                {
                    var coroutine = StartCoroutine(moveTarget(targets[j], tarPositionsFin[j], roundTime));
                    coroutines.Add(coroutine);
                }

                if (RealTime)
                {
                    yield return new WaitForSecondsRealtime(roundTime);
                }
                else
                {
                    yield return new WaitForSeconds(roundTime);
                }

                // Stopping the movers after each round keeps them from running into the next
                // round's moves on the same Transforms.
                foreach (var coroutine in coroutines)
                {
                    StopCoroutine(coroutine);
                }
                coroutines.Clear();
            }
            Exit();
        }

        IEnumerator moveTarget(Transform tar,Vector3 posB,float during)
        {
            float t = 0;
            Vector3 posA = tar.position;
            while (t <during)
            {
                yield return null;
                // Waits a frame before the first step; Vector3.Lerp clamps t / during to 1, so a
                // frame that overshoots lands on posB.
                t += RealTime ? Time.unscaledDeltaTime : Time.deltaTime;
                tar.position = Vector3.Lerp(posA, posB, t / during);
            }
        }
    }

}
