/*
 * Runs the revive offer. Showing it starts a countdown from coutDownTime to 0, and the level fails
 * if the countdown ends. Reviving by rewarded ad or by paying reliveMoneyCost calls LevelRelive
 * and stops the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvsaRia;
using UnityEngine.UI;
using TJ.DevKit;
public class GameReliveWindow : GameWindowBase<GameReliveWindow>
{
    public Text countDownText;
    public int coutDownTime = 5;

    public int reliveMoneyCost;
    public override void Show(int effectIndex)
    {
        base.Show(effectIndex);
        StopAllCoroutines();
        StartCoroutine(CountDown());
    }
    /// <summary>
    /// With coutDownTime 5 the text shows 5, 4, 3, 2, 1, 0 at one-second steps, so ReliveFail runs
    /// about 6 seconds after Show.
    /// </summary>
    IEnumerator CountDown()
    {
           for (int i = coutDownTime; i >=0 ; i--)
        {

            countDownText.text = i.ToString();
            yield return new WaitForSeconds(1);
        }
        ReliveFail();
    }
 
    void Relive()
    {
        SingleMono<GameManager>.Instance.LevelRelive();
    
    }
    public void ReliveFail()
    {
        SingleMono<GameManager>.Instance.LevelFail();
        StopAllCoroutines();
    }
    /// <summary>
    /// Development run mode skips the ad. Otherwise the relive, its analytics event and stopping
    /// the countdown all wait for the ad's reward callback.
    /// </summary>
    public void ReliveByAds()
    {

        if (SingleMono<GameManager>.Instance.runMode==GameManager.RunMode.Development)
        {
            Relive();
            StopAllCoroutines();
            return;
        }
        //需要广告
        TJAds.Param p = new TJAds.Param();
        p.cbi.Add(EventType.发放奖励, () =>
        {
            TJGsa.Event(new TJGsa.Param()
            {
                id = "revive_free"
            });
            Relive();
            StopAllCoroutines();
        });
        TJAds.ShowReward(p);
    
    }
    /// <summary>
    /// The coins are taken from Money directly after the balance check, rather than through
    /// MoneyAddWithEffect as BuySureUI does.
    /// </summary>
    public void ReliveByMoney()
    {
        SaveData2 sd = SingleMono<GameManager>.Instance.saveData;
        if (sd.Money< reliveMoneyCost)
        {
            SingleMono<ShowInfo>.Instance.Show("金币不足");
            return;
        }
        sd.Money -= reliveMoneyCost;
        TJGsa.Event(new TJGsa.Param()
        {
            id = "revive_coin"
        });
        Relive();
        StopAllCoroutines();
    }
    
}
