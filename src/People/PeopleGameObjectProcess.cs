using System.Collections;
using UnityEngine;
namespace People
{
    /// <summary>
    /// Activates targets one by one across ProcessTime. It skips base.Enter and handles Exit
    /// itself.
    /// </summary>
    public class PeopleGameObjectProcess : PeopleGameObject
    {
        public float ProcessTime;
        public bool randomOrder = true;
        public override void Enter()
        {
            StartCoroutine(Process());
        }

       IEnumerator Process()
        {
            if (randomOrder)
            {
                // A random comparer is inconsistent, so the shuffle is uneven. It also reorders
                // the stored list for good.
                targets.Sort((a, b) => UnityEngine.Random.Range(-1, 2));
            }

            // With 4 targets and 2 seconds, there is 0.5 s between each. An empty list divides by
            // zero and yields infinity.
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
