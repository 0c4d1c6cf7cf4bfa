/*
 * Forwards a touch to the playing window first, then to the player.
 */
using UnityEngine;

public class GameInput : MonoBehaviour
{
    public void Touch()
    {
        SingleMono<GamePlayingWindow>.Instance.OnTouch();
        SingleMono<Player>.Instance.Touch();
    }
}
