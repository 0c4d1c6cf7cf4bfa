/*
 * Builds the skin catalog from GameConfig once, at Start: sawblade skins take two consecutive
 * sprites each, and line skins take one. It spawns a SkinItem per entry under the matching root,
 * shows owned-skin progress, and applies the saved current skins to GameManager. Later enables
 * refresh every tile and the progress.
 */
using EvsaRia;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameSkinWindow : GameWindowBase<GameSkinWindow>
{
   

    /// <summary>
    /// Name is the first sprite's name and is the key stored in ownSkins, curSkin and curLineSkin.
    /// The sprite count tells line skins (one) from sawblade skins (two).
    /// </summary>
    public class SkinStr
    {
        public Sprite[] sprites;
        public int price;
        public string Name => sprites[0].name;
        public SkinState SkinStateNow {
            get {
                var sd = SingleMono<GameManager>.Instance.saveData;
                if (sd.ownSkins.Contains(Name)) {
                    bool isLineOrSaw = sprites.Length == 1;
                    string skinCur = isLineOrSaw ? sd.curLineSkin : sd.curSkin;
                    if (skinCur == Name)
                        return SkinState.Selected;
                    else
                        return SkinState.Unlocked;
                }
                else
                    return SkinState.Locked;
            } }
    }




    public Text ProcessText;
    public Image ProcessImg;
    /// <summary>
    /// Set in Start so that OnEnable skips the first enable, which Unity runs before Start, when no
    /// tiles exist yet.
    /// </summary>
    private bool FirstInit;
    private SkinStr[] SawbladeSkins, LineSkins;
    private List<SkinItem> SawbladeSkinItemsIns = new List<SkinItem>();
    private List<SkinItem> LineSkinItemsIns = new List<SkinItem>();
    public Transform SawbladeSkinRoot;
    public Transform LineSkinRoot;
    public SkinItem SawbladeSkinItem;
    public SkinItem LineSkinItem;
    private void Start() {
        FirstInit = true;
        var gameConfig = SingletonConfigInResource<GameConfig>.Instance;
        var sawbladeSkin = gameConfig.SawbladeSkins;
        var sawbladeLines = gameConfig.SawbladeLineSkins;
        List<SkinStr> l = new List<SkinStr>(sawbladeSkin.Length / 2);
        // Needs an even sprite count and one price per pair: 6 sprites give 3 skins, from pairs
        // (0,1), (2,3) and (4,5), with prices at indices 0, 1 and 2.
        for (int i = 0; i < sawbladeSkin.Length; i += 2) {
            l.Add(new SkinStr() {
                sprites = new Sprite[] { sawbladeSkin[i], sawbladeSkin[i + 1] },
                price = gameConfig.SawbladeSkinsPrice[i / 2]
            });
        }
        SawbladeSkins = l.ToArray();

        List<SkinStr> l2 = new List<SkinStr>(sawbladeLines.Length);
        for (int i = 0; i < sawbladeLines.Length; i++) {
            l2.Add(new SkinStr() {
                sprites = new Sprite[] { sawbladeLines[i] },
                price = gameConfig.SawbladeLineSkinsPrice[i]
            });
        }
        LineSkins = l2.ToArray();
        foreach (var sw in SawbladeSkins) {
            var ins = Instantiate(SawbladeSkinItem, SawbladeSkinRoot);
            ins.transform.localScale = Vector3.one;
            // skinData is set before activation because SkinItem.OnEnable reads it.
            ins.skinData = sw;
            SawbladeSkinItemsIns.Add(ins);
            ins.gameObject.SetActive(true);
            // FreshState plays the state animation only when the tile is active, so it follows
            // SetActive.
            ins.FreshState();
        }
        foreach (var line in LineSkins) {
            var ins = Instantiate(LineSkinItem, LineSkinRoot);
            ins.transform.localScale = Vector3.one;
            ins.skinData = line;
            LineSkinItemsIns.Add(ins);
            ins.gameObject.SetActive(true);
            ins.FreshState();
        }
        FreshCollectProcess();

        var gm = SingleMono<GameManager>.Instance;
        // First throws when a saved skin name matches no catalog entry.
        var curSawblade = SawbladeSkins.First(q => q.Name == gm.saveData.curSkin);
        var curLine = LineSkins.First(q => q.Name == gm.saveData.curLineSkin);
        gm.SetSkin(curSawblade.sprites[0], curSawblade.sprites[1]);
        gm.SetLineSkin(curLine.sprites[0]);
    }

    [ContextMenu("ResetPos")]
    public void ResetPos() {
        // Includes inactive scroll views; a vertical normalized position of 1 is the top.
        foreach (var sr in GetComponentsInChildren<ScrollRect>(true)) {
            sr.verticalNormalizedPosition = 1;
        }
    }

    private void OnEnable() {
        if (!FirstInit) return;
        FreshLineSkin();
        FreshSawbladeSkin();
        FreshCollectProcess();
    }

    public void FreshCollectProcess() {
        // Counts owned skins of both kinds against the whole catalog; for example, 3 of 8 gives
        // 3/8 and a fill of 0.375.
        int total = SawbladeSkins.Length + LineSkins.Length;
        int cur = SingleMono<GameManager>.Instance.saveData.ownSkins.Count;
        ProcessText.text = $"{cur}/{total}";
        ProcessImg.fillAmount = cur / (float)total;
    }

    public void FreshSawbladeSkin() {
        foreach (var item in SawbladeSkinItemsIns) {
            item.FreshState();
        }
    }

    public void FreshLineSkin() {
        foreach (var item in LineSkinItemsIns) {
            item.FreshState();
        }
    }
    

    public void Click() {
        
    }



    public void Buy() {
        
    }

    /// <summary>
    /// Returns to the menu and logs the return source.
    /// </summary>
    public void ToMenu() {
        GameWindowManager.ShowWindowManaged(SingleMono<GameMenuWindow>.Instance, showEffectIndex: 1);
        TJGsa.Event(new TJGsa.Param() {
            id = "return",
            dic = {
                {"from","return_skin"}
            }
        });
    }
}
