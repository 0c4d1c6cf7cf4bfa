/*
 * Step that keeps selectCount random Behaviours and toggles only those; the reduced list stays for
 * later Enters.
 */
using UnityEngine;
using Random = UnityEngine.Random;
namespace People
{
    public class PeopleObjectSelect : PeopleObject
    {
        public int selectCount = 1;
        public override void Enter()
        {
            this.RandomSelect( ref targets, selectCount);
            base.Enter();
        }

      
    }
}
