/*
 * Generic singleton base for the game manager. Awake fills the subclass's SaveData from the
 * PlayerPrefs JSON, or runs CreateNewSave when none exists, and creates the Vibrator. Start
 * compares the calendar day of the stored login time with today, updates the login streak and
 * fires LoginTriggered. NativeShock lets at most one vibration through per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace EvsaRia
{
    public abstract class GameManagerBase<T> : SingleMono<T> where T : GameManagerBase<T>
    {
        public Action<int> LoginTriggered;
        public enum AdsButtonHideMode
        {
            AlwaysShow,
            HideWithAdsOn,
            AlwaysHide,
        }
        [SerializeField] bool EditorTestAdsOn;
        public enum RunMode
        {
            SDKFunc,
            Development,
            R20200728,
        }
        [Tooltip("Development模式下 广告按钮直接发放奖励 并且新玩家会有大量初始资源")] 
        public RunMode runMode;

        protected abstract SaveData SaveData { get; }

        public AdsButtonHideMode adsButtonHideMode;
        public bool markOn = true;
        public TomatoJoy.Rate.RateApp.Channel channel;
        Vibrator vibrator;
        Coroutine shockCdIns;

        public override SingleMode singleMode => SingleMode.Delete_New;

        protected override bool Awake()
        {
            
            if (base.Awake() == false)
            {
                return false;
            }
            if (PlayerPrefs.HasKey("SaveData"))
            {
                // Overwrites fields in place on the existing SaveData object, so references
                // already held to it stay valid.
                JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString("SaveData"),SaveData);
            }
            else
            {
                CreateNewSave();
            }       
            vibrator = new Vibrator();
            return true;
        }

        public virtual void Start()
        {
            DateTime now = DateTime.Now;
            // Parse and ToString both use the invariant culture, so a device culture change keeps
            // the stored time readable.
            DateTime? last = string.IsNullOrEmpty(SaveData.lastLoginTime) ? (DateTime?)null : DateTime.Parse(SaveData.lastLoginTime, CultureInfo.InvariantCulture);
            SaveData.lastLoginTime = now.ToString(CultureInfo.InvariantCulture);

            int nowDay = (int)(now.Date.Ticks / TimeSpan.TicksPerDay);
            // With no stored time, lastDay is -10, which matches neither today nor yesterday, so
            // the streak resets to 1. Example: if the last day is 100, then today 101 adds one and
            // passes 1, today 100 passes 0, and today 103 passes -1.
            int lastDay = last != null ? (int)(last.Value.Date.Ticks / TimeSpan.TicksPerDay) : -10;
            if (nowDay == lastDay + 1)
            {
                SaveData.ContiueLoginDay++;
                LoginTriggered?.Invoke(1);
            }
            else if(nowDay == lastDay)
            {
                LoginTriggered?.Invoke(0);
            }
            else
            {
                SaveData.ContiueLoginDay = 1;
                LoginTriggered?.Invoke(-1);
            }
        }
        
        protected virtual void CreateNewSave()
        {
            // Runs from Awake for a fresh save; going through the Money setter also raises
            // MoneyChange.
            if (runMode == RunMode.Development)
            {
                SaveData.Money += 90000;
            }
        }
        
        public bool AdsOn => TJCfg.adOpen;

        public void NativeShock(float t)
        {
            // shockCdIns stays set until ShockCdProcess finishes one frame later, so further calls
            // in that frame are dropped, even when ShakeOn is off.
            if (shockCdIns != null)
            {
                return ;
            }
            shockCdIns = StartCoroutine(ShockCdProcess());
            if (SaveData.ShakeOn)
            {
                // t is in seconds and vibrate takes milliseconds, so 0.2 becomes 200.
                vibrator.vibrate((long)(t *1000));
            }
        }
        
        IEnumerator ShockCdProcess()
        {

            yield return null;
            shockCdIns = null;
        }
    }
}
