/*
 * Abstract serializable mission entry with reward, state and reset operations.
 */
using System;

[Serializable]
public abstract class GameMissionItemBase
{
    public abstract void SendReward();
    public abstract EvsaRia.SaveData.MissionState GetMissionState();
    public abstract void ResetProcess();
}
