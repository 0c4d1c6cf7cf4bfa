/*
 * Three PeopleBase components that call Enter and then Exit back to back: on demand through Launch
 * or its context menu, on every enable, and on every disable.
 */
using Newtonsoft.Json;
using UnityEngine;
namespace People
{
    /// <summary>
    /// 播放出Enter和Exit的事件
    /// </summary>
    public class People_T_Event : PeopleBase
    {
        [ContextMenu("Launch")]

        public void Launch() {
            Enter();
            Exit();
        }
    }
    public class People_T_Enable : PeopleBase
    {
        [ContextMenu("OnEnable")]
        void OnEnable() {
            Enter();
            Exit();
        }
    }
    /// <summary>
    /// 播放出Enter和Exit的事件
    /// </summary>
    public class People_T_Disable : PeopleBase
    {
        [ContextMenu("OnDisable")]
        void OnDisable() {
            Enter();
            Exit();
        }
    }

}
