/*
 * Two buttons set SaveData.VoiceOn, and their visibility follows the VoiceChange event: TurnOff
 * shows while voice is on and TurnOn while it is off. The handler is removed on destroy.
 */
using EvsaRia;
using UnityEngine;
using UnityEngine.UI;

public class VoiceUI : MonoBehaviour
{
    public Button TurnOn, TurnOff;
    void Start()
    {
        // Runs once before subscribing so the buttons match the saved setting.
        SaveData_VoiceChange();
        var sd = SingleMono<GameManager>.Instance.saveData;
        sd.VoiceChange += SaveData_VoiceChange;


        TurnOn.onClick.AddListener(() => {
            sd.VoiceOn = true;
        });

        TurnOff.onClick.AddListener(() => {
            sd.VoiceOn = false;
        });

    }

    private void OnDestroy() {
        SingleMono<GameManager>.Instance.saveData.VoiceChange -= SaveData_VoiceChange;

    }

    private void SaveData_VoiceChange() {
        bool voiceOn = SingleMono<GameManager>.Instance.saveData.VoiceOn;
        TurnOff.gameObject.SetActive(voiceOn);
        TurnOn.gameObject.SetActive(!voiceOn);
    }
}
