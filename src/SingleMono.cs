using UnityEngine;

/// <summary>
/// One instance per type. Instance also finds the scene's instance before its Awake has run.
/// </summary>
public abstract class SingleMono<T> : MonoBehaviour where T : SingleMono<T>
{
    public enum SingleMode
    {
        Delete_New,
        Replace_Old2New,
    }

    static T instance;

    public virtual SingleMode singleMode => SingleMode.Delete_New;

    public static T Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<T>();
            return instance;
        }
    }

    /// <summary>
    /// Returns false for an instance that is not kept: Delete_New destroys the newcomer,
    /// Replace_Old2New keeps the newest.
    /// </summary>
    protected virtual bool Awake()
    {
        if (instance != null && instance != this && singleMode == SingleMode.Delete_New)
        {
            Destroy(gameObject);
            return false;
        }
        instance = (T)this;
        return true;
    }
}
