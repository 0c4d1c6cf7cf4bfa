/*
 * One skin tile, which plays the animator state named after the skin's state and handles clicks. A
 * locked skin needs two clicks: the first shows the Sure objects, and the second pays, adds
 * ownership, equips and saves. An unlocked skin equips on one click, and a selected skin ignores
 * clicks.
 */
using EvsaRia;
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour
{
    public Animator ani;
    internal GameSkinWindow.SkinStr skinData;
    public Image contentImg;
    public Text priceText;
    public GameObject[] noSure, Sure;

    private void OnEnable() {
        // The state name Locked, Unlocked or Selected must exist as an animator state.
        ani.Play(skinData.SkinStateNow.ToString());
        contentImg.sprite = skinData.sprites[0];
        priceText.text = skinData.price.ToString();
    }

    public void FreshState() {
        // Animators on inactive objects are not played; OnEnable catches up later.
        if (gameObject.activeInHierarchy)
            ani.Play(skinData.SkinStateNow.ToString());
        foreach (var item in noSure) {
            item.SetActive(true);
        }
        foreach (var item in Sure) {
            item.SetActive(false);
        }
        // Any pending purchase confirmation on this tile is cancelled.
        sureingFlag = false;
    }

    bool sureingFlag;
    public void Click() {
        var sd = SingleMono<GameManager>.Instance.saveData;
        switch (skinData.SkinStateNow) {
            case SkinState.Locked:
                if (sd.Money < skinData.price) {
                    SingleMono<ShowInfo>.Instance.Show("金币不足");
                    SingleMono<GameManager>.Instance.ShockMoneyUI();
                    return;
                }
                if (!sureingFlag) {
                    // FreshAll also resets this tile, so it runs before the confirmation is shown,
                    // cancelling any other tile of the same kind that is waiting for confirmation.
                    FreshAll();
                    sureingFlag = true;
                    foreach (var item in noSure) {
                        item.SetActive(false);
                    }
                    foreach (var item in Sure) {
                        item.SetActive(true);
                    }
                    return;
                }
                else {
                    // Checked again because the balance can change between the two clicks.
                    if (sd.Money < skinData.price)
                        return;
                    sd.Money -= skinData.price;

                    sd.ownSkins.Add(skinData.Name);
                    // A single sprite marks a line skin and two mark a sawblade skin; a bought
                    // skin is equipped at once.
                    bool isLine = skinData.sprites.Length == 1;
                    bool isSaw = skinData.sprites.Length == 2;
                    if (isLine) {
                        sd.curLineSkin = skinData.Name;
                        SingleMono<GameManager>.Instance.SetLineSkin(skinData.sprites[0]);
                    }
                    else if (isSaw) {
                        sd.curSkin = skinData.Name;
                        SingleMono<GameManager>.Instance.SetSkin(skinData.sprites[0], skinData.sprites[1]);
                    }
                    sd.Save();
                    // Refreshes this kind's tiles and the owned-skin progress after saving.
                    FreshAll();
                    SingleMono<GameSkinWindow>.Instance.FreshCollectProcess();
                    TJGsa.Event(new TJGsa.Param() {
                        id = "skin",
                        dic = {
                            {  "skinbuy", skinData.Name }
                        }
                    });

                    return;
                }
            // Selected has no case, so clicking the equipped skin does nothing.
            case SkinState.Unlocked:
                {
                    bool isLine = skinData.sprites.Length == 1;
                    bool isSaw = skinData.sprites.Length == 2;
                    if (isLine) {
                        sd.curLineSkin = skinData.Name;
                        SingleMono<GameManager>.Instance.SetLineSkin(skinData.sprites[0]);
                    }
                    else if (isSaw) {
                        sd.curSkin = skinData.Name;
                        SingleMono<GameManager>.Instance.SetSkin(skinData.sprites[0], skinData.sprites[1]);
                    }
                    FreshAll();
                    sd.Save();
                    TJGsa.Event(new TJGsa.Param() {
                        id = "skin",
                        dic = {
                            {  "skinequip", skinData.Name }
                        }
                    });

                    break;
                }
        }
    }

    void FreshAll() {
        // Only tiles of the same kind are refreshed, since each kind has its own selection.
        bool isLine = skinData.sprites.Length == 1;
        bool isSaw = skinData.sprites.Length == 2;
        if (isLine)
            SingleMono<GameSkinWindow>.Instance.FreshLineSkin();
        else if (isSaw)
            SingleMono<GameSkinWindow>.Instance.FreshSawbladeSkin();
    }
}
