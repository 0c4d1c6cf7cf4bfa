/*
 * Checks play from the first launch through levels, scoring, tools, fever, misses, revives, game
 * over and passing a level. Each test starts a session as the menu tests do, then drives play with
 * commands, AutoPlay and Miss. Orbiting and Pivot pick the two saws by Player.aCenter. OrbitStep
 * advances one frame and measures which way the orbiting saw turns. PutAtOrbitingSaw drops an
 * obstacle into the current map where that saw is, to force a hit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    [Fact]
    public void FirstLaunchShowsMenuAndLoginWithLevelMapsBuilt()
    {
        var screen = Start();
        Assert.Equal(new[] { "Menu", "Login" }, Windows);
        Assert.Contains("music on", screen);
        Assert.Equal(2, MapLoader.Instance.mapIns.Count);
        Assert.Equal(1, Save.ContiueLoginDay);
    }

    [Fact]
    public void DevelopmentBonusIsGivenOnTheFirstLaunchOnly()
    {
        Start(GameManager.RunMode.Development);
        // The Development bonus is paid once, so a relaunch leaves it at 90000.
        Assert.Equal(90000, Save.Money);
        Restart(mode: GameManager.RunMode.Development);
        Assert.Equal(90000, Save.Money);
    }

    [Fact]
    public void LevelIsPlayedThroughItsMapsToThePassWindow()
    {
        Veteran(sd => sd.curLevel = 3);
        Do("click PlayGame");
        var markers = LevelProcess.Instance.processItems;
        // Level 3 has two maps, so the third progress marker stays hidden.
        Assert.False(markers[2].gameObject.activeSelf);
        AutoPlay(() => Gm.mapIndexInLevel == 1 && Gm.ScoreLock.Count == 0);
        // The first map pays 20, and the level totals 90 by the pass window.
        Assert.Equal(20, Save.Money);
        Assert.True(markers[0].GetCurrentAnimatorStateInfo(0).IsName("Fill"));
        Assert.True(markers[1].GetCurrentAnimatorStateInfo(0).IsName("Select"));
        AutoPlay(() => Windows.Contains("Pass"));
        Assert.Equal(4, Save.curLevel);
        Assert.Equal(90, Save.Money);
        Assert.True(Gm.ScoreInCurLevel > 100 * 2 + 1000);
    }

    [Fact]
    public void MapsPerLevelFollowTheLevelAndTheTutorial()
    {
        // Level to map count. A first launch past the login also builds 4 maps.
        foreach (var (level, maps) in new[] { (2, 1), (3, 2), (8, 3), (19, 4) })
        {
            Veteran(sd => sd.curLevel = level);
            Do("click PlayGame");
            Assert.Equal(maps, GameConfig.Instance.mapCountEveryLevel);
        }
        Start();
        Do("click Claim");
        Do("click PlayGame");
        Assert.Equal(4, GameConfig.Instance.mapCountEveryLevel);
    }

    [Fact]
    public void ALevelBuildsTheSameMapsFromAStartAndFromTheMenu()
    {
        Veteran(sd => sd.curLevel = 4);
        // Layout is taken from the map shown behind the menu, before play, and compared after
        // returning to the menu.
        var layout = string.Join(" ", CurrentMap.lands.Select(l => l.transform.localPosition));
        Do("click PlayGame");
        Do("click ToMenu");
        Assert.Equal(layout, string.Join(" ", CurrentMap.lands.Select(l => l.transform.localPosition)));
    }

    [Fact]
    public void TapSwapsThePivotOverLand()
    {
        Veteran();
        Do("click PlayGame");
        WaitFor(() => Player.touchLock.Count == 0 && OverLand());
        Do("tap");
        Assert.True(Player.aCenter);
        Assert.True(Playing);
    }

    [Fact]
    public void ScoreIsDoubledByTheDoubleToolAndAgainByFever()
    {
        Veteran(sd => sd.ToolItemPackage = new[] { 1, 1, 1, 1, 1 });
        Do("click PlayGame");
        game.Run(2);
        int before = Gm.ScoreInCurLevel;
        CurrentMap.lands.First(l => !l.triggered).Cut();
        // A cut scores 1, 2 with Double, and 4 with Double and Fever, hence before + 1, + 3 and +
        // 7.
        Assert.Equal(before + 1, Gm.ScoreInCurLevel);
        Do("click Double");
        CurrentMap.lands.First(l => !l.triggered).Cut();
        Assert.Equal(before + 3, Gm.ScoreInCurLevel);
        Do("click Fever");
        CurrentMap.lands.First(l => !l.triggered).Cut();
        Assert.Equal(before + 7, Gm.ScoreInCurLevel);
    }

    [Fact]
    public void StoneReversesTheOrbitOutsideFeverAndBreaksInFever()
    {
        Veteran(sd => sd.ToolItemPackage = new[] { 1, 0, 0, 0, 0 });
        Do("click PlayGame");
        game.Run(2.5f);
        float before = OrbitStep();
        // Placed on the orbiting saw and 0.9 further out along the radius, the stone is hit on the
        // next frames.
        PutAtOrbitingSaw(GameConfig.Instance.stone).transform.position += (Orbiting.position - Pivot.position).normalized * 0.9f;
        game.Run(0.2f);
        // Opposite signs of the one-frame turn before and after mean the orbit reversed.
        Assert.True(before * OrbitStep() < 0);

        Do("click Fever");
        game.Run(2.5f);
        var stone = PutAtOrbitingSaw(GameConfig.Instance.stone);
        game.Run(0.2f);
        Assert.True(stone == null);
    }

    [Fact]
    public void ThreeFlowersOfAMapStartFeverWithALongerBlade()
    {
        Veteran(sd => sd.curLevel = 2);
        Do("click PlayGame");
        AutoPlay(() => Player.feverMode);
        Assert.Equal(3, GamePlayingWindow.Instance.feverPowerPoints.Count(p => p.transform.GetChild(0).gameObject.activeSelf));
        game.Run(2.1f);
        // Two seconds into fever, the blade is 3 long.
        Assert.Equal(3, Player.BladeLength, 1);
    }

    [Fact]
    public void FeverEndsAfterItsDurationWithTheMeterBlinking()
    {
        Veteran(sd => sd.ToolItemPackage = new[] { 1, 0, 0, 0, 0 });
        Do("click PlayGame");
        game.Run(2.5f);
        var meter = GamePlayingWindow.Instance.feverPowerRoot;
        Do("click Fever");
        game.Run(12.15f);
        // Near the end of fever, the meter is seen blinking: hidden, then shown half a second
        // later, and fever is over after a further 2.5 s.
        Assert.False(meter.activeSelf);
        game.Run(0.5f);
        Assert.True(meter.activeSelf);
        game.Run(2.5f);
        Assert.False(Player.feverMode);
    }

    [Fact]
    public void FeverMeterStartsFeverOnlyAtExactlyThreeAndResetsAtZero()
    {
        Veteran();
        Do("click PlayGame");
        game.Run(2.5f);
        Gm.AddFeverPower(2);
        Gm.AddFeverPower(2);
        Assert.False(Player.feverMode);
        // 2 + 2 overshoots three and starts no fever; adding 0 hides the meter.
        Gm.AddFeverPower(0);
        Assert.False(GamePlayingWindow.Instance.feverPowerRoot.activeSelf);
    }

    [Fact]
    public void MissInFeverOnlyEndsFever()
    {
        Veteran(sd => sd.ToolItemPackage = new[] { 1, 0, 0, 0, 0 });
        Do("click PlayGame");
        Do("click Fever");
        game.Run(2.2f);
        Miss();
        Assert.False(Player.feverMode);
        Assert.True(Playing);
    }

    [Fact]
    public void MissOpensReviveThatCountsDownToGameOverAndSavesTheBest()
    {
        Veteran();
        Do("click PlayGame");
        Assert.Matches(@"\[analytics\] event score \{score=\d+\}", Printed(Miss));
        Assert.Contains("Relive", Windows);
        Assert.Contains("CountDown: 5", game.Screen());
        Assert.Contains("金币不足", Messages(Do("click ReliveByMoney")));
        int score = Gm.ScoreInCurLevel;
        // 6.5 s outlasts the five-second countdown, so the game ends and the score is kept as the
        // best.
        game.Run(6.5f);
        Assert.Contains("Over", Windows);
        Assert.Equal(score, Save.maxScore);
        Restart();
        Assert.Equal(score, Save.maxScore);
    }

    [Fact]
    public void ReviveByCoinsOrAdThenNoReviveLeftAndEverySecondFailureShowsAnAd()
    {
        Veteran(sd =>
        {
            sd.Money = 150;
            // One of the tool at index 3, used here through the Double button.
            sd.ToolItemPackage = new[] { 0, 0, 0, 1, 0 };
        });
        Do("click PlayGame");
        Do("click Double");
        Miss();
        Do("click ReliveByMoney");
        Assert.Equal(50, Save.Money);
        Assert.True(Playing);
        int before = Gm.ScoreInCurLevel;
        CurrentMap.lands.First(l => !l.triggered).Cut();
        // After the revive a cut scores 1, so Double no longer applies.
        Assert.Equal(before + 1, Gm.ScoreInCurLevel);
        game.Run(2.5f);
        // The first failure shows no interstitial; after a retry and an ad revive, the next
        // failure does.
        Assert.DoesNotContain("interstitial", Printed(Miss));
        Assert.Contains("Over", Windows);
        Do("click Retry");
        Miss();
        Assert.Contains("rewarded ad watched", Printed(() => Do("click ReliveByAds")));
        Assert.True(Playing);
        game.Run(2.5f);
        Assert.Contains("interstitial", Printed(Miss));
    }

    [Fact]
    public void GameOverRetriesPlainOrInFeverOrGoesToTheMenu()
    {
        Veteran();
        Do("click PlayGame");
        Miss();
        Do("click ReliveFail");
        Do("click Retry");
        Assert.True(Playing);
        // Retry restores the map to more than 80% left.
        Assert.True(CurrentMap.LeftPercent() > 0.8f);
        game.Run(2.5f);
        Miss();
        Do("click ReliveFail");
        Assert.Contains("rewarded ad watched", Printed(() => Do("click ForceRetry")));
        // The ad retry starts straight in fever, so the next round needs two misses: one ends
        // fever, the other fails.
        Assert.True(Player.feverMode);
        game.Run(2.5f);
        Miss();
        Miss();
        Do("click ReliveFail");
        Do("click ToMenu");
        Assert.Equal(new[] { "Menu" }, Windows);
    }

    [Fact]
    public void PlayWindowLeavesForTheMenuOrGivesTheLevelUp()
    {
        Veteran();
        Do("click PlayGame");
        Do("click ToMenu");
        Assert.Equal(new[] { "Menu" }, Windows);
        Do("click PlayGame");
        // Giving up from the play window counts as a level failure.
        Assert.Contains("level fail Level1", Printed(() => Do("click GameOver")));
        Assert.Equal(new[] { "Over" }, Windows);
    }

    [Fact]
    public void PassedLevelContinuesToTheNextOrCountsTheScoreOnTheWayToTheMenu()
    {
        Veteran(sd => sd.curLevel = 2);
        Do("click PlayGame");
        AutoPlay(() => Windows.Contains("Pass"));
        Do("click ContiueGame");
        Assert.True(Playing);
        Assert.Equal(3, Save.curLevel);
        Assert.Equal(0, Gm.mapIndexInLevel);
        AutoPlay(() => Windows.Contains("Pass"));
        int score = Gm.ScoreInCurLevel;
        Do("click Pass/ToMenu");
        Assert.Equal(score, Save.maxScore);
        Do("click ToMission");
        // The passed level's score is shown against the mission's 500 target.
        Assert.Contains($"{score}/500", game.Screen());
    }

    static Transform Orbiting => Player.aCenter ? Player.B : Player.A;

    static Transform Pivot => Player.aCenter ? Player.A : Player.B;

    static float OrbitStep()
    {
        // Angle of the arm from pivot to orbiting saw around the vertical axis, in the range −180
        // to 180.
        float a = Vector3.SignedAngle(Vector3.forward, Orbiting.position - Pivot.position, Vector3.up);
        // Advances the whole game by one frame as a side effect.
        Engine.Step(Game.Frame);
        float b = Vector3.SignedAngle(Vector3.forward, Orbiting.position - Pivot.position, Vector3.up);
        // Clamping to ±30 keeps a wrap past ±180, which would read as a jump of nearly 360, from
        // flipping the sign.
        return Mathf.Clamp(b - a, -30, 30);
    }

    static T PutAtOrbitingSaw<T>(T prefab) where T : Component
    {
        // Parented to the map being played, so the obstacle belongs to that map.
        var c = Object.Instantiate(prefab, MapLoader.Instance.mapIns[Gm.mapIndexInLevel]);
        c.transform.position = Orbiting.position;
        return c;
    }
}
