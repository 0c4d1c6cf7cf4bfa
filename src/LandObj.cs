/*
 * A land tile that spawns two randomly rotated grass pieces and cuts them when something enters
 * its trigger. A cut shakes the device, plays a particle, adds score, may grant money, and then
 * asks its MapManager to re-check state. Cut can also be called directly, and the triggered flag
 * lets each tile be cut only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class LandObj : MonoBehaviour
{
    internal MapManager mapManager;
 internal   bool triggered = false;
    List<GameObject> grass = new List<GameObject>();
    void Start()
    {
        // A tile already marked triggered before Start gets no grass.
        if (triggered) return;
        for(int i=0;i<2;i++)
        {
            var g = Instantiate(SingletonConfigInResource<GameConfig>.Instance.Grass[SingleMono<GameManager>.Instance.grassId], transform);
            g.transform.localPosition = new Vector3(0, 0.5f, 0);
            g.transform.eulerAngles = Vector3.up * UnityEngine.Random.Range(0, 360);
            grass.Add(g);
        }
    }
    private void OnTriggerEnter(Collider other)
    {if(!Cut())return;
        if (mapManager!= null)
        {
            mapManager.CheckState();
        }
    }

    public bool Cut()
    {
        if(triggered)return false;
        triggered = true;
        SingleMono<GameManager>.Instance.NativeShock(SingletonConfigInResource<GameConfig>.Instance.cutGrassShockDuring);
        var particle=Instantiate(SingletonConfigInResource<GameConfig>.Instance.bladeParticle);
        // The particles collide against the manager's shared plane.
        particle.collision.SetPlane(0, SingleMono<GameManager>.Instance.bladeParticleCollisionPlane);
        particle.transform.position = transform.position + Vector3.up;
        Destroy(particle.gameObject, 3);
        foreach (var q in grass)
            Destroy(q);
        SingleMono<GameManager>.Instance.AddScore(1);
        // Money is granted only while the money tool runs, and it flies from the tile's screen
        // position, converted through camMain.
        if(SingleMono<GamePlayingWindow>.Instance.ToolMoneyProcessIns!=null)
        {
            var p = SingleMono<GameManager>.Instance.camMain.WorldToScreenPoint(transform.position);
            SingleMono<GameManager>.Instance.saveData.MoneyAddWithEffect(1,EvsaRia.SaveData.MoneyEffect.FlyMoney,new EvsaRia.SaveData.MoneyChangePara { beginPos=p, beginPosIsScreenPos=true});
        }
        return true;
    }

   
}
