/*
 * Declares a MonoBehaviour whose Start and Update callbacks are empty.
 */
using EvsaRia;
using UnityEngine;

public class GameOnlineRewardWindow : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
