/*
 * Step that does nothing itself and passes straight to the next step.
 */
using UnityEngine;
namespace People
{
    public class PeopleSelect : PeopleBase
    {
        public override void Enter()
        {
            base.Enter();
            Exit();
        }
    }
}
