/*
 * Step that reports an event with id evName through TJGsa.Event and passes straight on to the next
 * step.
 */
using UnityEngine;

namespace People
{
    public class PeopleAnalysis : PeopleBase
    {
        public string evName;
        public override void Enter()
        {
            base.Enter();
            TJGsa.Event(new TJGsa.Param() {id = evName} );
            Exit();
        }
    }
}
