/*
 * Step that calls the Button's onClick listeners directly, then continues the chain in the same
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
namespace People
{
    public class PeopleButton : PeopleBase
    {
        public Button button;
        public override void Enter()
        {
            base.Enter();
            button.onClick.Invoke();
            Exit();
        }
    }
}
