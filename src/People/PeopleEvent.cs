/*
 * Step that invokes the events UnityEvent and continues; the context menu entry runs it from the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
namespace People
{
    public class PeopleEvent : PeopleBase
    {
        public UnityEvent events;
        [ContextMenu("Enter")]
        public override void Enter()
        {
            base.Enter();
            events.Invoke();
            Exit();
        }

        
    }
}
