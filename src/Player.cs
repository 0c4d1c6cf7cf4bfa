/*
 * Controls the two-ended saw. A and B are endpoints; aCenter picks A as the pivot when true,
 * otherwise B, and each frame the other end orbits the pivot while both spin. A touch swaps the
 * pivot if ground lies under the moving end, or else ends fever or fails the level. Blade length
 * changes run as coroutines holding tokens in roLock and touchLock, which pause orbiting and touch
 * input while any token is held. Fever mode swaps sprites, lengthens the blade, zooms the camera
 * and times itself out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : SingleMono<Player>
{
    public override SingleMode singleMode => SingleMode.Replace_Old2New;
    public Transform A, B;
    /// <summary>
    /// Spin speed in degrees per second, since it feeds Quaternion.Euler.
    /// </summary>
    public float speed_r, speed_r_fever;
    /// <summary>
    /// Orbit speed in degrees per second, passed to RotateAround.
    /// </summary>
    public float speed_R, speed_R_fever;
    public bool aCenter;


    public float bladeLengthNormal, bladeLengthFever;
    [HeaderAttribute("tril")]
    public TrailRenderer[] trails;
    /// <summary>
    /// Toggled on each stone hit in normal mode; it flips both the spin and the orbit direction.
    /// </summary>
    bool roReverseDir;
    float spinAngle;


    void Awake()
    {
        if (!base.Awake()) return;

        // Records the player's height on GameManager.
        SingleMono<GameManager>.Instance.playerY = transform.position.y;
    }
    public void SetTrailsState(bool enableState)
    {
        foreach (var item in trails)
        {
            item.enabled = enableState;
        }
    }

    [ContextMenu("Init")]
    public void Init(bool resetPosXZ = true, bool resetPosFull = false)
    {
        StopAllCoroutines();
        if (resetPosXZ) ResetLocalPosWithOutY();
        if (resetPosFull) ResetLocalPos();
        aCenter = false;
        feverMode = false;
        BladeLength = 0;
        FreshSkin();
    }
    void FreshSkin()
    {
        foreach (var item in sawblades)
        {
            item.sprite = normalImg;
        }
    }
    public void ResetLocalPosWithOutY()
    {
        var y = A.localPosition.y;
        // Both ends go to the local origin but keep A's height.
        A.localPosition = B.localPosition = Vector3.up * y;
    }
    public void ResetLocalPos()
    {
        A.localPosition = B.localPosition = Vector3.zero;
    }
    [ContextMenu("Run")]
    public void Run()
    {
        // Locks are cleared only once the tutorial is done; before that, existing tokens are left
        // in place.
        if (SingleMono<GameManager>.Instance.saveData.newPlayerHelpFin)
        {
            roLock.Clear();
            touchLock.Clear();
        }

        foreach (var item in trails)
        {
            item.Clear();
        }
        SetTrailsState(true);
        // Passes false for both locks, so the player can orbit and touch while the blade grows
        // from 0.1 to its normal length.
        StartCoroutine(BladeLengthProcess(0.1f, bladeLengthNormal, initDuring, false, false));
    }
    IEnumerator BladeLengthProcess(float a, float b, float during,bool stopRo = false, bool stopControl = true)
    {
        // A new object per call gives each run its own token, so removing it never releases
        // another run's lock.
        object lockObj = new object();
        if (stopRo) roLock.Add(lockObj);
        if (stopControl) touchLock.Add(lockObj);

        float t = 0;
        while (t < during)
        {
            yield return null;
            t += Time.deltaTime; 
            // With a = 2, b = 4 and during = 2, after 0.5 s the length is 2.5.
            BladeLength = Mathf.Lerp(a, b, t / during);

            var pos = B.position;
            // Keeps B at A's height while the length changes.
            pos.y = A.position.y;
            B.position = pos;
        }
        // StopAllCoroutines skips these lines and leaves the tokens behind, which is why the
        // callers clear both lists.
        if (stopRo) roLock.Remove(lockObj);
        if (stopControl) touchLock.Remove(lockObj);
        // Sets the exact target, since the last Lerp step may not land on it.
        BladeLength = b;
    }
    public float BladeLength
    {
        get
        {
            return Vector3.Distance(A.position, B.position);
        }
        set
        {
            // Uses only the horizontal direction, so the moving end stays level; a zero direction
            // falls back to forward.
            Vector3 d = (B.position - A.position);
            d.y = 0;
            if (d.x == 0 && d.z == 0) d = Vector3.forward;
            // The pivot stays put and only the other end moves.
            if (aCenter)
            {
                B.position = A.position + d.normalized * value;
            }
            else
            {
                A.position = B.position - d.normalized * value;
            }
        }
    }
    public float initDuring = 2;
    public float feverSwitchDuring = 2;
    /// <summary>
    /// Any entry stops orbiting; spinning in Update goes on regardless.
    /// </summary>
    internal List<object> roLock =new List<object>();
    /// <summary>
    /// Any entry makes Touch return without effect.
    /// </summary>
    public List<object> touchLock =new List<object>();
    private void Update()
    {
        var speed_r = feverMode ? speed_r_fever : this.speed_r;
        speed_r *= roReverseDir ? -1 : 1;
        // Self-spin is accumulated per frame, so a new speed or direction goes on from the
        // current angle.
        spinAngle += speed_r * Time.deltaTime;
        A.rotation = Quaternion.Euler(Vector3.up * -spinAngle);
        B.rotation = Quaternion.Euler(Vector3.up * spinAngle);

        var speed_R = feverMode ? speed_R_fever : this.speed_R;
        speed_R *= roReverseDir ? -1 : 1;
        // The orbit angle is negated when A is the moving end.
        if (roLock.Count == 0)
        {
            if (aCenter)
            {
                B.RotateAround(A.position, Vector3.up, speed_R * Time.deltaTime);
            }
            else
            {
                A.RotateAround(B.position, Vector3.up, -speed_R * Time.deltaTime);
            }
        }
    }
    public LayerMask touchCheckLayer;
    [ContextMenu("TestCheck")]
    public void TestCheck()
    {
        // Editor check of the ground under the current pivot end, printing the result.
        if (Physics.OverlapSphere((aCenter ? A : B).position + Vector3.down, 0.05f, touchCheckLayer).Length == 0)
        {
            print("Boom");
        }
        else
        {
            print("OK");
        }
    }
    public ParticleSystem aTouchCircle, bTouchCircle;
    internal bool feverMode;

    public void Touch()
    {
        if (touchLock.Count > 0) return;
        SingleMono<GameManager>.Instance.NativeShock(
                SingletonConfigInResource<GameConfig>.Instance.cutGrassShockDuring);

        // Probes 0.05 units around a point one unit below the moving end; finding nothing on
        // touchCheckLayer means that end is off the ground.
        if (Physics.OverlapSphere((aCenter ? B : A).position + Vector3.down, 0.05f, touchCheckLayer).Length == 0)
        {
            if (feverMode)
            {
                // In fever, leaving the ground only ends fever and does not fail the level.
                SingleMono<GamePlayingWindow>.Instance.FeverBreak();
                SwitchToNormal();
            }
            else
            {
                SingleMono<GameManager>.Instance.NativeShock(0.2f);
                SingleMono<GameManager>.Instance.LevelFailWaitRelive();
                // On failure the blade collapses to zero length and every lock is released.
                StopAllCoroutines();
                roLock.Clear();
                touchLock.Clear();
                BladeLength = 0;
            }

        }
        else
        {
            // Ground found: the moving end becomes the new pivot and its touch effect plays.
            aCenter = !aCenter;
            if (aCenter) aTouchCircle.Play();
            else bTouchCircle.Play();
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Stone")
        {
            // In fever, stones are destroyed; otherwise the saw bounces and reverses direction.
            if (feverMode)
            {

                SingleMono<GameManager>.Instance.NativeShock(
                        SingletonConfigInResource<GameConfig>.Instance.destroyStoneShockDuring);
                other.GetComponentInParent<Stone>().DestroyStone();
            }
            else
            {
                SingleMono<GameManager>.Instance.NativeShock(
                        SingletonConfigInResource<GameConfig>.Instance.cutStoneShockDuring);
                roReverseDir = !roReverseDir;
            }
        }
    }
    #region ShowPart
    [HeaderAttribute("FeverSetting")]
    public SpriteRenderer[] sawblades;
    public Sprite normalImg, feverImg;
    public void SetSkin(Sprite s1,Sprite s2)
    {
        normalImg = s1;
        feverImg = s2;
        FreshSkin();
    }
    public SpriteRenderer LineR;
    public void SetLineSkin(Sprite s1)
    {
        LineR.sprite = s1;
    }
    [ContextMenu("SwitchToFever")]
    public void SwitchToFever()
    {
        SingleMono<GameManager>.Instance.TriggerPowerMax();

        // Also ends any running length change or fever timer, so each switch starts fresh.
        StopAllCoroutines();

        if (SingleMono<GameManager>.Instance.saveData.newPlayerHelpFin)
        {
            roLock.Clear();
            touchLock.Clear();
        }

        feverMode = true;
        foreach (var item in sawblades)
        {
            item.sprite = feverImg;
        }
        // Growth always starts from the normal length and locks both orbit and touch for
        // feverSwitchDuring.
        StartCoroutine(BladeLengthProcess(bladeLengthNormal, bladeLengthFever, feverSwitchDuring, true, true));
        StartCoroutine(FeverTimeOut());
        // The camera zoom runs on this object, so StopAllCoroutines in a later switch also stops
        // it.
        StartCoroutine(SingleMono<CameraControl>.Instance.ViewSizeTo(SingletonConfigInResource<GameConfig>.Instance.cameraSizeRangeWithFever.y));
    }
    IEnumerator FeverTimeOut()
    {
        yield return new WaitForSeconds(SingletonConfigInResource<GameConfig>.Instance.FeverTimeDuring);
        SwitchToNormal();
    }
    [ContextMenu("SwitchToNormal")]
    public void SwitchToNormal()
    {
        // Stopping coroutines and clearing locks happen even when fever is not active.
        StopAllCoroutines();

        if (SingleMono<GameManager>.Instance.saveData.newPlayerHelpFin)
        {
            roLock.Clear();
            touchLock.Clear();
        }
        if (!feverMode) return;
        feverMode = false;
        foreach (var item in sawblades)
        {
            item.sprite = normalImg;
        }
        // Shrinks back with orbit and touch locked, then zooms the camera to the normal size.
        StartCoroutine(BladeLengthProcess(bladeLengthFever, bladeLengthNormal, feverSwitchDuring, stopRo: true, stopControl: true));
        StartCoroutine(SingleMono<CameraControl>.Instance.ViewSizeTo(SingletonConfigInResource<GameConfig>.Instance.cameraSizeRangeWithFever.x));
    }
    #endregion
}
