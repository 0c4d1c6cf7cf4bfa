using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started the way the example starts it, with PlayerPrefs in a temporary file.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected Game game;
    protected static GameManager Gm => GameManager.Instance;
    protected static SaveData2 Save => Gm.saveData;
    protected static Player Player => Player.Instance;

    protected GameTest()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        UnityEngine.Random.InitState(3);
    }

    protected string Start(GameManager.RunMode mode = GameManager.RunMode.SDKFunc)
    {
        // A new launch: no windows of the last one in the static list, and the config asset as shipped.
        GameWindowManager.windowList.Clear();
        typeof(SingletonConfigInResource<GameConfig>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        game = new Game(mode);
        return game.Screen();
    }

    /// <summary>
    /// The player comes back the same day, with the save that edit changed.
    /// </summary>
    protected string Restart(Action<SaveData2> edit = null, GameManager.RunMode mode = GameManager.RunMode.SDKFunc)
    {
        edit?.Invoke(Save);
        Save.Save();
        return Start(mode);
    }

    /// <summary>
    /// A player who has done the tutorial, back on the same day.
    /// </summary>
    protected string Veteran(Action<SaveData2> edit = null, GameManager.RunMode mode = GameManager.RunMode.SDKFunc)
    {
        Start(mode);
        return Restart(sd =>
        {
            sd.newPlayerHelpFin = true;
            edit?.Invoke(sd);
        }, mode);
    }

    protected string Do(string action) => game.Do(action);

    protected static MapManager CurrentMap => MapLoader.Instance.mapIns[Gm.mapIndexInLevel].GetComponent<MapManager>();

    /// <summary>
    /// Taps whenever the orbiting saw stands over land nearer to the grass left than the pivot is,
    /// until the condition holds.
    /// </summary>
    protected void AutoPlay(Func<bool> until, float seconds = 300)
    {
        for (float t = 0; t < seconds && !until(); t += Game.Frame)
        {
            game.Run(Game.Frame);
            if (Player.touchLock.Count > 0 || !Playing || Gm.mapIndexInLevel >= MapLoader.Instance.mapIns.Count) continue;
            // Grass under a stone draws no tap while other grass is left.
            var stones = CurrentMap.stones.Where(s => s != null).Select(s => s.transform.position).ToList();
            var grass = CurrentMap.lands.Where(l => !l.triggered).Select(l => l.transform.position + Vector3.up).ToList();
            if (grass.Any(g => !stones.Contains(g))) grass.RemoveAll(stones.Contains);
            if (grass.Count == 0) continue;
            Vector3 orbiting = (Player.aCenter ? Player.B : Player.A).position, pivot = (Player.aCenter ? Player.A : Player.B).position;
            if (grass.Min(g => Vector3.Distance(g, orbiting)) < grass.Min(g => Vector3.Distance(g, pivot)) - 0.3f
                && Physics.OverlapSphere(orbiting + Vector3.down, 0.05f, Player.touchCheckLayer).Length > 0) Do("tap");
        }
        Assert.True(until(), "auto play did not get there");
    }

    /// <summary>
    /// Waits until the orbiting saw stands over no land, and taps.
    /// </summary>
    protected void Miss()
    {
        for (int i = 0; i < 3000 && (Player.touchLock.Count > 0 || OverLand()); i++) game.Run(Game.Frame);
        Do("tap");
    }

    protected static bool OverLand() =>
        Physics.OverlapSphere((Player.aCenter ? Player.B : Player.A).position + Vector3.down, 0.05f, Player.touchCheckLayer).Length > 0;

    protected void WaitFor(Func<bool> condition, float seconds = 30)
    {
        for (float t = 0; t < seconds && !condition(); t += Game.Frame) game.Run(Game.Frame);
        Assert.True(condition(), "waited in vain");
    }

    /// <summary>
    /// What the stand-ins print while the action runs.
    /// </summary>
    protected static string Printed(Action action)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return writer.ToString();
    }

    /// <summary>
    /// The messages on the screen an action printed and those that pop up within two seconds.
    /// </summary>
    protected string[] Messages(string screen = "")
    {
        for (int i = 0; i < 8; i++)
        {
            game.Run(0.25f);
            screen += "\n" + game.Screen();
        }
        return screen.Split('\n').Where(l => l.StartsWith("message: ")).Select(l => l.Substring(9)).ToArray();
    }

    protected static bool Playing => Windows.SequenceEqual(new[] { "Playing" });

    protected static string[] Windows => GameObject.FindObjectsOfType<CloseWindow>()
        .Where(w => w.transform.Find("WindowIns").gameObject.activeSelf).Select(w => w.name).ToArray();

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(PlayerPrefs.path);
    }
}
