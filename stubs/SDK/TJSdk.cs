// Stand-in for the ads / analytics / rating SDK (TJGsa, TJAds, TJCfg, TJMain, TJSDKBase, TJApp and
// their namespaces): not rebuilt. Each call prints one line; a rewarded ad counts as watched and
// runs its 发放奖励 callback. Only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using TomatoJoy.TJAndroid.TJMiniAd;

public static class TJGsa
{
    public class Param
    {
        public string id;
        public Dictionary<string, string> dic = new Dictionary<string, string>();
        public override string ToString() => id + (dic.Count == 0 ? "" : " {" + string.Join(", ", dic.Select(q => q.Key + "=" + q.Value)) + "}");
    }

    public static void Event(Param p) => Console.WriteLine("[analytics] event " + p);
    public static void LevelStart(Param p) => Console.WriteLine("[analytics] level start " + p);
    public static void LevelFail(Param p) => Console.WriteLine("[analytics] level fail " + p);
    public static void LevelFinish(Param p) => Console.WriteLine("[analytics] level finish " + p);
}

public static class TJAds
{
    public class Param
    {
        /// <summary>
        /// Callbacks by event; the keys are the 发放奖励 values of either DevKit's EventType.
        /// </summary>
        public Dictionary<Enum, Action> cbi = new Dictionary<Enum, Action>();
    }

    public static bool freeAd = true;

    public static void ShowNormal() => Console.WriteLine("[ads] interstitial shown");

    public static void ShowReward(Param p)
    {
        Console.WriteLine("[ads] rewarded ad watched");
        foreach (var cb in p.cbi.Where(q => q.Key.ToString() == "发放奖励").ToList()) cb.Value();
    }
}

public static class TJCfg
{
    public enum ModuleType
    {
        hutui,
    }

    public static bool adOpen = true;
    public static readonly HashSet<ModuleType> modulesOn = new HashSet<ModuleType> { ModuleType.hutui };
    public static bool GetModuleState(ModuleType type) => modulesOn.Contains(type);
}

public class TJMain
{
    public static TJMain Instance { get; } = new TJMain();
    public bool isIconReady() => true;
    public TJDataItem GetIconData() => new TJDataItem { iconSprite = new UnityEngine.Sprite { name = "promo-icon" } };
    public void ShowIconEvent() => Console.WriteLine("[ads] cross-promotion icon shown");
    public void FreshAdData(ADTYPE type) => Console.WriteLine("[ads] refresh " + type);
    public void FreshIcon() => Console.WriteLine("[ads] cross-promotion icon refreshed");
    public void OpenIconUrl(TJDataItem item) => Console.WriteLine("[ads] cross-promotion opened: " + item?.iconSprite?.name);
}

public class TJSDKBase
{
    public static TJSDKBase Instance { get; } = new TJSDKBase();
    public void Setup() => Console.WriteLine("[sdk] setup");
    public void RateGame(TomatoJoy.Rate.RateApp.Channel channel) => Console.WriteLine("[rate] store rating opened (" + channel + ")");
}

public static class TJApp
{
    public static void Quit()
    {
        Console.WriteLine("[sdk] quit");
        UnityEngine.Application.Quit();
    }
}

namespace TJ.DevKit
{
    public enum EventType
    {
        发放奖励,
    }

    public static class TJDK
    {
        public const string GO = "TJDK ready";
    }
}

namespace VELMENEX.DevKit
{
    public enum EventType
    {
        发放奖励,
    }
}

namespace TomatoJoy.Rate
{
    public class RateApp
    {
        public enum Channel
        {
            GooglePlay,
        }
    }
}

namespace TomatoJoy.TJAndroid.TJMiniAd
{
    public enum ADTYPE
    {
        icon,
    }

    public class TJDataItem
    {
        public UnityEngine.Sprite iconSprite;
    }
}
