/*
 * Drives the game with scripted clicks, taps, slides and frame runs to check the new-player
 * tutorial's tool steps, in-play tool use, the buy dialog and the saved tool counts. Step reads
 * the mask image's animator to tell which tutorial step is showing. Touch waits for a step and
 * presses the fun button, and TutorialToThirdMap chains these through every tool step. Tests then
 * check the level, the tutorial flag, the five tool slots and the coins, and some call Restart to
 * show the values were saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests : GameTest
{
    static GamePlayingWindow Window => GamePlayingWindow.Instance;

    /// <summary>
    /// True only while the mask is active in the hierarchy and layer 0 of its Animator is in the
    /// named state, so a hidden mask never matches.
    /// </summary>
    static bool Step(string step) => Window.MaskImg.gameObject.activeInHierarchy
        && Window.MaskImg.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(step);

    void Touch(string step)
    {
        // Waiting first makes the click land only once the wanted step is showing.
        WaitFor(() => Step(step), 60);
        Do("click OnFunButtonTouch");
    }

    /// <summary>
    /// A first play up to the continue step on the third map.
    /// </summary>
    void TutorialToThirdMap()
    {
        // Stones fall at random, as in the game.
        UnityEngine.Random.InitState(System.Environment.TickCount);
        Start();
        Do("click Claim");
        Do("click PlayGame");
        for (int i = 0; i < 2; i++)
        {
            // Two taps come before the first tool step, each after Tap becomes active.
            WaitFor(() => Window.Tap.activeSelf);
            Do("tap");
        }
        Touch("toOpenPackage");
        // Stones can be destroyed before the destroy step and none can be after it.
        Assert.True(CurrentMap.CanDestroyStones());
        Touch("toTapDestroy");
        Assert.False(CurrentMap.CanDestroyStones());
        Touch("toTapClear");
        // Checks that the fever step appears with some area still left.
        WaitFor(() => Step("toTapFever"), 60);
        Assert.True(CurrentMap.LeftPercent() > 0);
        Touch("toTapFever");
        Assert.True(Player.feverMode);
        Touch("toTapDouble");
        // The double step stops time at scale 0, and the continue step brings it back to 1.
        Assert.Equal(0, Time.timeScale);
        Touch("toTapMoney");
        Assert.NotNull(Window.ToolMoneyProcessIns);
        Touch("toTapContiue");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TutorialWalksThroughEachToolAndEndsWithOneOfEach()
    {
        TutorialToThirdMap();
        // The third map is index 2 here, and the fourth is index 3.
        Assert.Equal(2, Gm.mapIndexInLevel);
        AutoPlay(() => Step("toTapContiue"));
        Assert.Equal(3, Gm.mapIndexInLevel);
        Do("click OnFunButtonTouch");
        Assert.True(Save.newPlayerHelpFin);
        // The tutorial leaves one of each tool in the five slots.
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Save.ToolItemPackage);
        AutoPlay(() => Windows.Contains("Pass"));
        Assert.Equal(2, Save.curLevel);
    }

    [Fact]
    public void BeforeTheTutorialIsDoneAMissEndsTheLevelWithoutFeverRetry()
    {
        TutorialToThirdMap();
        // Misses only after fever mode has ended.
        WaitFor(() => !Player.feverMode);
        Miss();
        Assert.Contains("Over", Windows);
        Assert.DoesNotContain("ForceRetry", game.Screen());
    }

    [Fact]
    public void SkipPassesTheLevelAndEndsTheTutorial()
    {
        Start();
        Do("click Claim");
        Do("click PlayGame");
        Do("click SkinNewPlayerHelp");
        WaitFor(() => Windows.Contains("Pass"));
        Assert.Equal(2, Save.curLevel);
        Assert.True(Save.newPlayerHelpFin);
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Save.ToolItemPackage);
        Restart();
        Assert.True(Save.newPlayerHelpFin);
    }

    [Fact]
    public void ToolsWorkInPlayAndCountDownOnTheirButtons()
    {
        // Slot order from these tests: 0 Fever, 1 Clear, 3 Double, 4 Money; using Fever, Double
        // and Money turns {2,1,1,1,1} into {1,1,1,0,0}.
        Veteran(sd => sd.ToolItemPackage = new[] { 2, 1, 1, 1, 1 });
        Do("click PlayGame");
        Assert.Contains("[Fever] 2", Do("click Package"));
        Assert.Contains("[Fever] 1", Do("click Fever"));
        Assert.True(Player.feverMode);
        Do("click Double");
        // The double effect still exists at 14.5 and is gone by 15.5.
        game.Run(14.5f);
        Assert.NotNull(Window.ToolDoubleProcessIns);
        game.Run(1);
        Assert.Null(Window.ToolDoubleProcessIns);
        Do("click Money");
        int money = Save.Money;
        // With Money active, cutting one untriggered land adds one coin.
        CurrentMap.lands.First(l => !l.triggered).Cut();
        Assert.Equal(money + 1, Save.Money);
        Assert.Equal(new[] { 1, 1, 1, 0, 0 }, Save.ToolItemPackage);
    }

    [Fact]
    public void ClearAndDestroyAreRefusedWithoutUseAndAnEmptySlotOffersToBuy()
    {
        Veteran(sd => sd.ToolItemPackage = new[] { 0, 1, 1, 0, 0 });
        Do("click PlayGame");
        // Removing every stone leaves Destroy with nothing to act on.
        foreach (var stone in CurrentMap.stones.Where(s => s != null)) stone.DestroyStone();
        var messages = Messages(Do("click Clear") + Do("click Destroy"));
        Assert.Equal(new[] { "剩余面积超过30%无法使用!", "没有可摧毁障碍" }, messages);
        // Refused uses cost no tools.
        Assert.Equal(new[] { 0, 1, 1, 0, 0 }, Save.ToolItemPackage);
        // An empty Fever slot shows a message and opens the buy dialog.
        Assert.Contains("道具不足,", Messages(Do("click Fever")));
        Assert.Contains("BuyDialog", Windows);
        Do("click Close");
        var map = CurrentMap;
        // Once at most 30% is left, Clear empties the map and spends slot 1.
        AutoPlay(() => map.LeftPercent() <= 0.3f);
        Do("click Clear");
        Assert.Equal(0, map.LeftPercent());
        Assert.Equal(0, Save.ToolItemPackage[1]);
    }

    [Fact]
    public void BuyDialogCountsOneToFiftyAndBuysWithCoinsOrSaysTheyAreShort()
    {
        Veteran(sd => sd.Money = 1000);
        Do("click PlayGame");
        Do("click Double");
        // One costs 350, so two show 700.
        Assert.Contains("Total: 350", game.Screen());
        // The count does not go below 1.
        Assert.Contains("Count: 1", Do("click ShowNumberReduce"));
        Assert.Contains("Total: 700", Do("click ShowNumberAdd"));
        // Sliding to 70 stops the count at 50.
        Assert.Contains("Count: 50", Do("slide Slider 70"));
        Assert.Contains("Count: 49", Do("click ShowNumberReduce"));
        // 49 × 350 = 17150 is more than 1000 coins, so the buy is refused, the dialog closes and
        // money is unchanged.
        Assert.Contains("金币不足", Messages(Do("click Buy")));
        Assert.DoesNotContain("BuyDialog", Windows);
        Assert.Equal(1000, Save.Money);
        Do("click Double");
        Do("click ShowNumberAdd");
        Do("click Buy");
        // Two Doubles cost 700, so 1000 − 700 = 300.
        Assert.Equal(300, Save.Money);
        Assert.Equal(2, Save.ToolItemPackage[3]);
        Restart();
        // The bought count survives Restart.
        Assert.Equal(2, Save.ToolItemPackage[3]);
    }
}
