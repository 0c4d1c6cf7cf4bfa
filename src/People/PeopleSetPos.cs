/*
 * Step that moves objects to targetPos, or to a random entry of targetPoss, while keeping their
 * offset from a source Transform on the checked axes. It can also set their rotation from
 * targetPos plus fixed Euler angles. Empty object and source fields fall back to this GameObject.
 * The fallbacks and each random pick are written into the fields, so later Enters start from them.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace People
{
    public class PeopleSetPos : PeopleBase
    {
        [ArrayEx]
        public GameObject[] targetObjs_SelfIfNull = new GameObject[1];

        public Transform sourcePos_SelfIfNull;
        
        public Transform targetPos;
        [ArrayEx]
        public Transform[] targetPoss;
        public bool targetPosRandom;
        

        public bool ro;
        
        [ConditionHideBool("ro", false)]
        public float roX;

        [ConditionHideBool("ro", false)]
        public float roY;

        [ConditionHideBool("ro", false)]
        public float roZ;

        public bool x = true;
        public bool y = true;
        public bool z = true;
        public override void Enter()
        {
            base.Enter();
            if (targetObjs_SelfIfNull.Length == 0 || targetObjs_SelfIfNull==null|| targetObjs_SelfIfNull[0] == null)
            {
                targetObjs_SelfIfNull = new GameObject[] { this.gameObject};
            }

            if (sourcePos_SelfIfNull == null)
            {
                sourcePos_SelfIfNull = transform;
            }

            if (targetPosRandom)
            {
                targetPos = targetPoss[Random.Range(0, targetPoss.Length)];
            }
            foreach (var targetObj in targetObjs_SelfIfNull)
            {
                // Source (0,0,0), object (2,3,0) and targetPos (10,0,0) with only x checked keep
                // the offset (2,0,0), so the object ends at (12,0,0); with no axes checked it
                // lands exactly on targetPos.
                Vector3 posDist = targetObj.transform.position - sourcePos_SelfIfNull.position;
                Debug.DrawLine(sourcePos_SelfIfNull.position, targetObj.transform.position, Color.red);
                Vector3 posDistMid = Vector3.zero;
                if (x)
                {
                    posDistMid.x = posDist.x;
                }
                if (y)
                {
                    posDistMid.y = posDist.y;
                }
                if (z)
                {
                    posDistMid.z = posDist.z;
                }
                print(posDistMid);
                // The object sits at targetPos, and only the checked axes add back their offset.
                targetObj.transform.position = targetPos.position;
                targetObj.transform.position += posDistMid;
                Debug.DrawLine(targetPos.position, targetObj.transform.position, Color.red);
                if (ro)
                {
                    // Adds roX, roY and roZ to targetPos's Euler angles, so the same values give
                    // the same turn relative to whichever target point was used.
                    targetObj.transform.rotation =Quaternion.Euler( targetPos.rotation.eulerAngles + new Vector3(roX, roY, roZ));
                }
            }
            Exit();
        }
    }
}
