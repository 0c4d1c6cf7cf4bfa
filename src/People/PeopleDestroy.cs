/*
 * Step that destroys each object in targets, or its own GameObject when the list is empty or
 * starts with null, then calls Exit.
 */
using UnityEngine;
namespace People
{
    public class PeopleDestroy : PeopleBase
    {
        [SerializeField,ArrayEx]
        Object[] targets = new Object[1];
        public bool Immediate;
        public override void Enter()
        {
            base.Enter();
            if (targets.Length == 0 || targets[0] == null)
            {
                targets = new Object[] { this.gameObject };
            }
            foreach (var target in targets)
            {
                if (!Immediate)
                {
                    Destroy(target );
                }
                else
                {
                    // Destroy waits until the end of the frame, while DestroyImmediate removes the
                    // object at once.
                    DestroyImmediate(target);
                }
            }
            Exit();
        }
    }
}
