/*
 * Step that switches its targets to enableState one at a time, spread over ProcessTime, then
 * continues.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
namespace People
{
    public class PeopleGameObjectProcess : PeopleGameObject
    {
        public float ProcessTime;
        public bool randomOrder = true;
        public override void Enter()
        {
            // base.Enter is not called, since it would switch all targets at once and continue the
            // chain early.
            StartCoroutine(Process());
        }

       IEnumerator Process()
        {
            if (randomOrder)
            {
                // Each target draws one random key. The stored list keeps the new order for good.
                targets = targets.OrderBy(q => UnityEngine.Random.Range(0f, 10f)).ToList();
            }

            // ProcessTime 2 with 4 targets waits 0.5 s after each, so Exit comes about 2 s later.
            var wait = ProcessTime / targets.Count;
            foreach (var target in targets)
            {
                target.SetActive(enableState);
                yield return new WaitForSeconds(wait);
            }
            Exit();
        }
    }
}
