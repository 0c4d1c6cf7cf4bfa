/*
 * Trigger step that starts the chain when a 2D collision or trigger contact with the configured
 * tag arrives, up to triggerCountMax times.
 */
using UnityEngine;

namespace People
{
    public class People_T_Physics2D : PeopleBase
    {
        int triggerCountCur;
        public int triggerCountMax = -1;
        public bool CollisionEnter;
        [ConditionHideBool("CollisionEnter", false)]
        public string CollisionTag;
        public bool TriggerEnter;
        [ConditionHideBool("TriggerEnter", false)]
        public string TriggerTag;

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (CollisionEnter == false)return;
            if(collision.gameObject.tag != CollisionTag)return;
            if(CountCompute() ==false)return;
            Enter();
            // Enter is empty here, so Exit is what enters the next step.
            Exit();
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if (TriggerEnter == false) return;
            if (collision.tag != TriggerTag) return;
            if(CountCompute() ==false)return;
            Enter();
            Exit();
        }

        bool CountCompute()
        {
            // Counts every tagged hit. triggerCountMax -1 or 0 allows any number, while 2 lets the
            // first two through and stops the third.
            triggerCountCur++;
            if (triggerCountMax > 0)
            {
                if (triggerCountCur > triggerCountMax)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
