/*
 * Shows an icon ad from the SDK in the icon Image once TJMain reports the icon ready, the hutui
 * module is on, the game has ads on and TJAds.freeAd holds. Show raises the isOn count and starts
 * a retry loop. Close undoes one Show and tears down only when the count reaches zero. Click opens
 * the URL of the item stored by the last successful ShowTry.
 */
using System.Collections;
using System.Collections.Generic;
using TomatoJoy.TJAndroid.TJMiniAd;
using UnityEngine;
using UnityEngine.UI;

namespace EvsaRia
{
    
    public class Ads : SingleMono<Ads>
    {
        public Image icon;
        /// <summary>
        /// 记录base模式的条目
        /// </summary>
        TJDataItem iconDataItem;

        /// <summary>
        /// Counts Show calls not yet matched by Close; two Shows need two Closes before the icon is
        /// hidden.
        /// </summary>
        public int isOn = 0;

        public override SingleMode singleMode => SingleMode.Delete_New;

        void Start()
        {
            TJSDKBase.Instance.Setup();
            Debug.Log(TJ.DevKit.TJDK.GO); 
        }

        public void Show()
        {
            isOn++;
            hutuiTryOrder = true;
            // Each Show starts its own retry coroutine; the realtime wait keeps retrying every
            // half second even while Time.timeScale is 0.
            StartCoroutine(ShowTrys());            
        }
        IEnumerator ShowTrys()
        {
            bool r = false;
            while (r==false && hutuiTryOrder)
            {
                r = ShowTry();
                yield return new WaitForSecondsRealtime(0.5f);
            }
        }
        
        /// <summary>
        /// Cleared by the final Close so running retry loops stop at their next check.
        /// </summary>
        bool hutuiTryOrder;
        
        public bool ShowTry()
        {
            if(TJMain.Instance.isIconReady() && TJCfg.GetModuleState(TJCfg.ModuleType.hutui) && GameManager.Instance.AdsOn && TJAds.freeAd)
            {
                Debug.LogError("adOpen:" + TJCfg.adOpen);
                Debug.LogError("hutuiOpen:" + TJCfg.GetModuleState(TJCfg.ModuleType.hutui));
                icon.gameObject.SetActive(true);
                //-------------Base模式
                //获取图片数据的条目
                iconDataItem = TJMain.Instance.GetIconData();
                icon.sprite = iconDataItem.iconSprite;
                //通知sdk icon展示的模板
                TJMain.Instance.ShowIconEvent();
                return true;
            }
            icon.gameObject.SetActive(false);
            return false;
        }
        
        public void Close()
        {
            isOn--;
            if (isOn > 0)
            {
                return;
            }

            hutuiTryOrder = false;
            // Runs only after the last open Show is closed, refreshing the SDK's icon data and
            // icon before the Image is hidden.
            TJMain.Instance.FreshAdData(ADTYPE.icon);
            TJMain.Instance.FreshIcon();
            icon.gameObject.SetActive(false);
        }

        public void Click()
        {
            TJMain.Instance.OpenIconUrl(iconDataItem);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                TJApp.Quit();
            }
        }
    }
}
