/*
 * Runs a level made of several maps: starting, scoring, fever power, failing with an optional
 * relive, clearing a map and passing a level, and it persists progress in SaveData2. Clearing any
 * map but the last runs a transition coroutine that locks scoring and touch, flies the player up,
 * moves the camera to the next map and lands again. Clearing the last map runs the same coroutine
 * only up to the fly-up, then shows the pass window. mapIndexInLevel tracks the current map and is
 * compared against mapCountEveryLevel, which is recomputed from curLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// Persisted progress added on top of the base save data; curLevel starts at 1.
/// </summary>
[Serializable]
public class SaveData2 : EvsaRia.SaveData
{
    [Header("GameAdded")]
    public int curLevel = 1;
    public int maxScore;
    public List<string> ownSkins;
    public string curSkin;
    public string curLineSkin;
    public int[] ToolItemPackage;
    [SerializeField]
    string lastTimeUseFreeMoney;
    /// <summary>
    /// When nothing is stored, this falls back to a DateTime one tick after the minimum, which
    /// precedes any real date.
    /// </summary>
    public DateTime LastTimeUseFreeMoney
    {
        get
        {
            if (!string.IsNullOrEmpty(lastTimeUseFreeMoney))
                return DateTime.Parse(lastTimeUseFreeMoney, CultureInfo.InvariantCulture);
            else
                return new DateTime(1);
        }
    }
    public void FreshLastTimeUseFreeMoney(DateTime time)
    {
            // Stored via ToString and read back with DateTime.Parse, both in the invariant culture.
            lastTimeUseFreeMoney = time.ToString(CultureInfo.InvariantCulture);
    }

}

public class GameManager : EvsaRia.GameManagerBase<GameManager>
{
    internal List<Money> moneyUIs=new List<Money>();
    /// <summary>
    /// Money displays that are inactive in the hierarchy are skipped.
    /// </summary>
    public void ShockMoneyUI()
    {
        foreach(var q in moneyUIs)
        {
            if(q.gameObject.activeInHierarchy)q.Shock();
        }
    }

    public Transform bladeParticleCollisionPlane;

    internal int grassId;
    internal float playerY;
    internal int mapIndexInLevel;
    public void SetSkin(Sprite s1,Sprite s2)
    {
        SingleMono<Player>.Instance.SetSkin(s1, s2);
    }
    public void SetLineSkin(Sprite s1)
    {
        SingleMono<Player>.Instance.SetLineSkin(s1);
    }
    int scoreInCurLevel;
    
    internal int ScoreInCurLevel
    { 
        get { return scoreInCurLevel; }
        set { scoreInCurLevel = value; }
    }
   /// <summary>
   /// Any entry in this list suppresses AddScore; LevelMapPassProcess adds the manager here while a
   /// transition runs.
   /// </summary>
   public List<object> ScoreLock = new List<object>();
    public event Action<int,int> ScoreAdded;
    /// <summary>
    /// The count is doubled in fever and doubled again while the double tool runs, so count 1 with
    /// both active adds 4. The map and level bonuses are added straight to ScoreInCurLevel and
    /// bypass both the lock and the multipliers.
    /// </summary>
    public void AddScore(int count)
    {
        if (ScoreLock.Count > 0) return;
        int feverTimes = SingleMono<Player>.Instance.feverMode ? 2 : 1;
        int doubleTimes = SingleMono<GamePlayingWindow>.Instance.ToolDoubleProcessIns != null ? 2 : 1;
        int addCount = count * feverTimes * doubleTimes;
        ScoreInCurLevel += addCount;
        ScoreAdded?.Invoke(1, addCount);
    }
    int feverPower;
    public event Action<int> FeverPowerAdded;
    /// <summary>
    /// Zero or a negative value resets the power to 0 instead of subtracting, and listeners get the
    /// new total on every call. Fever starts only when the total equals exactly 3, e.g. on the
    /// third flower.
    /// </summary>
    public void AddFeverPower(int v)
    {
        if (v <= 0) feverPower = 0;
        else feverPower += v;
        FeverPowerAdded?.Invoke(feverPower);
        if (feverPower==3)
        {
            SingleMono<Player>.Instance.SwitchToFever();
        }
    }
    /// <summary>
    /// Raises the event at the maximum value without changing feverPower or starting fever.
    /// </summary>
    public void TriggerPowerMax()
    {
        FeverPowerAdded?.Invoke(3);
    }
    public SaveData2 saveData;
    protected override EvsaRia.SaveData SaveData
    {
        get { return saveData; }
    }
    internal Camera camMain, camUI;
    public override void Start()
    {
        base.Start();
        ToMenu(-1);
        SaveData_VoiceChange();
        saveData.VoiceChange += SaveData_VoiceChange;
        camMain = Camera.main;
        // First throws InvalidOperationException if no camera is named UICamera.
        camUI = FindObjectsOfType<Camera>().First(q => q.name == "UICamera");
        SetMapCountEveryLevel();
    }

    private void SaveData_VoiceChange()
    {
        if (saveData.VoiceOn)
            GetComponent<AudioSource>().Play();
            else GetComponent<AudioSource>().Stop();
    }

    int reliveChanceLeft;

    /// <summary>
    /// Resets the relive budget, map count, map index and fever power for the current level;
    /// passing clearScore false keeps the score.
    /// </summary>
    public void LevelBegin(bool clearScore = true)
    {
        GameWindowManager.ShowWindowManaged(SingleMono<GamePlayingWindow>.Instance);
        SingleMono<Player>.Instance.Run();
        SingleMono<CameraControl>.Instance.mapPassProcessing = false;
        reliveChanceLeft = SingletonConfigInResource<GameConfig>.Instance.ReliveChance;
        SetMapCountEveryLevel();
        mapIndexInLevel = 0;
        if (clearScore) ScoreInCurLevel = 0;
        AddFeverPower(-1);
        SingleMono<LevelProcess>.Instance.SetLevelProcess(true);
        TJGsa.LevelStart(new TJGsa.Param() { id= "Level"+saveData.curLevel });
    }

    private void SetMapCountEveryLevel()
    {
        // Maps per level: levels 1-2 get 1, levels 3-7 get 2, levels 8-18 get 3, and anything else
        // gets 4. For example, level 5 gives 2.
        if (saveData.curLevel <= 2 && saveData.curLevel > 0)
            SingletonConfigInResource<GameConfig>.Instance.mapCountEveryLevel = 1;
        else if (saveData.curLevel > 2 && saveData.curLevel <= 7)
            SingletonConfigInResource<GameConfig>.Instance.mapCountEveryLevel = 2;
        else if (saveData.curLevel > 7 && saveData.curLevel <= 18)
            SingletonConfigInResource<GameConfig>.Instance.mapCountEveryLevel = 3;
        else SingletonConfigInResource<GameConfig>.Instance.mapCountEveryLevel = 4;
        // Until the new-player help is finished, every level uses 4 maps.
        if (!saveData.newPlayerHelpFin) SingletonConfigInResource<GameConfig>.Instance.mapCountEveryLevel = 4;
    }

    void FreshPlayerPos()
    {
        // Places the player at the current map's begin position, at height playerY, after
        // switching its trails off.
        var p = SingleMono<Player>.Instance;
        p.SetTrailsState(false);
        // Any exception here, such as mapIndexInLevel running past the loaded maps, is swallowed
        // and the rest of the placement is skipped.
        try
        {
            var map = SingleMono<MapLoader>.Instance.mapIns[mapIndexInLevel];
            Vector3 playerPos = map.GetComponent<MakeLandMap>().beginPos + map.position;
            playerPos.y = playerY;
            p.transform.position = playerPos;
            p.ResetLocalPosWithOutY();
        }
        catch { }
    }

    public void LevelFailWaitRelive()
    {
        var param = new TJGsa.Param();
        // A relive is offered only while chances remain and the new-player help is finished;
        // otherwise the run ends at once.
        if (reliveChanceLeft <=0||!saveData.newPlayerHelpFin)
        {
            LevelFail();
            param.id =  "score";
            param.dic["sceondscore"] = ScoreInCurLevel.ToString();
            TJGsa.Event(param);
            return;
        }
        else
        {
            param.id = "score";
            param.dic["score"] = ScoreInCurLevel.ToString();
        }
        TJGsa.Event(param);
        // One chance is spent as soon as the relive window opens.
        reliveChanceLeft--;
        GameWindowManager.ShowWindowManaged(SingleMono<GameReliveWindow>.Instance,false, 2);
    }
    [ContextMenu("LevelRelive")]
    public void LevelRelive()
    {
        GameWindowManager.ShowWindowManaged(SingleMono<GamePlayingWindow>.Instance, true, 0, 2);
        SingleMono<Player>.Instance.Run();
    }
    int failInsert;
    public void LevelFail()
    {
           failInsert++;
       // Calls TJAds.ShowNormal on every second failure (the 2nd, 4th and so on), counted over the
       // manager's lifetime.
       if (failInsert%2 ==0)
           TJAds.ShowNormal();
        SingleMono<GameMissionWindow>.Instance.AddMissionProcess(GameMissionWindow.GameMissionItem.CountType.GotScore, ScoreInCurLevel);
        // maxScore is written and saved only when the run beats it.
        if (saveData.maxScore < ScoreInCurLevel)
        {
            saveData.maxScore = ScoreInCurLevel;
            saveData.Save();
        }
        SingleMono<GamePlayingWindow>.Instance.BreakProcessAll();
        GameWindowManager.ShowWindowManaged(SingleMono<GameOverWindow>.Instance, true, 0, 2);
        TJGsa.LevelFail(new TJGsa.Param() { id = "Level" + saveData.curLevel });
    }

    [ContextMenu("LevelMapPass")]
    public void LevelMapPass()
    {
        SingleMono<GameMissionWindow>.Instance.AddMissionProcess(GameMissionWindow.GameMissionItem.CountType.ClearMap, 1);
        SingleMono<GamePlayingWindow>.Instance.BreakProcessAll();
        // Money and the map bonus are granted before the choice between transition and level pass,
        // so the last map earns them too.
        saveData.Money += SingletonConfigInResource<GameConfig>.Instance.clearMapMoney;
        saveData.Save();
        ScoreInCurLevel += SingletonConfigInResource<GameConfig>.Instance.ClearMapExScore;
        // With 3 maps per level, indices 0 and 1 start a transition and index 2 passes the level.
        if (mapIndexInLevel < SingletonConfigInResource<GameConfig>.Instance.mapCountEveryLevel - 1)
            StartCoroutine(LevelMapPassProcess());
        else
        LevelPass();
    }

    /// <summary>
    /// Transition between maps: locks scoring, touch and tool buttons, flies the player up, moves
    /// the camera to the next map, then flies back down. With BreakInHalf it stops once the player
    /// is up, releasing the locks but leaving mapPassProcessing set and the buttons disabled.
    /// </summary>
    IEnumerator LevelMapPassProcess(bool BreakInHalf =false)
    {
        // The tool buttons stay disabled until the full sequence reaches its end.
        foreach (var q in SingleMono<GamePlayingWindow>.Instance.ToolItemButtons)
            q.interactable = false;
        SingleMono<GamePlayingWindow>.Instance.ShowClear();
        ScoreLock.Add(this);
        SingleMono<CameraControl>.Instance.mapPassProcessing = true;
        Player p = SingleMono<Player>.Instance;
        var cfg = SingletonConfigInResource<GameConfig>.Instance;
        p.touchLock.Add(this);
        // Clearing a map resets fever power to 0.
        AddFeverPower(-1);
        // The cleared map is read before the index advances; from here on the index points at the
        // next map.
        Transform mapCur = SingleMono<MapLoader>.Instance.mapIns[mapIndexInLevel];
        mapIndexInLevel++;
        p.Init(false, false);

        yield return new WaitForSeconds(cfg.showClearDuring);
        var fs = mapCur.GetComponent<MakeLandMap>().flowers;
        var effects = cfg.effectFlowers;
        foreach(var q in fs)
        {
            var ePos = q+mapCur.position;
            var e = Instantiate(effects[UnityEngine.Random.Range(0,effects.Length)],mapCur);
            e.transform.position = ePos;
        }
        // This zoom-out toward the cleared map is started on the manager, so CameraControl's
        // StopAllCoroutines does not cancel it.
        StartCoroutine(SingleMono<CameraControl>.Instance.ViewSizeTo(cfg.cameraProcessSizeRange.y, mapCur.position));
        yield return new WaitForSeconds(cfg.playerFlyUpDelay);
        p.SetTrailsState(false);
        StartCoroutine(FlyPlayer(true));
        yield return new WaitForSeconds(cfg.playerFlyDuring);
        yield return new WaitForSeconds(cfg.flyFinWaitDuring);
        if (BreakInHalf)
        {
            ScoreLock.Remove(this);
            p.touchLock.Remove(this);
            yield break;
        }
        // Repositions the player on the new map before the camera glides to it.
        FreshPlayerPos();
        SingleMono<CameraControl>.Instance.StartCoroutine(SingleMono<CameraControl>.Instance.Process(SingleMono<Player>.Instance.transform,cfg.cameraMoveDuring));
        yield return new WaitForSeconds(cfg.waitAfterCameraBeginMove);
        // FlyPlayer(false) reads the player's y, so it must run after FreshPlayerPos.
        StartCoroutine(FlyPlayer(false));
        yield return new WaitForSeconds(cfg.camSizeAfterPlayerFlyDownDelay);
        StartCoroutine(SingleMono<CameraControl>.Instance.ViewSizeTo(cfg.cameraProcessSizeRange.x));
        yield return new WaitForSeconds(cfg.playerFlyDuring);
        ScoreLock.Remove(this);
        p.touchLock.Remove(this);
        SingleMono<GamePlayingWindow>.Instance.OnMapEnter();
        p.Run();
        SingleMono<LevelProcess>.Instance.SetLevelProcess(false);
        // Clearing the flag hands the look point back to CameraControl's per-frame snapping.
        SingleMono<CameraControl>.Instance.mapPassProcessing = false;
        // This runs after the increment. With 3 maps, index 1 loads another map, and index 2 is
        // the last, so none is loaded.
        if (mapIndexInLevel + 1 != SingletonConfigInResource<GameConfig>.Instance.mapCountEveryLevel)
        {
            SingleMono<MapLoader>.Instance.LoadMapNext();
        }
        foreach (var q in SingleMono<GamePlayingWindow>.Instance.ToolItemButtons)
            q.interactable = true;

    }
    IEnumerator FlyPlayer(bool isUpElseDown)
    { float t = 0;
        float during = 0.5f;
        var p = SingleMono<Player>.Instance;
        Transform A = p.A, B = p.B;
        Vector3 posA = A.position, posB = posA;
        if (isUpElseDown)
            posB.y = 70f + p.transform.position.y;
        else posB.y = p.transform.position.y;
        while (t < during)
        {
            yield return null;
            t += Time.deltaTime;
            // Vector3.Lerp clamps t, so the last frame lands exactly on posB even when t
            // overshoots.
            A.position=B.position = Vector3.Lerp(posA, posB, t / during);
        }
    }
    [ContextMenu("LevelPass")]
    public void LevelPass()
    {
        SingleMono<GameMissionWindow>.Instance.AddMissionProcess(GameMissionWindow.GameMissionItem.CountType.PassLevel, 1);
        StartCoroutine( LevelPassProcess());
        TJGsa.LevelFinish(new TJGsa.Param() { id = "Level" + saveData.curLevel });
    }
    public IEnumerator LevelPassProcess()
    {
        yield return null;
        ScoreInCurLevel += SingletonConfigInResource<GameConfig>.Instance.PassLevelExScore;
        saveData.curLevel++;
        // Recomputed after curLevel++, so the map count matches the level just reached.
        SetMapCountEveryLevel();
        saveData.Money += SingletonConfigInResource<GameConfig>.Instance.passLevelMoney;
        saveData.Save();
        // Waits for the half sequence to finish before showing the pass window.
        yield return StartCoroutine(LevelMapPassProcess(true));
        // Moves the index past the last map, replacing the increment made by the transition.
        mapIndexInLevel = SingletonConfigInResource<GameConfig>.Instance.mapCountEveryLevel;
        SingleMono<LevelProcess>.Instance.SetLevelProcess(false);
        GameWindowManager.ShowWindowManaged(SingleMono<GamePassWindow>.Instance);
        yield return new WaitForSeconds(0.5f);
        TJAds.ShowNormal();
        if (!saveData.marked && runMode == RunMode.R20200728 && AdsOn && markOn)
            SingleMono<GameMarkWindow>.Instance.Show(0);
    }

    public void ToMenu(int effectIndex = 0)
    {
        GameWindowManager.ShowWindowManaged(SingleMono<GameMenuWindow>.Instance, true,effectIndex,effectIndex);
        InitLevelMaps(true);
        SingleMono<CameraControl>.Instance.Init();
        mapIndexInLevel = 0;
        ScoreInCurLevel = 0;
        SingleMono<LevelProcess>.Instance.SetLevelProcess(true);
    }
    public void InitLevelMaps(bool clearScore=true)
    {
        // Order matters: the maps come first, because FreshPlayerPos reads mapIns for the begin
        // position.
        SingleMono<MapLoader>.Instance.FreshLevelMaps();
        mapIndexInLevel = 0;
        if (clearScore) ScoreInCurLevel = 0;
        SingleMono<CameraControl>.Instance.Init();
        SingleMono<Player>.Instance.Init(true,true);
        FreshPlayerPos();
    }
}
