/*
 * Holds the camera DisTarget units back along its own forward axis from a look point, targetPos.
 * Each LateUpdate the look point snaps to the followed transform, unless a Process glide or a
 * map-pass transition owns it. When the player's aCenter flag flips, the followed transform
 * switches between A and B, and Process glides the look point there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraControl : SingleMono<CameraControl>
{
    Camera cam;
    Player p;
    bool aCenter;
    public float DisTarget = 40;
    Vector3 targetPos;
    Transform target;
    bool processing = false;
    internal bool mapPassProcessing = false;
    public float ProcessDuring = 0.5f;
    public AnimationCurve processCurve;
    void Start()
    {
        cam = GetComponent<Camera>();
        Init();
    }

    public void Init()
    {
        p = Player.Instance;
        aCenter = p.aCenter;
        if (p.aCenter)
        {
            target = p.A;
        }
        else target = p.B;
        // cam is assigned only in Start, so a call to Init before Start leaves the orthographic
        // size unchanged.
        if (cam != null) cam.orthographicSize = SingletonConfigInResource<GameConfig>.Instance.cameraSizeRangeWithFever.x;
        processing = mapPassProcessing = false;
    }

    public void LateUpdate()
    {
        if (p == null) return;
        if (p.aCenter != aCenter)
        {
            aCenter = p.aCenter;
            target = aCenter ? p.A : p.B;
            // Cancels a glide still running on this component, so two Process loops never write
            // targetPos at once.
            StopAllCoroutines();
            StartCoroutine(Process(target));
        }
        if (!processing && !mapPassProcessing)
        {
            targetPos = target.position;
        }
        transform.position=targetPos - transform.forward * DisTarget;
    }

    public override SingleMode singleMode
    {
        get
        {
            return SingleMode.Replace_Old2New;
        }
    }

    public IEnumerator Process(Transform tPos, float? during = null)
    {
        // Starts from the current look point rather than the old target, so an interrupted glide
        // carries on without a jump.
        Vector3 sourcePos = transform.position + transform.forward * DisTarget;
        processing = true;
        float t = 0;
        float tDuring = during == null ? ProcessDuring : during.Value;
        while (t < tDuring)
        {
            float p = t / tDuring;
            // tPos is read every frame, so a moving target is followed. p stays below 1, and
            // LateUpdate snaps the remaining distance once processing clears.
            targetPos = Vector3.Lerp(sourcePos, tPos.position, processCurve.Evaluate(p));
            yield return null;
            t += Time.deltaTime;
        }
        processing = false;
    }

    public IEnumerator ViewSizeTo(float sizeB,Vector3? moveToPos=null)
    {
        float t = 0;
        float during = SingletonConfigInResource<GameConfig>.Instance.cameraProcessDuring;
        float sizeA = cam.orthographicSize;
        Vector3 posA, posB;
        posA = posB= transform.position + transform.forward * DisTarget;
        if (moveToPos!=null)
        {
            posB = moveToPos.Value;
            posB.y = Player.Instance.transform.position.y;
        }
        while (t < during)
        {
            yield return null;
            t += Time.deltaTime;
            var p = t / during;
            cam.orthographicSize = Mathf.Lerp(sizeA, sizeB, p);
            // These writes only show while processing or mapPassProcessing is set; otherwise
            // LateUpdate overwrites targetPos in the same frame.
            if (moveToPos != null) targetPos = Vector3.Lerp(posA, posB, p);
        }
    }
}
