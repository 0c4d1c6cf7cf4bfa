/*
 * Shows the current and next level numbers and one animator per map of the level. Items past
 * mapCountEveryLevel are hidden, and the rest are set to Fill, Select or Empty relative to
 * GameManager's mapIndexInLevel.
 */
using EvsaRia;
using UnityEngine;
using UnityEngine.UI;

public class LevelProcess : SingleMono<LevelProcess>
{
    public Text levelA, levelB;
    [ArrayEx]
    public Animator[] processItems;

    public override SingleMode singleMode => SingleMode.Replace_Old2New;

    void Start() {
        SetLevelProcess();
    }

    void FreshLevelNumber() {
        var sd = SingleMono<GameManager>.Instance.saveData;
        levelA.text = sd.curLevel.ToString();
        levelB.text = (1 + sd.curLevel).ToString();

        for (int i = 0; i < processItems.Length; i++) {
            if (i >= SingletonConfigInResource<GameConfig>.Instance.mapCountEveryLevel)
                processItems[i].gameObject.SetActive(false);
            else
                processItems[i].gameObject.SetActive(true);
        }
    }

    [ContextMenu("SetLevelProcess")]
    public void SetLevelProcess(bool FreshNumber = true) {
        if (FreshNumber)
            FreshLevelNumber();
        var curMap = SingleMono<GameManager>.Instance.mapIndexInLevel;
        // With mapIndexInLevel 2, items 0 and 1 play Fill, item 2 plays Select, and later items
        // play Empty.
        for (int i = 0; i < processItems.Length; i++) {

            if (i < curMap) {
                processItems[i].Play("Fill");
            }
            else if (i > curMap) {
                processItems[i].Play("Empty");
            }
            else {
                processItems[i].Play("Select");
            }
        }
    }

    [ContextMenu("FreshLevelProcess")]
    public void FreshLevelProcess() {
        FreshLevelNumber();
    }


}
