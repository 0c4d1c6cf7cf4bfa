/*
 * Shows one mission entry by mapping its state onto Animator states, and saves every mission's
 * state on claim.
 */
using UnityEngine;

public abstract class GameMissionItemInsBase : MonoBehaviour
{
    public abstract GameMissionItemBase Data { get; }
    public abstract void InitShow();
    /// <summary>
    /// Looks up the Animator on each access.
    /// </summary>
    public Animator ani => GetComponent<Animator>();

    /// <summary>
    /// Immediate mode jumps straight to the state (Fin to Received, NotFin to CantReceive);
    /// otherwise a to-trigger lets the transition animate.
    /// </summary>
    public virtual void FreshShowState(bool immediately)
    {
        switch (Data.GetMissionState())
        {
            case EvsaRia.SaveData.MissionState.Fin:
                if (immediately) ani.Play("Received");
                else ani.SetTrigger("toReceived");
                break;
            case EvsaRia.SaveData.MissionState.WaitReceive:
                if (immediately) ani.Play("WaitReceive");
                else ani.SetTrigger("toWaitReceive");
                break;
            case EvsaRia.SaveData.MissionState.NotFin:
                if (immediately) ani.Play("CantReceive");
                else ani.SetTrigger("toCantReceive");
                break;
        }
    }
    public virtual void Claim()
    {
        // Saves through the mission window singleton, which writes every mission's data, not just
        // this one.
        SingleMono<GameMissionWindow>.Instance.SaveMissionState();
    }
}
