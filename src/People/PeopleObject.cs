/*
 * Step that sets enabled on every Behaviour in targets to enableState, then continues the chain in
 * the same frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace People
{
    public class PeopleObject : PeopleBase
    {
        [ArrayEx] 
        public List<Behaviour> targets = new List<Behaviour>() { null };

        public bool enableState;
        public override void Enter()
        {
            base.Enter();
            foreach (var target in targets)
            {
                target.enabled = enableState;
            }
            Exit();
        }

    }
    
}
