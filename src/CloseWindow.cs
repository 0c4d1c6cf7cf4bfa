/*
 * Hides the child named WindowIns at once, with no close animation.
 */
using UnityEngine;

public class CloseWindow : MonoBehaviour
{
    public void CloseNow()
    {
        transform.Find("WindowIns").gameObject.SetActive(false);
    }
}
