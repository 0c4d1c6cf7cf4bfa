/*
 * Singleton window base: visibility is the active state of the child WindowIns, and the Animator
 * plays "Show" or "Close" plus the effect index.
 */
using System.Collections.Generic;
using UnityEngine;


public interface GameWindowI
{
    void Show(int effectIndex);
    void Close(int effectIndex);
}

public class GameWindowBase<T> : SingleMono<T>, GameWindowI where T : GameWindowBase<T>
{
    public override SingleMode singleMode => SingleMode.Replace_Old2New;
    protected virtual bool MainGroupManaged => true;
    protected override bool Awake()
    {
        if (!base.Awake()) return false;

        // Registered windows are the ones ShowWindowManaged closes when another window opens.
        if (MainGroupManaged) GameWindowManager.windowList.Add(this);
        ani = GetComponent<Animator>();
        return true;
    }
    private void OnDestroy()
    {
        GameWindowManager.windowList.Remove(this);
    }
    public void Close() => Close(0);
    public virtual void Close(int effectIndex)
    {
        if (transform.Find("WindowIns").gameObject.activeSelf)
        {
            // A negative index hides at once; otherwise, for example, 1 plays "Close1".
            if (effectIndex >= 0)
            {
                ani.Play("Close" + effectIndex);
            }
            else
            {
                transform.Find("WindowIns").gameObject.SetActive(false);
            }
        }
    }

    Animator ani;
    public void Show() => Show(0);
    public virtual void Show(int effectIndex)
    {
        // Activated before the animation plays, because an inactive child cannot be animated.
        transform.Find("WindowIns").gameObject.SetActive(true);
        if (effectIndex >= 0) ani.Play("Show" + effectIndex);
    }
}
