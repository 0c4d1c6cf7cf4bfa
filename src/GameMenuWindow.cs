/*
 * Holds the main-menu button handlers. They start a level, open the skin, help, code and mission
 * windows through GameWindowManager with the same arguments, open settings directly, and send
 * analytics events for starting and for help.
 */
using UnityEngine;
using EvsaRia;
using UnityEngine.UI;

public class GameMenuWindow : GameWindowBase<GameMenuWindow>
{
    public void PlayGame()
    {
        SingleMono<GameManager>.Instance.LevelBegin(true);

        TJGsa.Event(new TJGsa.Param()
        {
            id = "start"
        });
    }
    public void ToSkin()
    {
        GameWindowManager.ShowWindowManaged(SingleMono<GameSkinWindow>.Instance, true, 2, 0);
    }

    public void ToHelp()
    {
        GameWindowManager.ShowWindowManaged(SingleMono<GameHelpWindow>.Instance, true, 2, 0);
        TJGsa.Event(new TJGsa.Param()
        {
            id = "help"
        });

    }
    public void ToCode()
    {
        GameWindowManager.ShowWindowManaged(SingleMono<GameCodeWindow>.Instance, true, 2, 0);
    }

    public void OpenSetting()
    {
        // Settings opens through its own Show rather than the manager, in line with its
        // MainGroupManaged override of false.
        SingleMono<GameSettingWindow>.Instance.Show(2);
    }
    public void ToMission()
    {
        GameWindowManager.ShowWindowManaged(SingleMono<GameMissionWindow>.Instance, true, 2, 0);
    }
}
