using UnityEngine;
namespace People
{
    public class PeopleDebug : PeopleBase
    {
        [SerializeField] string info;
        public bool PauseGame_OnlyEditor;
        public override void Enter()
        {
            base.Enter();
#if UNITY_EDITOR
            if (PauseGame_OnlyEditor)
            {
                UnityEditor.EditorApplication.isPaused = true;
            }
#endif
            print(info);
            Exit();
        }
    }
}
