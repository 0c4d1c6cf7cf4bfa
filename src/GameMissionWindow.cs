/*
 * Runs daily missions chosen by the continuous-login day. FreshDay maps that day onto one of the
 * dayMissionsStrs sets, and MissionRewardsShowThis exposes that set to the base window.
 * AddMissionProcess advances a mission by CountType, and spent coins are counted through the
 * MoneyChange event. When a login trigger reports a change, state is cleared, the day is
 * recomputed, and every item is reset and rebound to its GameMissionItemIns widget. Each widget
 * shows progress and claims its reward either directly or after a rewarded ad.
 */
using UnityEngine;
using System;
using EvsaRia;
using System.Linq;
using UnityEngine.UI;

public class GameMissionWindow : GameMissionWindowBase<GameMissionWindow>
{
    [Serializable]
    public class SaveStr2 : SaveStr
    {
        public GameMissionItem[] data2;

        public override GameMissionItemBase[] data {
            get {
                return data2;
            }
            set {
                // An array whose runtime element type is not GameMissionItem becomes null here.
                data2 = value as GameMissionItem[];
            }
        }
    }
    [Serializable]
    public class IconStr
    {
        public ItemType itemType;
        public Sprite sprite;
    }
    [Serializable]
    public class GameMissionItem : GameMissionItemBase
    {
        public enum CountType
        {
            ClearMap,//完成多少关
            GotScore,//获取多少分
            PassLevel,//通过多少个大关
            UseToolItem,//使用多少次道具
            CostMoney,//花费多少金币

        }


        public CountType countType;
        public int needCount;
        [HideInInspector] public int finCount;
        [HideInInspector] public bool Received;

        [Header("设置奖励")]
        public ItemType itemType;
        public int rewardCount;
        /// <summary>
        /// Looks up the first iconStrs entry with this reward type; First throws when no entry
        /// matches.
        /// </summary>
        public Sprite Icon => SingleMono<GameMissionWindow>.Instance.iconStrs.First(q => q.itemType == itemType).sprite;
        /// <summary>
        /// Set from the widget's effectPos by InitStateShow and FreshStateShow. SendReward reads it
        /// as the start of the coin effect, so a coin reward needs one of those to have run first.
        /// </summary>
        internal Transform effectPos;

        /// <summary>
        /// A claimed mission is Fin regardless of counts. Otherwise, reaching needCount makes it
        /// claimable; for example, needCount 3 with finCount 5 is WaitReceive, since progress is
        /// never capped.
        /// </summary>
        public override SaveData.MissionState GetMissionState() {
            if (Received)
                return SaveData.MissionState.Fin;
            else {
                if (finCount >= needCount)
                    return SaveData.MissionState.WaitReceive;
                else
                    return SaveData.MissionState.NotFin;
            }

        }

        public override void SendReward() {
            var sd = SingleMono<GameManager>.Instance.saveData;
            if (itemType == ItemType.MoneyCoin) {
                sd.MoneyAddWithEffect(rewardCount, SaveData.MoneyEffect.FlyMoney
                    , new SaveData.MoneyChangePara() { beginPos = effectPos.position, effectCount = rewardCount / 50 });

            }
            else if (itemType == ItemType.AllToolItem) {
                for (int i = 0; i < sd.ToolItemPackage.Length; i++) {
                    sd.ToolItemPackage[i] += rewardCount;
                }
            }
            else {
                sd.ToolItemPackage[(int)itemType] += rewardCount;
            }
            Received = true;
            sd.Save();
            SingleMono<ShowInfo>.Instance.Show("领取成功");
        }

        public override void ResetProcess() {
            finCount = 0;
            Received = false;
        }
    }
    [Serializable]
    public class DayMissionsStr
    {
        public GameMissionItem[] items;
    }

    public SaveStr2 saveStr2Ins;
    public IconStr[] iconStrs;
    [SerializeField] DayMissionsStr[] dayMissionsStrs;
    [SerializeField] GameMissionItemIns[] missionRewardItemsIns;
    protected override bool MainGroupManaged => true;



    /// <summary>
    /// Set when a login trigger has already built fresh missions, so Start skips loading saved
    /// state over them.
    /// </summary>
    bool newDayMissions;
    internal int dayCur;
    public void ToMenu() {
        GameWindowManager.ShowWindowManaged(SingleMono<GameMenuWindow>.Instance, showEffectIndex: 1);
    }

    /// <summary>
    /// Only the first mission in today's set with this CountType advances, and with none the call
    /// does nothing. Progress is not capped, and state is saved on every call.
    /// </summary>
    public void AddMissionProcess(GameMissionItem.CountType t, int v) {
        var m = MissionRewardsShowThis.FirstOrDefault(q => q.countType == t);
        if (m == null) return;
        m.finCount += v;
        SaveMissionState();
    }

    public override SaveStr SaveStrIns { get => saveStr2Ins; }

    protected GameMissionItem[] MissionRewardsShowThis {
        get => dayMissionsStrs[dayCur - 1].items;
        // Copies only finCount and Received, by index, onto the configured items, keeping their
        // inspector settings such as needCount and rewards. value must hold at least as many items
        // as today's set.
        set {
            var rs = dayMissionsStrs[dayCur - 1].items;
            for (int i = 0; i < rs.Length; i++) {
                rs[i].finCount = value[i].finCount;
                rs[i].Received = value[i].Received;
            }
        }
    }


    protected override GameMissionItemBase[] MissionRewardsShow {
        get {
            return MissionRewardsShowThis;
        }
        set {
            MissionRewardsShowThis = value as GameMissionItem[];
        }
    }

    protected override GameMissionItemInsBase[] MissionRewardItemsIns => missionRewardItemsIns;

    protected override bool Awake() {
        // When the base Awake rejects this instance, the login event is not subscribed.
        if (!base.Awake())
            return false;
        SingleMono<GameManager>.Instance.LoginTriggered += LoginTriggered_Ins;
        return true;
    }

    void Start() {
        FreshDay();
        if (!newDayMissions) {
            LoadMissionState();
            FreshStateShow();
        }
        SingleMono<GameManager>.Instance.saveData.MoneyChange += SaveData_MoneyChange;
    }

    private void SaveData_MoneyChange(int change, SaveData.MoneyEffect useEffect, SaveData.MoneyChangePara paras) {
        // Only spending counts: a change of -120 adds 120 to CostMoney progress.
        if (change >= 0) return;
        AddMissionProcess(GameMissionItem.CountType.CostMoney, -change);
    }

    public override void Show(int effectIndex) {
        base.Show(effectIndex);
        FreshStateShow();
    }

    private void LoginTriggered_Ins(int change) {
        if (change == 0)
            return;
        // State is cleared before the day changes; InitStateShow then resets and rebinds the new
        // day's items.
        ClearMissionState();
        newDayMissions = true;
        FreshDay();
        InitStateShow();
    }

    /// <summary>
    /// Needs at least as many widgets as today's missions. Resets each item's progress, binds it to
    /// its widget, and copies the widget's effectPos for coin rewards.
    /// </summary>
    public void InitStateShow() {
        var rs = MissionRewardsShowThis;
        for (int i = 0; i < rs.Length; i++) {
            missionRewardItemsIns[i].data = rs[i];
            missionRewardItemsIns[i].data.ResetProcess();

            missionRewardItemsIns[i].InitShow();
            missionRewardItemsIns[i].FreshShowState(true);

            rs[i].effectPos = missionRewardItemsIns[i].effectPos;
        }
    }
    /// <summary>
    /// Like InitStateShow, but keeps the current progress instead of resetting it.
    /// </summary>
    public void FreshStateShow() {
        var rs = MissionRewardsShowThis;
        for (int i = 0; i < rs.Length; i++) {
            missionRewardItemsIns[i].data = MissionRewardsShowThis[i];
            missionRewardItemsIns[i].FreshShowState(true);
            missionRewardItemsIns[i].InitShow();
            rs[i].effectPos = missionRewardItemsIns[i].effectPos;
        }
    }

    void FreshDay() {
        var sd = SingleMono<GameManager>.Instance.saveData;
        // With 7 day sets, login day 9 gives 2, and login day 14 gives 0, which becomes 7, so the
        // sets cycle from 1 to 7.
        dayCur = sd.ContiueLoginDay % dayMissionsStrs.Length;
        if (dayCur == 0)
            dayCur = dayMissionsStrs.Length;
    }
}


public class GameMissionItemIns : GameMissionItemInsBase
{
    public Transform effectPos;
    public Text rewardText;
    public Text processText;
    public Text infoText;
    public Image processImg;
    internal GameMissionWindow.GameMissionItem data;
    public override GameMissionItemBase Data => data;

    /// <summary>
    /// The float cast keeps a progress of 3 of 4 at 0.75 instead of integer 0.
    /// </summary>
    public override void FreshShowState(bool immediately) {
        base.FreshShowState(immediately);
        processText.text = $"{data.finCount}/{data.needCount}";
        processImg.fillAmount = (float)data.finCount / data.needCount;

    }

    public override void InitShow() {

        rewardText.text = $"x{data.rewardCount}";
        processText.text = $"{data.finCount}/{data.needCount}";
        switch (data.countType) {
            case GameMissionWindow.GameMissionItem.CountType.ClearMap:
                infoText.text = $"完成{data.needCount}局游戏";
                break;
            case GameMissionWindow.GameMissionItem.CountType.GotScore:
                infoText.text = $"获取{data.needCount}分";
                break;
            case GameMissionWindow.GameMissionItem.CountType.PassLevel:
                infoText.text = $"完成{data.needCount}大关";
                break;
            case GameMissionWindow.GameMissionItem.CountType.UseToolItem:
                infoText.text = $"使用{data.needCount}次道具";
                break;
            case GameMissionWindow.GameMissionItem.CountType.CostMoney:
                infoText.text = $"花费{data.needCount}金币";
                break;
            default:
                break;
        }
        processImg.fillAmount = (float)data.finCount / data.needCount;

    }


    /// <summary>
    /// Grants the reward before refreshing and before base.Claim, then logs a receive event keyed
    /// by CountType and needCount, such as ClearMap_3.
    /// </summary>
    public override void Claim() {
        data.SendReward();
        FreshShowState(true);
        base.Claim();
        TJGsa.Event(new TJGsa.Param() {
            id = "task",
            dic = {
                {  $"{data.countType}_{data.needCount}", "receive" }
            }
        });
    }

    /// <summary>
    /// In Development run mode the reward is claimed without an ad. Otherwise Claim runs from the
    /// ad's reward callback, which also logs an ads event after the receive event that Claim logs.
    /// </summary>
    public void ClaimByAds() {
        if (SingleMono<GameManager>.Instance.runMode == EvsaRia.GameManagerBase<GameManager>.RunMode.Development) {
            Claim();
            return;
        }
        var para = new TJAds.Param();
        para.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () => {
            Claim();
            TJGsa.Event(new TJGsa.Param() {
                id = "task",
                dic = {
                    {  $"{data.countType}_{data.needCount}", "ads" }
                }
            });
        });
        TJAds.ShowReward(para);
    }
}
