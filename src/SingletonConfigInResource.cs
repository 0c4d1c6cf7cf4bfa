using UnityEngine;

/// <summary>
/// A config asset loaded once from Resources under its type's name.
/// </summary>
public class SingletonConfigInResource<T> : ScriptableObject where T : SingletonConfigInResource<T>
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null) instance = Resources.Load<T>(typeof(T).Name);
            return instance;
        }
    }
}
