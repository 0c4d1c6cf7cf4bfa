/*
 * Shows the saved best score each time the object is enabled.
 */
using EvsaRia;
using UnityEngine;
using UnityEngine.UI;

public class MaxScore : MonoBehaviour
{
    public Text scoreText;

    void OnEnable() {
        scoreText.text = SingleMono<GameManager>.Instance.saveData.maxScore.ToString();
    }

}
