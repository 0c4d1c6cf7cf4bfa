/*
 * Queues toast messages at least InfoMinDelta seconds apart and spawns one prefab instance for
 * each.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowInfo : SingleMono<ShowInfo>
{
    public override SingleMode singleMode => SingleMode.Replace_Old2New;

    class InfoStackStr
    {
        public string info;
        public float showTime;
    }
    public GameObject prefab;
    float InfoMinDelta = 0.5f;
    float lastInfoTime;
    Queue<InfoStackStr> infoQueue = new Queue<InfoStackStr>(10);
    public void Show(string info)
    {
        var t = Time.time;
        // Three calls at time 10 are scheduled for 10, 10.5 and 11.
        if (t - lastInfoTime < InfoMinDelta) t = lastInfoTime + InfoMinDelta;
        infoQueue.Enqueue(new InfoStackStr() { info = info, showTime = t });
        lastInfoTime = t;
    }
    private void Update()
    {
        // At most one message appears per frame, and only once its time has come.
        if (infoQueue.Count == 0) return;
        if (infoQueue.Peek().showTime > Time.time) return;
        // This class never destroys the spawned instances.
        var ins = Instantiate(prefab, transform);
        ins.GetComponentInChildren<Text>().text = infoQueue.Dequeue().info;
        ins.SetActive(true);
    }
    [ContextMenu("Test")]
    public void Test()
    {
        Show("Test");
    }
}
