/*
 * Step that sets every GameObject in targets active or inactive to match enableState, then
 * continues the chain in the same frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace People
{
    public class PeopleGameObject : PeopleBase
    {
        [ArrayEx] 
        public List<GameObject> targets = new List<GameObject>() { null };

        public bool enableState;
        public override void Enter()
        {
            base.Enter();
            foreach (var target in targets)
            {
                target.SetActive(enableState);
            }
            Exit();
        }

    }
}
