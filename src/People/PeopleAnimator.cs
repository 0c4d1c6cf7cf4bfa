/*
 * Step that sets every configured trigger and bool parameter on its Animators. With an empty
 * delays array, all Animators are set at once and the chain continues in the same frame. Otherwise
 * a coroutine handles them one by one, waiting delays[i] before Animator i, and continues after
 * the last one.
 */
using System.Collections;
using UnityEngine;
namespace People
{
    public class PeopleAnimator : PeopleBase
    {
        [ArrayEx]
        public Animator[] animators = new Animator[1];
        public float[] delays;
        public AnimatorParaTrigger[] animatorParaTriggers;
        public AnimatorParaBool[] animatorParaBools;

        /// <summary>
        /// Holds the parameter name that both subclasses pass to SetTrigger or SetBool.
        /// </summary>
        public class AnimatorPara
        {
            public string name;
        }

        [System.Serializable]
        public class AnimatorParaTrigger : AnimatorPara
        {
        }
        [System.Serializable]
        public class AnimatorParaBool : AnimatorPara
        {
            public bool value;
        }
        public override void Enter()
        {
            base.Enter();
            if (delays.Length == 0)
            {
                foreach (var animator in animators)
                {
                    foreach (var animatorParaTrigger in animatorParaTriggers)
                    {
                        animator.SetTrigger(animatorParaTrigger.name);
                    }    
                    foreach (var animatorParaBool in animatorParaBools)
                    {
                        animator.SetBool(animatorParaBool.name, animatorParaBool.value);
                    }
                }
                Exit();
            }
            else
            {
                StartCoroutine(process());
            }
        }

       IEnumerator process()
        {
            for (int i = 0; i < animators.Length; i++)
            {
                // Waits add up, so delays {0.5, 1} set the first Animator at 0.5 s and the second
                // at 1.5 s. delays needs an entry for each Animator, and WaitForSeconds follows
                // Time.timeScale.
                yield return new WaitForSeconds(delays[i]);
                Animator animator = animators[i];
                foreach (var animatorParaTrigger in animatorParaTriggers)
                {
                    animator.SetTrigger(animatorParaTrigger.name);
                }
                foreach (var animatorParaBool in animatorParaBools)
                {
                    animator.SetBool(animatorParaBool.name, animatorParaBool.value);
                }
            }
            Exit();
        }
    }
}
