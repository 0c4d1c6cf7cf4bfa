/*
 * Rating prompt: accepting records the rating, grants two skins, opens the platform rating, saves
 * and shows two messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMarkWindow : GameWindowBase<GameMarkWindow>
{
    public string skinGive, lineSkinGive;

    protected override bool MainGroupManaged => false;

    public override SingleMode singleMode => SingleMode.Replace_Old2New;

    public void No()
    {
        Close(0);
    }
    public void Yes()
    {
        var sd = SingleMono<GameManager>.Instance.saveData;
        // Both skins are added before the save, so they are stored together with the marked flag.
        sd.marked = true;
        sd.ownSkins.Add(skinGive);
        sd.ownSkins.Add(lineSkinGive);

        TJSDKBase.Instance.RateGame(SingleMono<GameManager>.Instance.channel);
        sd.Save();
        StartCoroutine(Process());

        // Close(0) only plays the close animation and does not deactivate this object, so Process
        // keeps running.
        Close(0);
    }
    IEnumerator Process()
    {
        SingleMono<ShowInfo>.Instance.Show("取得了新的锯子!");
        yield return new WaitForSeconds(0.5f);
        SingleMono<ShowInfo>.Instance.Show("取得了新的链条!");
    }

}
