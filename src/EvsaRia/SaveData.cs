/*
 * Player state kept as JSON under the PlayerPrefs key "SaveData". The VoiceOn and ShakeOn setters
 * store the value, report it through TJGsa.Event, save at once and then raise their change event.
 * Money changes raise MoneyChange with the delta but do not save. JsonUtility does not write the
 * events, so Save and Load leave subscribers in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvsaRia
{
    [Serializable]
    public class SaveData
    {
        public class MoneyChangePara
        {
            public Vector3? beginPos;
            /// <summary>
            /// 初始值是否以屏幕坐标为参考
            /// </summary>
            public bool beginPosIsScreenPos;
            //效果数量
            public int effectCount = 1;
        }

        /// <summary>
        /// Flags can be combined, so NoShock | FlyMoney is 3; Default sets none.
        /// </summary>
        [Flags]
        public enum MoneyEffect
        {
            Default=0,
            NoShock=1,
            FlyMoney =2,
        }
        public event Action VoiceChange;
        public event Action ShockChange;
        public event Action<int,MoneyEffect,MoneyChangePara> MoneyChange;
        [SerializeField]
        bool voiceOn;
        [SerializeField]
        bool shakeOn;

        [SerializeField] int money;

        #region 设置
        public bool VoiceOn
        {
            get => voiceOn;
            set
            {
                // The value is stored and saved before VoiceChange fires, so listeners read the
                // new state.
                voiceOn = value;
                TJGsa.Event(new TJGsa.Param { id = "voice", dic = { { "state", value ? "on" : "off" } } });
                Save();
                VoiceChange();
            }
        }

        public bool ShakeOn
        {
            get => shakeOn;
            set
            {
                shakeOn = value;
                TJGsa.Event(new TJGsa.Param { id = "shake", dic = { { "state", value ? "on" : "off" } } });
                Save();
                ShockChange();
            }
        }
        #endregion


        
        #region Money
        public int Money {
            get => money;
            set {
                // Listeners get the delta: setting 250 over 100 reports 150, always with NoShock.
                int offset = value - money;
                money = value;
                MoneyChange?.Invoke(offset, MoneyEffect.NoShock, new MoneyChangePara());
            }
        }

        /// <summary>
        /// v is a delta, not a new total; a null paras is replaced by a fresh MoneyChangePara.
        /// </summary>
        public void MoneyAddWithEffect(int v, MoneyEffect effect = MoneyEffect.Default, MoneyChangePara paras = null)
        {
            money += v;
            MoneyChange?.Invoke(v, effect, paras != null ? paras : new MoneyChangePara());
        }
        #endregion
        /// <summary>
        ///     Market签到提示
        /// </summary>
        public bool marked;

        public bool newPlayerHelpFin;

        public string lastLoginTime;
        public int ContiueLoginDay;
        public string missionState;
        
        public List<string> secretCodeUsed;

        public enum MissionState
        {
            Fin,
            WaitReceive,
            NotFin
        }
        
        public void Save()
        {
            PlayerPrefs.SetString("SaveData", JsonUtility.ToJson(this));
            // Writes PlayerPrefs to disk right away instead of waiting for the application to
            // quit.
            PlayerPrefs.Save();
        }

        public void Load()
        {
            JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString("SaveData"), this);
        }
    }
}
