/*
 * Keeps the list of registered windows and shows one window while closing the rest.
 */
using System.Collections.Generic;
using UnityEngine;

internal static class GameWindowManager
{
    public static List<GameWindowI> windowList = new List<GameWindowI>();
    public static void ShowWindowManaged(this GameWindowI self
        , bool closeOther = true
        , int showEffectIndex = 0, int closeEffectIndex = 0)
    {
        self.Show(showEffectIndex);
        // Only registered windows are closed; self is skipped even if it is in the list.
        if (closeOther) foreach (var item in windowList)
            {
                if (item != self) item.Close(closeEffectIndex);
            }
    }
}
