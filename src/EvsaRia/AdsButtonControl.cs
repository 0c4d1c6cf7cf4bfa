/*
 * Hides its own GameObject each time it is enabled, following GameManager's adsButtonHideMode:
 * AlwaysHide always hides, HideWithAdsOn hides only when AdsOn is false, and AlwaysShow leaves it
 * visible.
 */
using UnityEngine;

namespace EvsaRia
{
    public class AdsButtonControl : MonoBehaviour
    {
        void OnEnable()
        {
            switch (GameManager.Instance.adsButtonHideMode)
            {
                case GameManager.AdsButtonHideMode.HideWithAdsOn:
                    if (!GameManager.Instance.AdsOn)
                    {
                        gameObject.SetActive(false);
                    }
                    break;
                case GameManager.AdsButtonHideMode.AlwaysHide:
                    gameObject.SetActive(false);
                    break;
                case GameManager.AdsButtonHideMode.AlwaysShow:
                    break;
            }
        }
    }
}
