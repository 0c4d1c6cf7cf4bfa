/*
 * Score label that subscribes to ScoreAdded at Start and unsubscribes on destroy. Each addition
 * refreshes the text and spawns count popup effects at random local positions between LD and RU;
 * each popup is destroyed after one second.
 */
using EvsaRia;
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    public Text scoreText;

    public Transform LD, RU;
    public GameObject addEffect;
    public GameObject addEffect2, addEffectForce2,addEffectForce4;
    internal Vector2 xRange, yRange;

    private void Start() {
        scoreText.text = SingleMono<GameManager>.Instance.ScoreInCurLevel.ToString();
        SingleMono<GameManager>.Instance.ScoreAdded += Instance_ScoreAdded;
        // Local positions, because popups are placed by localPosition under this transform.
        xRange = new Vector2(LD.localPosition.x, RU.localPosition.x);
        yRange = new Vector2(LD.localPosition.y, RU.localPosition.y);
    }

    private void OnDestroy() {
        SingleMono<GameManager>.Instance.ScoreAdded -= Instance_ScoreAdded;
    }

    private void Instance_ScoreAdded(int count, int addedValue) {
        scoreText.text = SingleMono<GameManager>.Instance.ScoreInCurLevel.ToString();
        GameObject ef;
        // While ToolDoubleProcessIns exists, addedValue 2 picks addEffectForce2 and any other
        // value picks addEffectForce4. Otherwise, 1 picks addEffect and any other value picks
        // addEffect2.
        if (SingleMono<GamePlayingWindow>.Instance.ToolDoubleProcessIns != null) {
            if (addedValue == 2)
                ef = addEffectForce2;
            else
                ef = addEffectForce4;
        }
        else {
            if (addedValue == 1)
                 ef = addEffect;
            else
                ef = addEffect2;
        }

        for (int i = 0; i < count; i++) {
            var ins = Instantiate(ef, transform);
            ins.transform.localPosition = new Vector3(Random.Range(xRange.x, xRange.y), Random.Range(yRange.x, yRange.y), 0);
            ins.transform.localScale = Vector3.one;
            ins.SetActive(true);
            Destroy(ins, 1);
        }
    }
}
