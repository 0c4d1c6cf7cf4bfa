/*
 * Vibration toggle: the Off button shows while vibration is on, and On while it is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShockUI : MonoBehaviour
{
    public Button TurnOn;
    public Button TurnOff;

    void Start()
    {
        // Sets the buttons once at start, since the event only reports later changes.
        SaveData_ShockChange();
        var sd = SingleMono<GameManager>.Instance.saveData;
        sd.ShockChange += SaveData_ShockChange;
        TurnOn.onClick.AddListener(() =>
        {
            // The buttons only set ShakeOn; the shown button changes when ShockChange is raised.
            sd.ShakeOn = true;
        });
        TurnOff.onClick.AddListener(() =>
        {
            sd.ShakeOn = false;
        });
    }

    private void OnDestroy()
    {
        // Unsubscribes so the saved data keeps no handler of a destroyed object.
        SingleMono<GameManager>.Instance.saveData.ShockChange -= SaveData_ShockChange;
    }

    private void SaveData_ShockChange()
    {
        var value = SingleMono<GameManager>.Instance.saveData.ShakeOn;
        TurnOff.gameObject.SetActive(value);
        TurnOn.gameObject.SetActive(!value);
    }
}
