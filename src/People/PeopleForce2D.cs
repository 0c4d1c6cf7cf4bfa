/*
 * Step that gives each Rigidbody2D in targets an impulse of size force along the up axis of dir,
 * or of its own transform when dir is unset. It can also set the spin, then continues the chain.
 */
using System.Collections.Generic;
using UnityEngine;
namespace People
{
    public class PeopleForce2D : PeopleBase
    {
        
        public float force;
        [ArrayEx]
        public List<Rigidbody2D> targets = new List<Rigidbody2D>() { null };
        [Header("there Y axis as dir")]
        public Transform dir;
        public bool setAngularVelocity;
        [ConditionHideBool("setAngularVelocity",false)]
        public float angularVelocity;

        public override void Enter()
        {
            base.Enter();
            foreach (var target in targets)
            {
                target.AddForce((dir != null ? dir.up : transform.up) * force, ForceMode2D.Impulse);
                if (setAngularVelocity)
                {
                    // Replaces the current angular velocity rather than adding to it.
                    target.angularVelocity = angularVelocity;
                }
            }
            Exit();
        }
    }
}
