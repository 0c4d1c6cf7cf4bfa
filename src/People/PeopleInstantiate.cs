/*
 * Step that clones each prefab and can reparent, move, rescale and activate the clone, then
 * continues the chain.
 */
using UnityEngine;
using Object = System.Object;

namespace People
{
    public class PeopleInstantiate : PeopleBase
    {
        [ArrayEx]
        public GameObject[] prefabs = new GameObject[1];
        public bool localScaleToOne;
        public bool active;
        public bool setParent;
        [ConditionHideBool("setParent", false)]
        public Transform parent;
        public bool setPos;
        [ConditionHideBool("setPos", false)]
        public Transform pos;
        
        public override void Enter()
        {
            base.Enter();
            foreach (var prefab in prefabs)
            {
                var ins = Instantiate(prefab);
                if (setParent)
                {
                    // SetParent keeps the world position, so a clone stays where Instantiate put
                    // it until setPos moves it.
                    ins.transform.SetParent(parent);
                }

                if (setPos)
                {
                    ins.transform.position = pos.position;
                }

                if (localScaleToOne)
                {
                    // This runs after reparenting, so the scale of one is relative to the new
                    // parent.
                    ins.transform.localScale = Vector3.one;
                }
                if (active)
                {
                    // Only turns the clone on; with active off, the clone keeps the prefab's
                    // state.
                    ins.SetActive(true);
                }
            }

            Exit();
        }
    }
}
