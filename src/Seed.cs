/*
 * Flies a seed in a straight line from its spawn point to posB over seedJumpDuring, then hides its
 * mesh and waits seedWaitToFlower. It then replaces itself with a flower under the same parent.
 */
using System.Collections;
using UnityEngine;

public class Seed : MonoBehaviour
{
    internal Vector3 posB;
    IEnumerator Start()
    {
        Vector3 posA = transform.position;
        // Faces down with its up axis toward posB, so posB must be set before Start runs.
        transform.rotation = Quaternion.LookRotation(Vector3.down, posB - posA);
        float t = 0;
        float during = SingletonConfigInResource<GameConfig>.Instance.seedJumpDuring;
        while (t< during)
        {
            yield return null;
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(posA, posB, t / during);
        }
        gameObject.GetComponentInChildren<MeshRenderer>().enabled = false;
        yield return new WaitForSeconds(SingletonConfigInResource<GameConfig>.Instance.seedWaitToFlower);
        Destroy(gameObject);

        // Destroy takes effect at the end of the frame, so transform is still readable here.
        Instantiate(SingletonConfigInResource<GameConfig>.Instance.flower,transform.parent).transform.position = transform.position;
    }
}
