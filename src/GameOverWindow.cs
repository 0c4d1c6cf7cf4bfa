/*
 * Runs the failure screen, offering a level retry, a return to the menu, or, after a rewarded ad,
 * a retry straight into fever mode. The fever-retry button is visible only once the new-player
 * help is finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvsaRia;
using UnityEngine.UI;
using TJ.DevKit;

public class GameOverWindow : GameWindowBase<GameOverWindow>
{
    public GameObject FeverRetry;
    /// <summary>
    /// In development run mode the ad is skipped. Otherwise the retry and the fever_start event
    /// happen only inside the ad's reward callback.
    /// </summary>
    public void ForceRetry()
    {
        if (SingleMono<GameManager>.Instance.runMode==GameManager.RunMode.Development)
        {
            StartCoroutine(ForceRetryProcess());
            return;
        }
        //需要广告
        TJAds.Param p = new TJAds.Param();
        p.cbi.Add(EventType.发放奖励, () =>
        {
            StartCoroutine(ForceRetryProcess());
            TJGsa.Event(new TJGsa.Param()
            {
                id="fever_start"
            });
        });
        TJAds.ShowReward(p);
    }
    IEnumerator ForceRetryProcess()
    {
        Retry();
        // Waits one frame after Retry has begun the level, then switches the player to fever.
        yield return null;
        SingleMono<Player>.Instance.SwitchToFever();
    }
   
    public void Retry()
    {
        SingleMono<GameManager>.Instance.InitLevelMaps(true);
        SingleMono<GameManager>.Instance.LevelBegin(true);
    }
    public void ToMenu()
    {
        SingleMono<GameManager>.Instance.ToMenu(0);
        TJGsa.Event(new TJGsa.Param()
        {
            id = "return",
            dic =  { ["from"] = "return_fail" }
        });
    }
    public override void Show(int effectIndex)
    {
        base.Show(effectIndex);
        FeverRetry.SetActive(SingleMono<GameManager>.Instance.saveData.newPlayerHelpFin);
    }
}
