/*
 * Redemption-code window whose codes come from the serialized codeStrs array, with a
 * return-to-menu action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameCodeWindow : GameCodeWindowBase<GameCodeWindow>
{
    public override CodeStr[] CodeStrs => codeStrs;
    public CodeStr2[] codeStrs;

    [Serializable]
    public class CodeStr2 : CodeStr
    {
    }

    public void ToMenu()
    {
        SingleMono<GameMenuWindow>.Instance.ShowWindowManaged(true, 1, 2);
    }
}
