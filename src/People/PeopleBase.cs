/*
 * Base for steps chained on one GameObject. In Awake each enabled step links to the next enabled
 * PeopleBase in component order. Subclasses work in Enter and call Exit, which enters that next
 * step if it is still enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace People
{
    public abstract class PeopleBase : MonoBehaviour
    {
        PeopleBase Next;

        protected void Awake()
        {
            var pbs = GetComponents<PeopleBase>().Where(q => q.enabled).ToArray();
            for (int i = 0; i < pbs.Length; i++)
            {
                if (pbs[i] == this)
                {
                    // The last enabled step gets no Next, so its Exit ends the chain.
                    if (i + 1 >= pbs.Length)
                        break;
                    Next = pbs[i + 1];
                    return;
                }
            }
        }

        void Start()
        {
        }


        public virtual void Enter()
        {
            
        }

        protected virtual void Exit()
        {
            if (Next != null && Next.enabled)
            {
                Next.Enter();
            }
        }

        /// <summary>
        /// Picks selectCount items without repeats by removing them from tar, then points tar at
        /// the picks. For example, [A,B,C,D] with 2 may give [C,A], and the old list object keeps
        /// [B,D]; with 0 the result is empty.
        /// </summary>
        protected void RandomSelect<T >(ref List<T> tar,int selectCount)
        {
            List<T> objs = new List<T>();
            for (int i = 0; i < selectCount; i++)
            {
                var index = Random.Range(0, tar.Count);
                objs.Add(tar[index]);
                tar.RemoveAt(index);
            }

            tar = objs;
        }
        
        
    }
}
