/*
 * Step that drives the camera's background color along processColor for During seconds of scaled
 * time, then restores the color it had at the start and continues the chain.
 */
using System.Collections;
using UnityEngine;
namespace People
{
    public class PeopleCamera : PeopleBase
    {
        public Camera target;
        public float During = 1;
        public bool realTime;
        public bool controlColor;
        [ConditionHideBool("controlColor", false)]
        public Gradient processColor = new Gradient();

        public override void Enter()
        {
            base.Enter();
            StartCoroutine(Process());
        }

       IEnumerator Process()
        {
            float t = 0;
            Color sourceColor = target.backgroundColor;
            while (t < During)
            {
                t += Time.deltaTime;
                yield return  null;
                if (controlColor)
                {
                    // With During 2, t near 1 evaluates the gradient at 0.5; with controlColor
                    // off, the loop only waits.
                    target.backgroundColor = processColor.Evaluate(t / During);
                }
            }

            target.backgroundColor = sourceColor;
            Exit();
        }
    }
}
