/*
 * Help window whose only action returns to the menu and logs an analytics event.
 */
using UnityEngine;

public class GameHelpWindow : GameWindowBase<GameHelpWindow>
{
    public void ToMenu()
    {
        SingleMono<GameMenuWindow>.Instance.ShowWindowManaged(true, 1, 2);
        TJGsa.Event(new TJGsa.Param() { id = "return", dic = { ["from"] = "return_help" } });
    }
}
