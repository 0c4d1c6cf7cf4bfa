/*
 * Starts its chain in Start; it can also be run from the Inspector's context menu.
 */
using UnityEngine;
namespace People
{
    public class People_T_Start : PeopleBase
    {
        [ContextMenu("Start")]
        void Start()
        {
            Enter();
            Exit();
        }
    }
}
