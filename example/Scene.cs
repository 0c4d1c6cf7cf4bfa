/*
 * Builds the game's whole object tree under an inactive Scene root, plus a separate inactive
 * Prefabs root that holds templates. Build first fills two static fields, the prefab parent and
 * the window controller, because Prefab and Window read them. It then creates the game manager,
 * cameras, player, loader and input, and one window per screen on a shared canvas. Each window
 * keeps its contents in a hidden WindowIns child. Buttons are named after the handler they call
 * and are wired through persistent listeners. Private fields are filled by reflection through Set.
 */
using System;
using System.Linq;
using System.Reflection;
using People;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds what the game's scene and prefabs hold, with every field the scripts read, under an
/// inactive root. Activating the root starts the game.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Layer number given to the land prefab. The player's touchCheckLayer is built from the same
    /// constant, 1 &lt;&lt; 8 = 256, so the two always agree.
    /// </summary>
    public const int LandLayer = 8;
    /// <summary>
    /// Parent of every template made by Prefab. It is reassigned on each Build and must be set
    /// before any Prefab call.
    /// </summary>
    static Transform prefabs;
    /// <summary>
    /// Controller shared by every window made by Window, so all windows have the same Show and
    /// Close states.
    /// </summary>
    static RuntimeAnimatorController windowController;

    public static GameObject Build(GameManager.RunMode runMode = GameManager.RunMode.SDKFunc)
    {
        var root = new GameObject("Scene");
        // The root stays inactive until the caller activates it, so no script starts before every
        // field below is filled.
        root.SetActive(false);
        prefabs = Obj("Prefabs", null).transform;
        // The Prefabs root is inactive, so the templates under it never run as live objects.
        prefabs.gameObject.SetActive(false);
        // Three Show clips and three Close clips, each 0.05 s long. Every Close clip fires a
        // CloseNow event at 0.05 s, which is its last moment.
        windowController = Controller(new[] { "Show0", "Show1", "Show2" }.Select(n => Clip(n, 0.05f)).Concat(
            new[] { "Close0", "Close1", "Close2" }.Select(n => Clip(n, 0.05f, ("CloseNow", 0.05f)))).ToArray());

        var gm = GameManagerObject(root.transform, runMode);
        var camera = Obj("Main Camera", root.transform, typeof(Camera), typeof(CameraControl));
        camera.tag = "MainCamera";
        // A 90° turn around x points the camera straight down with +z at the top of the view, the
        // same layout that Game.Look prints.
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.GetComponent<CameraControl>().processCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        Obj("UICamera", root.transform, typeof(Camera));
        gm.bladeParticleCollisionPlane = Obj("ParticlePlane", root.transform).transform;
        PlayerObject(root.transform);
        Obj("MapLoader", root.transform, typeof(MapLoader));
        var input = Obj("GameInput", root.transform, typeof(GameInput)).GetComponent<GameInput>();
        var ads = Obj("Ads", root.transform, typeof(EvsaRia.Ads)).GetComponent<EvsaRia.Ads>();
        var canvas = Obj("Canvas", root.transform).transform;
        Hud(canvas);
        Menu(canvas, ads);
        Playing(canvas, input);
        Relive(canvas);
        Over(canvas);
        Pass(canvas);
        Skins(canvas);
        Missions(canvas);
        Login(canvas);
        Code(canvas);
        Help(canvas);
        Setting(canvas);
        Mark(canvas);
        BuyDialog(canvas);
        Messages(canvas);
        ConfigPrefabs();
        return root;
    }

    static GameManager GameManagerObject(Transform parent, GameManager.RunMode runMode)
    {
        var gm = Obj("GameManager", parent, typeof(AudioSource), typeof(GameManager)).GetComponent<GameManager>();
        gm.runMode = runMode;
        gm.adsButtonHideMode = GameManager.AdsButtonHideMode.HideWithAdsOn;
        // The save data starts owning the default saw and chain and has both of them equipped.
        var sd = gm.saveData;
        sd.ownSkins.AddRange(new[] { "saw_steel", "chain_iron" });
        sd.curSkin = "saw_steel";
        sd.curLineSkin = "chain_iron";
        // Five tool slots, the same count as the tool buttons that Playing builds.
        sd.ToolItemPackage = new int[5];
        // These settings are set through Set, which writes the fields by name whether they are
        // private or public.
        Set(sd, "voiceOn", true);
        Set(sd, "shakeOn", true);
        return gm;
    }

    static void PlayerObject(Transform parent)
    {
        var go = Obj("Player", parent, typeof(Rigidbody), typeof(Player));
        // The player starts one unit above the ground plane.
        go.transform.position = new Vector3(0, 1, 0);
        var p = go.GetComponent<Player>();
        // The out argument writes the saw's touch circle straight into the player's field.
        p.A = Saw(go.transform, "A", out var trailA, out p.aTouchCircle);
        p.B = Saw(go.transform, "B", out var trailB, out p.bTouchCircle);
        p.trails = new[] { trailA, trailB };
        p.sawblades = new[] { p.A.GetComponent<SpriteRenderer>(), p.B.GetComponent<SpriteRenderer>() };
        p.speed_r = 360;
        p.speed_r_fever = 720;
        p.speed_R = 90;
        p.speed_R_fever = 120;
        p.bladeLengthNormal = 2;
        p.bladeLengthFever = 3;
        // The touch check sees only the land layer, which ConfigPrefabs assigns to the land
        // prefab.
        p.touchCheckLayer = 1 << LandLayer;
        var chain = Obj("Chain", go.transform, typeof(LineRenderer), typeof(SawbladeLine));
        chain.AddComponent<BoxCollider>().size = new Vector3(0.5f, 2, 1);
        // The chain's SawbladeLine is given the same two saw transforms as the player.
        chain.GetComponent<SawbladeLine>().A = p.A;
        chain.GetComponent<SawbladeLine>().B = p.B;
        p.LineR = Obj("ChainSprite", chain.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
    }

    static Transform Saw(Transform player, string name, out TrailRenderer trail, out ParticleSystem circle)
    {
        var saw = Obj(name, player, typeof(SpriteRenderer), typeof(TrailRenderer), typeof(Sawblade));
        saw.AddComponent<SphereCollider>().radius = 0.6f;
        trail = saw.GetComponent<TrailRenderer>();
        circle = Obj(name + "Circle", saw.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        return saw.transform;
    }

    static void Hud(Transform canvas)
    {
        var hud = Obj("HUD", canvas).transform;
        // Money is given a RectTransform, which Obj passes to the constructor in place of a plain
        // Transform.
        var money = Obj("Money", hud, typeof(RectTransform), typeof(Animator)).GetComponent<Animator>();
        money.runtimeAnimatorController = Controller(Clip("Process", 0.3f));
        var m = money.gameObject.AddComponent<Money>();
        m.text = Label(money.transform, "Coins", "0");
        // Two empty marker children are created for the Money component. RU is placed at (100,
        // 100, 0) relative to Money, while LD stays at its origin.
        m.LD = Obj("LD", money.transform).transform;
        m.RU = Obj("RU", money.transform).transform;
        m.RU.localPosition = new Vector3(100, 100, 0);
        m.effectPosB = m.text.transform;
        // The flying coin is a template under Prefabs, with a "$" label.
        m.moneyEffect = Prefab("FlyingCoin");
        Label(m.moneyEffect.transform, "Coin", "$");
        Label(hud, "FPS", "").gameObject.AddComponent<FPS>();
        var level = Obj("LevelProcess", hud).AddComponent<LevelProcess>();
        level.levelA = Label(level.transform, "LevelA", "");
        level.levelB = Label(level.transform, "LevelB", "");
        // One controller is shared by all four map markers, with Fill, Empty and Select states.
        var marker = Controller(Clip("Fill", 0.1f), Clip("Empty", 0.1f), Clip("Select", 0.1f));
        level.processItems = Enumerable.Range(1, 4).Select(i => Animated("Map" + i, level.transform, marker)).ToArray();
    }

    static void Menu(Transform canvas, EvsaRia.Ads ads)
    {
        var w = Window<GameMenuWindow>(canvas, "Menu", out var ins);
        // Each button is named after a GameMenuWindow method and calls that method when clicked.
        foreach (var h in new[] { "PlayGame", "ToSkin", "ToMission", "ToCode", "ToHelp", "OpenSetting" }) Btn(ins, h, w);
        var best = Obj("BestScore", ins).AddComponent<MaxScore>();
        best.scoreText = Label(best.transform, "Value", "");
        // The FreeMoney object gets an Animator with Fin and Wait clips, plus its use button,
        // progress image and time label.
        var free = Obj("FreeMoney", ins, typeof(Animator)).GetComponent<Animator>();
        free.runtimeAnimatorController = Controller(Clip("Fin", 0.1f), Clip("Wait", 0.1f));
        var fm = free.gameObject.AddComponent<FreeMoney>();
        fm.useButton = Btn(free.transform, "Use", null);
        fm.processImg = Obj("Process", free.transform, typeof(Image)).GetComponent<Image>();
        fm.processText = Label(free.transform, "Time", "");
        ads.icon = Obj("Icon", ins, typeof(Image)).GetComponent<Image>();
        // The ads icon starts hidden.
        ads.icon.gameObject.SetActive(false);
        Btn(ads.icon.transform, "Click", ads);
        // IconOn's People_T_Enable chain calls the Ads component's Show, and IconOff's
        // People_T_Disable chain calls its Close. Both sit inside the menu contents.
        var on = Obj("IconOn", ins, typeof(People_T_Enable), typeof(PeopleEvent));
        on.GetComponent<PeopleEvent>().events.AddPersistentListener(ads, "Show");
        var off = Obj("IconOff", ins, typeof(People_T_Disable), typeof(PeopleEvent));
        off.GetComponent<PeopleEvent>().events.AddPersistentListener(ads, "Close");
    }

    static void Playing(Transform canvas, GameInput input)
    {
        var w = Window<GamePlayingWindow>(canvas, "Playing", out var ins);
        // This is the button that Game's tap action looks up as "Playing/Touch"; it calls
        // GameInput.Touch.
        Btn(ins, "Touch", input);
        var score = Obj("Score", ins).AddComponent<Score>();
        score.scoreText = Label(score.transform, "Value", "0");
        score.LD = Obj("LD", score.transform).transform;
        score.RU = Obj("RU", score.transform).transform;
        score.addEffect = ScoreEffect("+1");
        score.addEffect2 = ScoreEffect("+2");
        score.addEffectForce2 = ScoreEffect("+1 x2");
        score.addEffectForce4 = ScoreEffect("+1 x4");
        w.feverPowerRoot = Obj("FeverMeter", ins);
        // The fever meter starts hidden. Each of its three flowers has a "Lit" label that is also
        // hidden.
        w.feverPowerRoot.SetActive(false);
        w.feverPowerPoints = Enumerable.Range(1, 3).Select(i => Obj("Flower" + i, w.feverPowerRoot.transform)).ToArray();
        foreach (var point in w.feverPowerPoints) Label(point.transform, "Lit", "*").gameObject.SetActive(false);
        w.clearInfo = Animated("ClearInfo", ins, Controller(Clip("Process", 0.5f)));

        var package = Obj("Package", ins, typeof(Toggle)).GetComponent<Toggle>();
        w.packageToggle = package;
        // The panel enters On and Off through the triggers toOn and toOff. The package toggle's
        // value change calls ToggleUI.SetValue, whose ani field is this panel.
        var panel = Animated("ToolPanel", ins, Controller(new[] { ("toOn", "On"), ("toOff", "Off") }, Clip("On", 0.1f), Clip("Off", 0.1f)));
        package.gameObject.AddComponent<ToggleUI>().ani = panel;
        package.onValueChanged.AddPersistentListener(package.GetComponent<ToggleUI>(), "SetValue");
        var tools = Obj("Tools", panel.transform).transform;
        // The tool buttons get no click target here. Each one is given an Image as its target
        // graphic and a Count label.
        w.ToolItemButtons = new[] { "Fever", "Clear", "Destroy", "Double", "Money" }.Select(n =>
        {
            var b = Btn(tools, n, null);
            b.targetGraphic = b.gameObject.AddComponent<Image>();
            Label(b.transform, "Count", "0");
            return b;
        }).ToArray();
        // The named fields point at the same five buttons, in list order.
        w.feverButton = w.ToolItemButtons[0];
        w.clearButton = w.ToolItemButtons[1];
        w.destroyButton = w.ToolItemButtons[2];
        w.doubleButton = w.ToolItemButtons[3];
        w.moneyButton = w.ToolItemButtons[4];
        w.ToolDoubleTimeBar = TimeBar(ins, "DoubleTime");
        w.ToolMoneyTimeBar = TimeBar(ins, "MoneyTime");

        w.newPlayerHelpLockDir = new Vector3(1, 0, 0);
        w.infoText = Label(ins, "Tutorial", "");
        w.infoText.gameObject.AddComponent<Animator>().runtimeAnimatorController = Controller(Clip("Show", 0.2f), Clip("Close", 0.2f));
        w.Tap = Label(ins, "Tap", "Tap!").gameObject;
        w.skinArea = Obj("SkipArea", ins);
        // The button calls the window's SkinNewPlayerHelp and lives inside the object assigned to
        // skinArea.
        Btn(w.skinArea.transform, "SkinNewPlayerHelp", w);
        var steps = new[] { "toOpenPackage", "toTapDestroy", "toTapClear", "toTapFever", "toTapDouble", "toTapMoney", "toTapContiue" };
        w.MaskImg = (RectTransform)Obj("Mask", ins, typeof(RectTransform)).transform;
        // Every tutorial step is both a trigger and a state of the same name. The mask starts
        // hidden, and Game's tap treats a visible mask as covering the play area.
        w.MaskImg.gameObject.AddComponent<Animator>().runtimeAnimatorController = Controller(steps.Select(s => (s, s)).ToArray(), steps.Select(s => Clip(s, 0.2f)).ToArray());
        w.MaskImg.gameObject.SetActive(false);
        Btn(w.MaskImg, "OnFunButtonTouch", w);
        Btn(ins, "ToMenu", w);
        Btn(ins, "GameOver", w);
    }

    static Image TimeBar(Transform ins, string name)
    {
        var holder = Obj(name, ins);
        // The holder starts hidden. The caller gets the Bar image inside it, not the holder.
        holder.SetActive(false);
        return Obj("Bar", holder.transform, typeof(Image)).GetComponent<Image>();
    }

    static GameObject ScoreEffect(string text)
    {
        // Each call makes a separate template under Prefabs that differs only in its text.
        var e = Prefab("ScoreEffect");
        Label(e.transform, "Text", text);
        return e;
    }

    static void Relive(Transform canvas)
    {
        var w = Window<GameReliveWindow>(canvas, "Relive", out var ins);
        w.countDownText = Label(ins, "CountDown", "");
        // The price label below is plain text, so it has to be changed together with this cost.
        w.reliveMoneyCost = 100;
        Label(ins, "Price", "100");
        // AdsButton adds an AdsButtonControl to the button and returns the same button, so it can
        // wrap Btn inline.
        AdsButton(Btn(ins, "ReliveByAds", w));
        Btn(ins, "ReliveByMoney", w);
        Btn(ins, "ReliveFail", w);
    }

    static void Over(Transform canvas)
    {
        var w = Window<GameOverWindow>(canvas, "Over", out var ins);
        Btn(ins, "Retry", w);
        // FeverRetry holds the ForceRetry button's object, which also gets an AdsButtonControl.
        w.FeverRetry = Btn(ins, "ForceRetry", w).gameObject;
        AdsButton(w.FeverRetry.GetComponent<Button>());
        Btn(ins, "ToMenu", w);
    }

    static void Pass(Transform canvas)
    {
        var w = Window<GamePassWindow>(canvas, "Pass", out var ins);
        w.rainbow = Obj("Rainbow", ins, typeof(Image)).GetComponent<Image>();
        w.rainbowEndShow = Label(ins, "Great", "Level passed!").gameObject;
        Btn(ins, "ContiueGame", w);
        Btn(ins, "ToMenu", w);
    }

    static void Skins(Transform canvas)
    {
        var w = Window<GameSkinWindow>(canvas, "Skins", out var ins);
        w.ProcessText = Label(ins, "Collected", "");
        w.ProcessImg = Obj("CollectedBar", ins, typeof(Image)).GetComponent<Image>();
        w.SawbladeSkinRoot = Obj("Saws", ins, typeof(ScrollRect)).transform;
        w.LineSkinRoot = Obj("Chains", ins, typeof(ScrollRect)).transform;
        // The skin item templates are inactive, and each one's Click button calls the item itself.
        w.SawbladeSkinItem = SkinItemPrefab("SawItem");
        w.LineSkinItem = SkinItemPrefab("ChainItem");
        Btn(ins, "ToMenu", w);
    }

    static SkinItem SkinItemPrefab(string name)
    {
        var go = Prefab(name);
        go.SetActive(false);
        var item = go.AddComponent<SkinItem>();
        item.ani = go.AddComponent<Animator>();
        item.ani.runtimeAnimatorController = Controller(Clip("Locked", 0.1f), Clip("Unlocked", 0.1f), Clip("Selected", 0.1f));
        item.contentImg = Obj("Content", go.transform, typeof(Image)).GetComponent<Image>();
        item.priceText = Label(go.transform, "Price", "");
        // Each item has a "Buy" label and a "click again to buy" label, held in the noSure and
        // Sure fields.
        item.noSure = new[] { Label(go.transform, "Buy", "buy").gameObject };
        item.Sure = new[] { Label(go.transform, "Sure", "click again to buy").gameObject };
        Btn(go.transform, "Click", item);
        return item;
    }

    static void Missions(Transform canvas)
    {
        var w = Window<GameMissionWindow>(canvas, "Missions", out var ins);
        // Only the WaitReceive clip activates the Claim and ClaimByAds children. Received and
        // CantReceive deactivate both. The buttons start hidden, so they appear only once a
        // mission enters WaitReceive.
        var states = Controller(new[] { ("toReceived", "Received"), ("toWaitReceive", "WaitReceive"), ("toCantReceive", "CantReceive") },
            Activating("Received", 0.1f, ("Claim", false), ("ClaimByAds", false)),
            Activating("WaitReceive", 0.1f, ("Claim", true), ("ClaimByAds", true)),
            Activating("CantReceive", 0.1f, ("Claim", false), ("ClaimByAds", false)));
        var items = Enumerable.Range(1, 3).Select(i =>
        {
            var item = Animated("Mission" + i, ins, states).gameObject.AddComponent<GameMissionItemIns>();
            item.infoText = Label(item.transform, "Info", "");
            item.rewardText = Label(item.transform, "Reward", "");
            item.processText = Label(item.transform, "Progress", "");
            item.processImg = Obj("ProgressBar", item.transform, typeof(Image)).GetComponent<Image>();
            item.effectPos = Obj("Effect", item.transform).transform;
            Btn(item.transform, "Claim", item).gameObject.SetActive(false);
            AdsButton(Btn(item.transform, "ClaimByAds", item)).gameObject.SetActive(false);
            return item;
        }).ToArray();
        // The mission items and the day tables are set through Set, which writes the fields by
        // name whether they are private or public.
        Set(w, "missionRewardItemsIns", items);
        // Three days with three missions each. For example, day one asks for three cleared maps
        // for 100 coins.
        Set(w, "dayMissionsStrs", new[]
        {
            Day(Mission(GameMissionWindow.GameMissionItem.CountType.ClearMap, 3, ItemType.MoneyCoin, 100),
                Mission(GameMissionWindow.GameMissionItem.CountType.GotScore, 500, ItemType.Fever, 1),
                Mission(GameMissionWindow.GameMissionItem.CountType.UseToolItem, 2, ItemType.MoneyCoin, 150)),
            Day(Mission(GameMissionWindow.GameMissionItem.CountType.PassLevel, 1, ItemType.AllToolItem, 1),
                Mission(GameMissionWindow.GameMissionItem.CountType.CostMoney, 100, ItemType.MoneyCoin, 200),
                Mission(GameMissionWindow.GameMissionItem.CountType.ClearMap, 5, ItemType.Double, 1)),
            Day(Mission(GameMissionWindow.GameMissionItem.CountType.GotScore, 2000, ItemType.MoneyCoin, 300),
                Mission(GameMissionWindow.GameMissionItem.CountType.UseToolItem, 3, ItemType.Money, 2),
                Mission(GameMissionWindow.GameMissionItem.CountType.PassLevel, 2, ItemType.MoneyCoin, 200)),
        });
        // Every ItemType gets an icon entry whose sprite carries only the name "icon_" followed by
        // the type.
        w.iconStrs = Enum.GetValues(typeof(ItemType)).Cast<ItemType>()
            .Select(t => new GameMissionWindow.IconStr { itemType = t, sprite = Art<Sprite>("icon_" + t) }).ToArray();
        Btn(ins, "ToMenu", w);
    }

    static GameMissionWindow.DayMissionsStr Day(params GameMissionWindow.GameMissionItem[] items) =>
        new GameMissionWindow.DayMissionsStr { items = items };

    static GameMissionWindow.GameMissionItem Mission(GameMissionWindow.GameMissionItem.CountType type, int need, ItemType reward, int count) =>
        new GameMissionWindow.GameMissionItem { countType = type, needCount = need, itemType = reward, rewardCount = count };

    static void Login(Transform canvas)
    {
        var w = Window<GameLoginWindow>(canvas, "Login", out var ins);
        w.EditorTestToday = 0;
        var rewards = new[] { (ItemType.MoneyCoin, 100), (ItemType.Fever, 1), (ItemType.MoneyCoin, 200), (ItemType.Clear, 1), (ItemType.MoneyCoin, 300), (ItemType.AllToolItem, 1), (ItemType.MoneyCoin, 500) };
        // There are seven rewards, and the Day1 to Day7 objects below are built from the same
        // array, so the two stay equal in count and order.
        w.loginRewards = rewards.Select(r => new GameLoginWindow.LoginReward2 { itemType = r.Item1, count = r.Item2 }).ToArray();
        // The controller has three state clips but only one trigger, toReceived.
        var states = Controller(new[] { ("toReceived", "Received") }, Clip("Received", 0.1f), Clip("WaitReceive", 0.1f), Clip("CantReceive", 0.1f));
        w.RewardItems = rewards.Select((r, i) =>
        {
            var day = Animated("Day" + (i + 1), ins, states);
            Label(day.transform, "Reward", r.Item1 + " x" + r.Item2);
            return day;
        }).ToArray();
        // The claim buttons are created without a click target.
        w.claim = Btn(ins, "Claim", null);
        w.claimByAds = AdsButton(Btn(ins, "ClaimByAds", null));
    }

    static void Code(Transform canvas)
    {
        var w = Window<GameCodeWindow>(canvas, "Code", out var ins);
        // Two code schemes are defined, each with a head text, a Vector2Int range and a money
        // reward.
        w.codeStrs = new[]
        {
            new GameCodeWindow.CodeStr2 { head = "GRS", range = new Vector2Int(1000, 9999), moneyReward = 500 },
            new GameCodeWindow.CodeStr2 { head = "VIP", range = new Vector2Int(5000, 5999), moneyReward = 1000 },
        };
        var input = Obj("Input", ins, typeof(InputField)).GetComponent<InputField>();
        // The input field is passed as the listener's argument, so EnterCode receives it when
        // clicked.
        Btn(ins, "EnterCode", w, input);
        Btn(ins, "ToMenu", w);
    }

    static void Help(Transform canvas)
    {
        var w = Window<GameHelpWindow>(canvas, "Help", out var ins);
        Label(ins, "Text", "Tap to swap the pivot saw while the other stands over land. Cut all the grass to clear a map.");
        Btn(ins, "ToMenu", w);
    }

    static void Setting(Transform canvas)
    {
        var w = Window<GameSettingWindow>(canvas, "Setting", out var ins);
        var voice = Obj("Music", ins).AddComponent<VoiceUI>();
        // The on and off buttons get no click target here; they are only stored in the VoiceUI and
        // ShockUI fields.
        voice.TurnOn = Btn(voice.transform, "TurnOn", null);
        voice.TurnOff = Btn(voice.transform, "TurnOff", null);
        var shock = Obj("Vibration", ins).AddComponent<ShockUI>();
        shock.TurnOn = Btn(shock.transform, "TurnOn", null);
        shock.TurnOff = Btn(shock.transform, "TurnOff", null);
        Btn(ins, "OpenHelp", w);
        Btn(ins, "TapCloseSetting", w);
    }

    static void Mark(Transform canvas)
    {
        var w = Window<GameMarkWindow>(canvas, "Mark", out var ins);
        Label(ins, "Text", "Enjoying the game? Rate it and get a new saw and chain!");
        w.skinGive = "saw_gold";
        w.lineSkinGive = "chain_gold";
        Btn(ins, "Yes", w);
        Btn(ins, "No", w);
    }

    static void BuyDialog(Transform canvas)
    {
        var w = Window<BuySureUI>(canvas, "BuyDialog", out var ins);
        w.ShowNumberText = Label(ins, "Count", "");
        w.ShowPriceAllText = Label(ins, "Total", "");
        // A whole-number slider from 1 to 50. Each value change calls the dialog's ShowNumber,
        // including changes made by Game's slide action.
        w.slider = Obj("Slider", ins, typeof(Slider)).GetComponent<Slider>();
        w.slider.minValue = 1;
        w.slider.maxValue = 50;
        w.slider.wholeNumbers = true;
        w.slider.onValueChanged.AddPersistentListener(w, "ShowNumber");
        Btn(ins, "ShowNumberReduce", w);
        Btn(ins, "ShowNumberAdd", w);
        Btn(ins, "Buy", w);
        Btn(ins, "Close", w);
    }

    /// <summary>
    /// ShowInfo's popup lives a moment and goes, through its People chain.
    /// </summary>
    static void Messages(Transform canvas)
    {
        var info = Obj("ShowInfo", canvas).AddComponent<ShowInfo>();
        // A message's chain runs as soon as a copy starts, waits 1.5 s (both ends of the range are
        // equal), and then runs PeopleDestroy. Game.Screen reports each copy's text once while it
        // exists.
        info.prefab = Prefab("Message", typeof(People_T_Start), typeof(PeopleDelay), typeof(PeopleDestroy));
        info.prefab.GetComponent<PeopleDelay>().randomRange = new Vector2(1.5f, 1.5f);
        Label(info.prefab.transform, "Text", "");
    }

    /// <summary>
    /// The GameConfig asset's prefab fields, as blank placeholders.
    /// </summary>
    static void ConfigPrefabs()
    {
        // The config's prefab fields are filled from templates under Prefabs.
        var cfg = SingletonConfigInResource<GameConfig>.Instance;
        cfg.Grass = new[] { Prefab("Grass0"), Prefab("Grass1") };
        var land = Prefab("Land", typeof(LandObj));
        // The land prefab's layer must match the player's touchCheckLayer mask.
        land.layer = LandLayer;
        land.AddComponent<BoxCollider>();
        cfg.land = land.GetComponent<LandObj>();
        var stone = Prefab("Stone", typeof(Stone));
        // The stone prefab is tagged "Stone" and given a 0.8 × 1 × 0.8 box collider.
        stone.tag = "Stone";
        stone.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1, 0.8f);
        cfg.stone = stone.GetComponent<Stone>();
        var seed = Prefab("Seed", typeof(Seed));
        Obj("Mesh", seed.transform, typeof(MeshRenderer));
        cfg.seed = seed.GetComponent<Seed>();
        var flower = Prefab("Flower", typeof(Flower));
        flower.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1, 0.8f);
        flower.GetComponent<Flower>().pickUpEffect = Prefab("FlowerPickUp");
        cfg.flower = flower.GetComponent<Flower>();
        // This loop must run after the colliders above are added, since it switches each land,
        // stone and flower collider into a trigger.
        foreach (var trigger in new Component[] { cfg.land, cfg.stone, cfg.flower }) trigger.GetComponent<BoxCollider>().isTrigger = true;
        cfg.bladeParticle = Prefab("BladeParticle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        cfg.effectFlowers = new[] { Prefab("PassEffect0"), Prefab("PassEffect1") };
    }

    static T Window<T>(Transform canvas, string name, out Transform ins) where T : Component
    {
        // Every window is created with the shared controller and a CloseWindow component, and its
        // contents go into WindowIns, which starts hidden. Game.Visible treats a window as shown
        // exactly when WindowIns is active.
        var go = Obj(name, canvas, typeof(Animator), typeof(CloseWindow));
        go.GetComponent<Animator>().runtimeAnimatorController = windowController;
        ins = Obj("WindowIns", go.transform).transform;
        ins.gameObject.SetActive(false);
        // The window component is added last, after its WindowIns child already exists.
        return go.AddComponent<T>();
    }

    static Button AdsButton(Button b)
    {
        b.gameObject.AddComponent<EvsaRia.AdsButtonControl>();
        return b;
    }

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        // A RectTransform is passed to the constructor, so the object starts with it instead of a
        // plain Transform. Every other type is added after parenting. With a null parent the
        // object stays at the top level.
        var go = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in types.Where(t => t != typeof(RectTransform))) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// A template is an object parented under the inactive Prefabs root.
    /// </summary>
    static GameObject Prefab(string name, params Type[] types) => Obj(name, prefabs, types);

    static Text Label(Transform parent, string name, string text)
    {
        var label = Obj(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button named after its handler, wired to target's method of that name as a scene wires it.
    /// </summary>
    static Button Btn(Transform parent, string handler, Object target, Object argument = null)
    {
        // The button's object takes the handler's name, which is how Game's actions and the screen
        // listing refer to it.
        var b = Obj(handler, parent, typeof(Button)).GetComponent<Button>();
        // With a null target no listener is added, so the button does nothing when clicked.
        if (target != null) b.onClick.AddPersistentListener(target, handler, argument);
        return b;
    }

    static Animator Animated(string name, Transform parent, RuntimeAnimatorController controller)
    {
        var a = Obj(name, parent, typeof(Animator)).GetComponent<Animator>();
        a.runtimeAnimatorController = controller;
        return a;
    }

    static AnimationClip Clip(string name, float length, params (string method, float time)[] events)
    {
        var clip = new AnimationClip { name = name, length = length };
        // Each event calls the named method at the given time in the clip.
        foreach (var (method, time) in events) clip.AddEvent(new AnimationEvent { functionName = method, time = time });
        return clip;
    }

    static AnimationClip Activating(string name, float length, params (string child, bool active)[] activations)
    {
        var clip = Clip(name, length);
        // Each entry records whether the named child is active while the clip plays.
        foreach (var (child, active) in activations) clip.activations[child] = active;
        return clip;
    }

    /// <summary>
    /// This overload builds a controller with clips and no trigger transitions.
    /// </summary>
    static RuntimeAnimatorController Controller(params AnimationClip[] clips) => Controller(new (string, string)[0], clips);

    static RuntimeAnimatorController Controller((string trigger, string state)[] transitions, params AnimationClip[] clips)
    {
        var c = new RuntimeAnimatorController();
        c.animationClips.AddRange(clips);
        // A repeated trigger name keeps only its last target state.
        foreach (var (trigger, state) in transitions) c.transitions[trigger] = state;
        return c;
    }

    /// <summary>
    /// Creates a bare object of type T that carries only the given name.
    /// </summary>
    static T Art<T>(string name) where T : Object, new() => new T { name = name };

    static void Set(object target, string field, object value)
    {
        // The search walks up the base types, because GetField does not return private fields
        // declared on a base class. DeclaredOnly makes each step look at a single class, and the
        // first match nearest the runtime type wins.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f == null) continue;
            f.SetValue(target, value);
            return;
        }
        // A field found on no class in the chain throws MissingFieldException, which names the
        // runtime type.
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
