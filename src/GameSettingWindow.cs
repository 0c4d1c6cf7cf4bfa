/*
 * Runs a settings window outside the main window group that either closes with effect 2 or closes
 * and hands over to the help window.
 */
using UnityEngine;
using EvsaRia;
using UnityEngine.UI;

public class GameSettingWindow : GameWindowBase<GameSettingWindow>
{
    protected override bool MainGroupManaged => false;
    public void TapCloseSetting()
    {
        Close(2);
    }
    public void OpenHelp()
    {
        Close(-1);
        GameWindowManager.ShowWindowManaged(SingleMono<GameHelpWindow>.Instance,true,1,2);
    }
}
