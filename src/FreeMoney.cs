/*
 * Runs a timed free-coin button: while enabled it checks, every two seconds, the saved last-claim
 * time against a cooldown of hourCd hours, and updates a fill bar, a countdown text and an
 * Animator state. Pressing after the cooldown grants random coins and restarts it. Pressing before
 * that offers a rewarded ad, which moves the last-claim time two hours back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreeMoney : MonoBehaviour
{
    /// <summary>
    /// Cooldown in seconds, set in Awake from hourCd; the default 4 hours gives 14400.
    /// </summary>
    int secondsCd;
    public float hourCd = 4;
    public Vector2Int RewardRange = new Vector2Int(50, 200);

    public Button useButton;
    public Image processImg;
    public Text processText;
    private void OnEnable()
    {
        cdFin = null;
        StartCoroutine(StartS());
    }
    private void OnDisable()
    {
        StopAllCoroutines();
    }
    void Awake()
    {
        secondsCd = (int)(hourCd * 60 * 60);

        useButton.onClick.AddListener(Use);
    }
    /// <summary>
    /// Last shown state; it is reset to null on enable, so the first refresh always plays an
    /// animation.
    /// </summary>
    bool? cdFin;
    IEnumerator StartS()
    {
        while (true)
        {
            FreshButtonState();
            yield return new WaitForSeconds(2);
        }
    }
    private void FreshButtonState()
    {
        var sd = SingleMono<GameManager>.Instance.saveData;

        var secondsCurFrom = (int)(System.DateTime.Now - sd.LastTimeUseFreeMoney).TotalSeconds;
        // A negative gap, such as after the clock is set back, counts as 5 hours, which passes the
        // default 4-hour cooldown.
        if (secondsCurFrom < 0) secondsCurFrom = 5 * 60 * 60; 

        bool cdFinNow = secondsCurFrom > secondsCd;
        // With the default cooldown, one hour since the claim gives 3600 / 14400 = 0.25 and a
        // countdown of 03:00:00.
        processImg.fillAmount = (float)secondsCurFrom / secondsCd;
        var nextTime = new System.TimeSpan(0, 0, secondsCd - secondsCurFrom);
        processText.text = cdFinNow ? "免费金币" : nextTime.ToString(@"hh\:mm\:ss");

        if(cdFin !=cdFinNow)
        {
            GetComponent<Animator>().Play(cdFinNow ? "Fin" : "Wait");
        }
        cdFin = cdFinNow;
    }
    public void Use()
    {
        var sd = SingleMono<GameManager>.Instance.saveData;

        var secondsCurFrom = (int)(System.DateTime.Now - sd.LastTimeUseFreeMoney).TotalSeconds;
        if (secondsCurFrom < 0) secondsCurFrom = 5 * 60 * 60;

        // The cooldown is not over, so this branch only shortens it and pays nothing.
        if (secondsCurFrom <= secondsCd) 
        {
            if(!SingleMono<GameManager>.Instance.saveData.newPlayerHelpFin)
            {
                SingleMono<ShowInfo>.Instance.Show("未完成新手教程");
                return;
            }
            if (SingleMono<GameManager>.Instance.runMode == EvsaRia.GameManagerBase<GameManager>.RunMode.Development)
            {
                // Development runs skip the ad and move the claim time back two hours directly.
                sd.FreshLastTimeUseFreeMoney(sd.LastTimeUseFreeMoney-new System.TimeSpan(2,0,0));
                FreshButtonState();
                return;
            }

            TJAds.Param ads = new TJAds.Param();
            ads.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () => {
                sd.FreshLastTimeUseFreeMoney(sd.LastTimeUseFreeMoney-new System.TimeSpan(2,0,0));
                FreshButtonState();
            });
            TJAds.ShowReward(ads);

            return;
        }
        // The int overload excludes the upper bound, so the defaults give 50 to 199; effectCount
        // is r / 50, so 120 gives 2.
        var r = Random.Range(RewardRange.x, RewardRange.y);
        sd.MoneyAddWithEffect(r, EvsaRia.SaveData.MoneyEffect.FlyMoney, new EvsaRia.SaveData.MoneyChangePara() { effectCount = r / 50 });
        sd.FreshLastTimeUseFreeMoney(System.DateTime.Now);
        sd.Save();
        FreshButtonState();

        TJGsa.Event(new TJGsa.Param() { id = "gift" });
    }
}
