/*
 * Works once, on the first trigger contact: it spawns a one-second effect, removes itself and adds
 * one fever power.
 */
using UnityEngine;

public class Flower : MonoBehaviour
{
    bool triggered = false;
    public GameObject pickUpEffect;
    private void OnTriggerEnter(Collider other)
    {
        if (triggered) return;
        triggered = true;
        var eff = Instantiate(pickUpEffect);
        eff.transform.position = transform.position;
        Destroy(eff, 1);
        Destroy(gameObject);
        GameManager.Instance.AddFeverPower(1);
    }
}
