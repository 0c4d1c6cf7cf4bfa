/*
 * Step that waits for a time taken from randomRange, then continues the chain.
 */
using System.Collections;
using UnityEngine;
namespace People
{
    public class PeopleDelay : PeopleBase
    {
        public bool realTime;
        public Vector2 randomRange;

        public override void Enter()
        {
            base.Enter();
            StartCoroutine(Process());
        }

        IEnumerator Process()
        {
            // When x is below y, a random time in that range is picked, as with (1, 3); otherwise
            // x alone is used, so (2, 0) waits 2 seconds.
            var f = randomRange.x < randomRange.y ? Random.Range(randomRange.x, randomRange.y) : randomRange.x;
            if (realTime)
            {
                yield return new WaitForSecondsRealtime(f);
            }
            else
            {                
                yield return new WaitForSeconds(f);
            }
            Exit();
        }
    }
}
