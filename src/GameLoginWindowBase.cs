/*
 * Daily login reward window. Each login trigger maps the saved login streak onto a cycle of
 * LoginRewards and sets every reward item's animation. A claim sends the current day's reward
 * once, or twice after a rewarded ad, and then closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class GameLoginWindowBase<T> : GameWindowBase<T> where T : GameLoginWindowBase<T>
{
    public abstract class LoginReward
    {
        public abstract void SendReward();
    }
    public abstract LoginReward[] LoginRewards { get; }
    [ArrayEx] public Animator[] RewardItems;
    /// <summary>
    /// Any value above zero skips the login event and always shows this day number; the default is
    /// 2.
    /// </summary>
    public int EditorTestToday = 2;
    int dayCur;//领取状态以day为准
    public Button claim, claimByAds;

    /// <summary>
    /// Kept out of the managed window list, so showing another managed window does not close it.
    /// </summary>
    protected override bool MainGroupManaged => false;
    protected override bool Awake()
    {
        if (!base.Awake()) return false;
        if (EditorTestToday > 0)
        {
            LoginTriggered_Ins(1);
            return true;
        }
        else
        {
            SingleMono<GameManager>.Instance.LoginTriggered += LoginTriggered_Ins;
            return true;
        }
    }
    protected virtual void LoginTriggered_Ins(int change)
    {
        // A change of zero means nothing new to show.
        if (change == 0) return;
        var sd = SingleMono<GameManager>.Instance.saveData;

        if (EditorTestToday > 0)
        {
            dayCur = EditorTestToday;
        }
        else
        {
            // Wraps the streak so it stays 1-based: with 7 rewards, day 8 gives 1 and day 14 gives
            // 7, not 0.
            dayCur = sd.ContiueLoginDay % LoginRewards.Length;
            if (dayCur == 0) dayCur = LoginRewards.Length;
        }

        Show();

        for (int i = 0; i < RewardItems.Length; i++)
        {
            // Earlier days show as received, the current day waits to be claimed, and later days
            // are locked.
            if(i+1<dayCur)
            {
                RewardItems[i].Play("Received");
            }
            else if (i + 1 == dayCur)
            {
                RewardItems[i].Play("WaitReceive");
            }
            else
            {
                RewardItems[i].Play("CantReceive");
            }
        }
    }
    void Start()
    {
        claim.onClick.AddListener(() =>
        {
            // dayCur is 1-based, so its reward sits at index dayCur - 1.
            LoginRewards[dayCur - 1].SendReward();
            RewardItems[dayCur - 1].SetTrigger("toReceived");
            StartCoroutine(DelayClose());
        });
        claimByAds.onClick.AddListener(() =>
        {
            if (SingleMono<GameManager>.Instance.runMode == EvsaRia.GameManagerBase<GameManager>.RunMode.Development)
            {
                // The ad path grants the reward twice; Development runs skip the ad itself.
                LoginRewards[dayCur - 1].SendReward();
                LoginRewards[dayCur - 1].SendReward();
                RewardItems[dayCur - 1].SetTrigger("toReceived");
                StartCoroutine(DelayClose());
                return;
            }

            TJAds.Param ads = new TJAds.Param();
            ads.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
            {
                LoginRewards[dayCur - 1].SendReward();
                LoginRewards[dayCur - 1].SendReward();
                RewardItems[dayCur - 1].SetTrigger("toReceived");
                StartCoroutine(DelayClose());
            });
            TJAds.ShowReward(ads);
        });
    }
    IEnumerator DelayClose()
    {
        // The short delay lets the toReceived animation start before the window closes; the
        // reward is not claimed twice meanwhile.
        claim.interactable = claimByAds.interactable = false;
        yield return new WaitForSeconds(0.5f);
        Close();
    }
}
