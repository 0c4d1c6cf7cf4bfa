/*
 * Runs the level-pass screen. Showing it plays a rainbow fill animation. It then offers either
 * continuing to the next level or returning to the menu, and returning records the level score
 * into missions and into the saved best score.
 */
using EvsaRia;
using System.Collections;
using TJ.DevKit;
using UnityEngine;
using UnityEngine.UI;

public class GamePassWindow : GameWindowBase<GamePassWindow>
{
    public Image rainbow;
    public GameObject rainbowEndShow;
    public float during=1;
    public void ContiueGame()
    {
        StartCoroutine(ContiueGameProcess());
    }
    /// <summary>
    /// Defers the map rebuild by one frame. Both calls pass false, where the retry in
    /// GameOverWindow passes true.
    /// </summary>
    IEnumerator ContiueGameProcess()
    {
        yield return null;
        SingleMono<GameManager>.Instance.InitLevelMaps(false);
        SingleMono<GameManager>.Instance.LevelBegin(false);
    }
    public void ToMenu()
    {
        SaveData2 sd = SingleMono<GameManager>.Instance.saveData;
        SingleMono<GameMissionWindow>.Instance.AddMissionProcess(GameMissionWindow.GameMissionItem.CountType.GotScore, SingleMono<GameManager>.Instance.ScoreInCurLevel);
        // Saves only when the best score improves, while the mission progress above is added every
        // time.
        if (sd.maxScore<SingleMono<GameManager>.Instance.ScoreInCurLevel)
        {
            sd.maxScore = SingleMono<GameManager>.Instance.ScoreInCurLevel;
            sd.Save(); 
        }
        SingleMono<GameManager>.Instance.ToMenu(0);
        TJGsa.Event(new TJGsa.Param()
        {
            id = "return",
            dic = { ["from"] = "return_win" }
        });
    }
    public override void Show(int effectIndex)
    {
        base.Show(effectIndex);
        StartCoroutine(RainbowProcess());
    }
    public override void Close(int effectIndex)
    {
        base.Close(effectIndex);
    }
    public void TestRainbow()
    {
        StartCoroutine(RainbowProcess());
    }
    /// <summary>
    /// After 0.8 s the fill rises linearly from 0 to 1 over during seconds. Since t can overshoot
    /// during, Mathf.Lerp clamps the last step to 1 before the end marker appears.
    /// </summary>
    IEnumerator RainbowProcess()
    {
        rainbow.fillAmount = 0;
        rainbowEndShow.SetActive(false);
        yield return new WaitForSeconds(0.8f);
        float t = 0;
        while (t<during)
        {
            yield return null;
            t += Time.deltaTime;
            rainbow.fillAmount = Mathf.Lerp(0, 1, t / during);

        }
        rainbowEndShow.SetActive(true);
    }
}
