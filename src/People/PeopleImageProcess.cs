/*
 * Step that fades target and every targetsEx Image along processColor over During seconds of
 * scaled time, repeating the pass when loop is set, then continues the chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace People
{

    public class PeopleImageProcess : PeopleBase
    {
        public Image target;
        [ArrayEx]
        public Image[] targetsEx;
        public float During = 1;
        public bool realTime;
        public bool loop;
        [ConditionHideBool("loop",false)]
        public int loopCount;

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
            int loopLeft = 1;
            if (loop)
            {
                // loopCount 0 means 9999 passes; without loop, one pass runs.
                loopLeft = loopCount == 0 ? 9999 : loopCount;
            }

            // The decrement comes after the test, so loopLeft 3 runs the body three times.
            while (loopLeft-->0)
            {
                float t = 0;
                Color sourceColor = target.color;
                while (t < During)
                {
                    t += Time.deltaTime;
                    yield return  null;
                    // The closure reads t when it is called, so all Images get the same gradient
                    // point this frame.
                    Action<Image> action = image =>
                    {
                        if (controlColor)
                        {
                            image.color = processColor.Evaluate(t / During);
                        }
                    }; 
                    action.Invoke(target);
                    foreach (var image in targetsEx)
                    {
                            action.Invoke(image);
                    }
                }

                // Only target gets its starting color back after each pass; targetsEx keep the
                // last evaluated color.
                target.color = sourceColor;
            }
            
            Exit();
        }
    }
}
