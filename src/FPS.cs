/*
 * Shows frames per second by counting the frame timestamps that fall within the last unscaled
 * second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    Text fpsShow;
    Queue<float> updatePoints = new Queue<float>();
    private void Awake()
    {
        fpsShow = GetComponent<Text>();
    }

    private void Update()
    {
       while(updatePoints.Count>0)
        {
            var t = updatePoints.Peek();
            if (Time.unscaledTime - t > 1) updatePoints.Dequeue();
            else break;
        }
        updatePoints.Enqueue(Time.unscaledTime);
        // The count includes the frame just added, hence the minus one; at a steady 60 fps about
        // 61 stamps remain, which shows 60.
        fpsShow.text = updatePoints.Count  - 1 + " fps";
    }
}
