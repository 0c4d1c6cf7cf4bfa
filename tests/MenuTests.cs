/*
 * Drives the menu side of the game through whole sessions: the daily login reward, skins,
 * missions, redeem codes, settings, help, free coins, the rating window, cross-promotion, hiding
 * of ad buttons, the HUD, on-screen messages, the camera and analytics. Each test begins with
 * Start or Veteran, sometimes editing the save data first. It then sends text commands through Do
 * and advances time with game.Run. Checks are made against the screen text, the open Windows,
 * printed output and Save. Restart relaunches with the save kept, which is how each test checks
 * that a value lasts across launches.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Formatted with the culture current when it is read. The login test depends on this when it
    /// writes the date under one culture and reads it back under another.
    /// </summary>
    static string Yesterday => DateTime.Now.AddDays(-1).ToString();

    /// <summary>
    /// True when any live Animator with that object name is in the state on layer 0. Several
    /// objects sharing a name, such as clones, pass if one of them matches.
    /// </summary>
    static bool State(string animator, string state) =>
        GameObject.FindObjectsOfType<Animator>().Any(a => a.name == animator && a.GetCurrentAnimatorStateInfo(0).IsName(state));

    [Fact]
    public void LoginRewardIsClaimedOnceADay()
    {
        Start();
        Assert.True(State("Day1", "WaitReceive"));
        Do("click Claim");
        Do("click ClaimByAds");
        // Claim alone gives 100 and closes the window. The ClaimByAds click after it adds nothing,
        // so the total is 100 and not the doubled 200 that the next test gets.
        game.Run(1.5f);
        Assert.Equal(100, Save.Money);
        Assert.DoesNotContain("Login", Windows);
        // A relaunch on the same day must not offer the reward again.
        Restart();
        Assert.DoesNotContain("Login", Windows);
    }

    [Fact]
    public void ClaimByAdsGivesTheRewardTwiceThroughAnAd()
    {
        Start();
        // The ad route prints the rewarded-ad line and pays twice the plain 100.
        Assert.Contains("rewarded ad watched", Printed(() => Do("click ClaimByAds")));
        game.Run(1.5f);
        Assert.Equal(200, Save.Money);
    }

    [Fact]
    public void LoginDaysCountOnAfterYesterdayRestartAfterAGapAndCycle()
    {
        Start();
        // A last login yesterday moves the run on by one, from 5 to 6. Day5 shows as received,
        // Day6 as waiting and Day7 as not yet claimable.
        Restart(sd => (sd.lastLoginTime, sd.ContiueLoginDay) = (Yesterday, 5));
        Assert.Equal(6, Save.ContiueLoginDay);
        Assert.True(State("Day5", "Received") && State("Day6", "WaitReceive") && State("Day7", "CantReceive"));
        Do("click Claim");
        // The day-6 reward is one of each of the five tools.
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Save.ToolItemPackage);
        // A three-day gap breaks the run, so the count falls back to 1.
        Restart(sd => (sd.lastLoginTime, sd.ContiueLoginDay) = (DateTime.Now.AddDays(-3).ToString(), 6));
        Assert.Equal(1, Save.ContiueLoginDay);
        Restart(sd => (sd.lastLoginTime, sd.ContiueLoginDay) = (Yesterday, 7));
        // After day 7 the display wraps to Day1. The count itself goes on to 8, as the culture
        // check below shows.
        Assert.True(State("Day1", "WaitReceive"));
        // The device's culture changes between launches.
        var yesterday = Yesterday;
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Restart(sd => sd.lastLoginTime = yesterday);
        }
        finally
        {
            // Restored in finally so a failing Restart cannot leave later tests on German
            // formatting.
            CultureInfo.CurrentCulture = culture;
        }
        // 8 from the previous launch plus one. The date written in one culture still counted as
        // yesterday under the other.
        Assert.Equal(9, Save.ContiueLoginDay);
    }

    [Fact]
    public void SkinIsBoughtOnTheSecondClickEquippedAndCounted()
    {
        Veteran(sd => sd.Money = 500);
        // The veteran starts with two of the seven skins.
        Assert.Contains("Collected: 2/7", Do("click ToSkin"));
        // The first click on an unowned skin only asks to confirm, so the money is unchanged.
        Assert.Contains("click again to buy", Do("click Click#2"));
        Assert.Equal(500, Save.Money);
        // The second click buys it: 500 − 300 leaves 200, and the collection goes from 2/7 to 3/7.
        Assert.Contains("Collected: 3/7", Do("click Click#2"));
        Assert.Equal(200, Save.Money);
        // The coin counter only shakes when coins are short; the next test shows that case.
        Assert.False(State("Money", "Process"));
        Assert.Equal("saw_gold", Save.curSkin);
        Assert.Equal("saw_gold", Player.normalImg.name);
        Assert.True(State("SawItem(Clone)", "Selected") && State("SawItem(Clone)", "Unlocked"));
        // Equipping an owned skin costs nothing. Restart then shows that the choice and the
        // purchase both persist.
        Do("click Click#1");
        Assert.Equal("saw_steel", Save.curSkin);
        Restart();
        Assert.Equal("saw_steel", Player.normalImg.name);
        Assert.Contains("saw_gold", Save.ownSkins);
    }

    [Fact]
    public void SkinTooDearSaysCoinsAreShortAndShakesTheCounter()
    {
        Veteran();
        Do("click ToSkin");
        // Without money the coins-short message appears and the counter shakes, while the owned
        // skins stay the two starting ones.
        Assert.Contains("金币不足", Messages(Do("click Click#2")));
        Assert.True(State("Money", "Process"));
        Assert.Empty(Save.ownSkins.Except(new[] { "saw_steel", "chain_iron" }));
        Do("click ToMenu");
        Assert.Contains("Menu", Windows);
    }

    [Fact]
    public void MissionIsClaimedWhenReachedAndTheStateIsSaved()
    {
        // Two of the first tool, enough for the mission that counts two tool uses.
        Veteran(sd => sd.ToolItemPackage = new[] { 2, 0, 0, 0, 0 });
        Do("click PlayGame");
        Do("click Fever");
        game.Run(2.5f);
        Do("click Fever");
        game.Run(2.5f);
        // The first miss only ends the second fever; the second miss opens the revive window.
        Miss();
        Miss();
        Do("click ReliveFail");
        Do("click ToMenu");
        var screen = Do("click ToMission");
        Assert.Contains("使用2次道具 x150 2/2", screen);
        // Mission1 has not been reached, so it offers no claim button.
        Assert.DoesNotContain("Mission1/Claim", screen);
        Do("click Mission3/Claim");
        game.Run(1.5f);
        // Claiming pays out after 1.5 seconds, taking the balance from 0 to 150.
        Assert.Equal(150, Save.Money);
        Assert.True(State("Mission3", "Received"));
        Restart();
        Do("click ToMission");
        Assert.True(State("Mission3", "Received"));
    }

    [Fact]
    public void MissionProgressComesFromMapsLevelsAndSpendingAndANewDayResetsIt()
    {
        // A last login yesterday makes this a new day, so the login window opens and Claim closes
        // it before play.
        Veteran(sd => (sd.curLevel, sd.Money, sd.lastLoginTime) = (2, 400, Yesterday));
        Do("click Claim");
        Do("click PlayGame");
        Do("click Double");
        Do("click Buy");
        // Playing the level through, with Double and Buy used on the way, feeds the map, spending
        // and games-played missions checked below.
        AutoPlay(() => Windows.Contains("Pass"));
        Do("click Pass/ToMenu");
        var screen = Do("click ToMission");
        Assert.Contains("完成1大关 x1 1/1", screen);
        Assert.Contains("花费100金币 x200 350/100", screen);
        Assert.Contains("完成5局游戏 x1 1/5", screen);
        Assert.Contains("rewarded ad watched", Printed(() => Do("click Mission1/ClaimByAds")));
        Assert.Equal(new[] { 2, 1, 1, 2, 1 }, Save.ToolItemPackage);
        // Another day passes, so mission progress starts again from 0.
        Restart(sd => sd.lastLoginTime = Yesterday);
        Assert.Contains("0/2000", Do("click ToMission"));
    }

    [Fact]
    public void RedeemCodeChecksEachPartAndGivesItsCoinsOnce()
    {
        Veteran();
        Do("click ToCode");
        // Types the code into the Input field, presses EnterCode and joins the messages shown into
        // one string.
        string Enter(string code)
        {
            Do("type Input " + code);
            return string.Join(" ", Messages(Do("click EnterCode")));
        }
        Assert.Equal("请输入兑换码", Enter(""));
        // Six characters, an unknown prefix, a letter among the digits and 4999 are all refused,
        // while 5000 is accepted.
        Assert.Equal("兑换码错误", Enter("GRS123"));
        Assert.Equal("兑换码错误", Enter("XYZ1234"));
        Assert.Equal("兑换码错误", Enter("GRS12a4"));
        Assert.Equal("兑换码错误", Enter("VIP4999"));
        Assert.Equal("取得了1000金币", Enter("VIP5000"));
        // A second code with the same prefix is refused and pays nothing, so the balance stays
        // 1000.
        Assert.Equal("已使用该类型兑换码", Enter("VIP5001"));
        Assert.Equal(1000, Save.Money);
    }

    [Fact]
    public void SettingsTurnMusicAndVibrationOffForGood()
    {
        Veteran();
        Do("click OpenSetting");
        Do("click Music/TurnOff");
        var screen = Do("click Vibration/TurnOff");
        Assert.Contains("music off", screen);
        // Once music is off, the Music row offers TurnOn instead.
        Assert.Contains("Music: [Music/TurnOn]", screen);
        Do("click TapCloseSetting");
        Assert.DoesNotContain("Setting", Windows);
        // Both switches survive a relaunch: the screen reports music off and play prints no
        // vibration.
        Restart();
        Assert.Contains("music off", game.Screen());
        var played = Printed(() =>
        {
            Do("click PlayGame");
            game.Run(3);
        });
        Assert.DoesNotContain("[vibrate]", played);
    }

    [Fact]
    public void HelpOpensFromSettingsAndTheMenuAndLeadsBack()
    {
        Veteran();
        Do("click OpenSetting");
        Do("click OpenHelp");
        // Opening help from settings leaves Help as the only window.
        Assert.Equal(new[] { "Help" }, Windows);
        Assert.Contains("return_help", Printed(() => Do("click ToMenu")));
        Do("click ToHelp");
        Assert.Equal(new[] { "Help" }, Windows);
    }

    [Fact]
    public void FreeCoinsThenACooldownThatAnAdShortensOnlyAfterTheTutorial()
    {
        Start();
        Do("click Use");
        Assert.InRange(Save.Money, 50, 199);
        // The second click shows a four-hour cooldown.
        Assert.Contains("04:00:00", Do("click Use"));
        // Before the tutorial is finished, no ad is offered to shorten the wait.
        Assert.Contains("未完成新手教程", Messages());
        Restart(sd => sd.newPlayerHelpFin = true);
        Assert.Contains("rewarded ad watched", Printed(() => Do("click Use")));
        // After the tutorial, the ad halves the wait to about two hours. The alternative allows a
        // few seconds to tick away.
        Assert.Matches("0(2:00:00|1:59:5)", game.Screen());
        Restart(sd => sd.FreshLastTimeUseFreeMoney(DateTime.Now.AddHours(3)));
        Assert.Contains("免费金币", game.Screen());
    }

    [Fact]
    public void RatingWindowAfterAPassGivesSkinsAndOpensTheStore()
    {
        // The rating window appears only in this run mode; the next test checks the default mode.
        Veteran(sd => sd.curLevel = 2, GameManager.RunMode.R20200728);
        Do("click PlayGame");
        AutoPlay(() => Windows.Contains("Mark"));
        Assert.Contains("store rating opened", Printed(() => Do("click Yes")));
        Assert.True(Save.marked);
        // Answering Yes grants both gold skins and sets marked.
        Assert.Contains("chain_gold", Save.ownSkins);
        Assert.Contains("saw_gold", Save.ownSkins);
        Assert.DoesNotContain("Mark", Windows);
        // Clearing marked makes the window appear again, so the No answer can be checked.
        Restart(sd => sd.marked = false, GameManager.RunMode.R20200728);
        Do("click PlayGame");
        AutoPlay(() => Windows.Contains("Mark"));
        Do("click No");
        Assert.False(Save.marked);
        Assert.DoesNotContain("Mark", Windows);
    }

    [Fact]
    public void NoRatingWindowOutsideItsRunMode()
    {
        Veteran(sd => sd.curLevel = 2);
        Do("click PlayGame");
        AutoPlay(() => Windows.Contains("Pass"));
        // Two more seconds after the pass, still no rating window.
        game.Run(2);
        Assert.DoesNotContain("Mark", Windows);
    }

    [Fact]
    public void CrossPromotionIconShowsWithTheMenuAndEscapeQuits()
    {
        Veteran();
        Assert.True(EvsaRia.Ads.Instance.icon.gameObject.activeSelf);
        Assert.Contains("cross-promotion opened", Printed(() => Do("click Click")));
        Do("click ToSkin");
        // The promotion icon is shown only while the menu is up.
        Assert.False(EvsaRia.Ads.Instance.icon.gameObject.activeSelf);
        Do("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void AdButtonsHideByTheManagersMode()
    {
        TJCfg.adOpen = false;
        try
        {
            // With ads switched off in config, the login window offers no ad button. The finally
            // block restores the flag for later tests.
            Assert.DoesNotContain("ClaimByAds", Start());
        }
        finally
        {
            TJCfg.adOpen = true;
        }
        Veteran();
        // In this mode the revive window offers only the money route.
        Gm.adsButtonHideMode = GameManager.AdsButtonHideMode.AlwaysHide;
        Do("click PlayGame");
        Miss();
        Assert.DoesNotContain("ReliveByAds", game.Screen());
        Assert.Contains("ReliveByMoney", game.Screen());
    }

    [Fact]
    public void HudShowsFlyingCoinsScoreEffectsBestScoreAndFps()
    {
        Start();
        // The coins are still on their way when Claim returns, so the counter reads 0.
        Assert.Contains("Money: 0 $", Do("click Claim"));
        game.Run(0.5f);
        // Half a second in, the counter shows 50 and animates; after 1.5 seconds it shows 100.
        Assert.Contains("Money: {Process} 50 $", game.Screen());
        game.Run(1);
        Assert.Contains("Money: {Process} 100", game.Screen());
        Assert.Contains("FPS: 30 fps", game.Screen());
        Restart(sd => (sd.maxScore, sd.newPlayerHelpFin) = (1234, true));
        Assert.Contains("BestScore: 1234", game.Screen());
        Do("click PlayGame");
        game.Run(1);
        // A cut shows its score with a +1 popup.
        Assert.Matches("Score: [0-9]+ \\+1", game.Screen());
    }

    [Fact]
    public void MessagesShowAtLeastHalfASecondApart()
    {
        Veteran();
        var info = ShowInfo.Instance;
        info.Show("one");
        info.Show("two");
        game.Run(0.5f);
        // Two messages shown together appear half a second apart, and after another two seconds
        // both are gone.
        Assert.Equal(1, info.transform.childCount);
        game.Run(0.5f);
        Assert.Equal(2, info.transform.childCount);
        game.Run(2);
        Assert.Equal(0, info.transform.childCount);
    }

    [Fact]
    public void CameraFollowsThePivotSaw()
    {
        Veteran();
        Do("click PlayGame");
        // Waits until touch is unlocked and the saw is over land, so the tap really swaps the
        // pivot.
        WaitFor(() => Player.touchLock.Count == 0 && OverLand());
        Do("tap");
        game.Run(1);
        var cam = Camera.main.transform;
        // The point the camera looks at lies DisTarget along its forward axis. It must match saw
        // A's position to two decimal places.
        var look = cam.position + cam.forward * CameraControl.Instance.DisTarget;
        Assert.Equal(0, Vector3.Distance(look, Player.A.position), 2);
        // The view glides to the cleared map from where it looks.
        CurrentMap.ClearAllGrass();
        // For 60 frames after clearing the map, the look point moves less than 5 units per frame,
        // so the view glides rather than jumps.
        for (int i = 0; i < 60; i++)
        {
            game.Run(Game.Frame);
            var next = cam.position + cam.forward * CameraControl.Instance.DisTarget;
            Assert.True(Vector3.Distance(look, next) < 5);
            look = next;
        }
    }

    [Fact]
    public void AnalyticsEventsReachTheSdkWithTheirIdsAndValues()
    {
        Veteran();
        var printed = Printed(() =>
        {
            Do("click PlayGame");
            Miss();
            Do("click ReliveFail");
        });
        // A start, a miss and a give-up yield the level start and fail events for Level1.
        Assert.Contains("[analytics] level start Level1", printed);
        Assert.Contains("[analytics] event start", printed);
        Assert.Contains("[analytics] level fail Level1", printed);
        // Turning music off reports the voice event with state=off.
        Assert.Contains("[analytics] event voice {state=off}", Printed(() =>
        {
            Do("click ToMenu");
            Do("click OpenSetting");
            Do("click Music/TurnOff");
        }));
    }
}
