/*
 * Step that keeps selectCount random targets and toggles only those; the reduced list stays, so
 * later Enters draw from it.
 */
using UnityEngine;
using Random = UnityEngine.Random;
namespace People
{
    public class PeopleGameObjectSelect : PeopleGameObject
    {
        public int selectCount = 1;
        public override void Enter()
        {
            this.RandomSelect( ref targets, selectCount);
            base.Enter();
        }

      
    }
}
