/*
 * Mission window that keeps mission progress as JSON in saveData.missionState and creates and
 * refreshes the UI item for each mission.
 */
using UnityEngine;

public abstract class GameMissionWindowBase<T> : GameWindowBase<T> where T : GameMissionWindowBase<T>
{
    public abstract class SaveStr
    {
        public abstract GameMissionItemBase[] data { get; set; }
    }
    public abstract SaveStr SaveStrIns { get; }
    protected abstract GameMissionItemBase[] MissionRewardsShow { get; set; }
    protected abstract GameMissionItemInsBase[] MissionRewardItemsIns { get; }

    [SerializeField] GameMissionItemInsBase GameMissionItemInsPrefab;
    [SerializeField] Transform MissionRewardItemsInsRoot;

    protected void LoadMissionState()
    {
        var sd = SingleMono<GameManager>.Instance.saveData;
        // An empty string means nothing is saved yet, so the current missions stay.
        if (string.IsNullOrEmpty(sd.missionState)) return;
        // FromJsonOverwrite fills the existing SaveStrIns instead of creating a new object.
        JsonUtility.FromJsonOverwrite(sd.missionState, SaveStrIns);
        // A saved empty array is ignored, so the current missions stay.
        if (SaveStrIns.data.Length != 0) MissionRewardsShow = SaveStrIns.data;
    }
    public void SaveMissionState()
    {
        var sd = SingleMono<GameManager>.Instance.saveData;
        // The current array is assigned to SaveStrIns before serializing, so the JSON reflects the
        // latest progress.
        SaveStrIns.data = MissionRewardsShow;
        sd.missionState = JsonUtility.ToJson(SaveStrIns);
        sd.Save();
    }
    public void ClearMissionState()
    {
        var sd = SingleMono<GameManager>.Instance.saveData;
        // Clearing to an empty string makes the next LoadMissionState keep the current missions.
        sd.missionState = "";
        sd.Save();
    }
    protected virtual GameMissionItemInsBase InsNewMissionItem()
    {
        var item = Instantiate(GameMissionItemInsPrefab, MissionRewardItemsInsRoot);
        // Reset after parenting so the item does not keep a scale from the parent.
        item.transform.localScale = Vector3.one;
        return item;
    }
    protected virtual void FreshMissionShowAll(bool immediately)
    {
        foreach (var item in MissionRewardItemsIns)
        {
            item.FreshShowState(immediately);
        }
    }
}
