/*
 * Editor helper that prints this component as JSON, including its SS array.
 */
using UnityEngine;

public class TestUI : MonoBehaviour
{
    [ContextMenu("P")]
    public void P()
    {
        print(JsonUtility.ToJson(this));
    }
    public SS[] data;
    [System.Serializable]
    public class SS
    {
        public int c;
    }
}
