/*
 * Stretches a line sprite and box collider between endpoints A and B each frame, after the
 * endpoints have moved.
 */
using UnityEngine;

public class SawbladeLine : MonoBehaviour
{
    public Transform A, B;
    LineRenderer lr;
    BoxCollider bc;
    SpriteRenderer sr;
    void Start()
    {
        lr = GetComponent<LineRenderer>();
        lr.positionCount = 2;

        bc = GetComponent<BoxCollider>();

        sr= GetComponentInChildren<SpriteRenderer>();
    }

    /// <summary>
    /// LateUpdate runs after the Update calls that move A and B, so the line matches this frame's
    /// positions.
    /// </summary>
    private void LateUpdate()
    {
        transform.localPosition = Vector3.Lerp(A.localPosition, B.localPosition, 0.5f);
        // Yaws the object so its local z axis points from B toward A.
        var angle = Vector3.SignedAngle(Vector3.forward, A.localPosition - B.localPosition, Vector3.up);
        transform.eulerAngles = Vector3.up * angle;

        var spriteSize = sr.size;
        // Length is the world distance between the ends; the collider's z size follows it so hits
        // match the drawn line.
        spriteSize.y = Vector3.Distance(A.position, B.position);
        sr.size = spriteSize;
        var boxSize = bc.size;
        boxSize.z = spriteSize.y;
        bc.size = boxSize;

    }
}
