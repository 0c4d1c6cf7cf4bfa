/*
 * Step that runs every entry of opers, in order, on each Animation in animations, then continues
 * the chain in the same frame.
 */
using UnityEngine;
namespace People
{
    public class PeopleAnimation : PeopleBase
    {
        [ArrayEx]
        public Animation[] animations = new Animation[1];
        public OperStr[] opers;
        [System.Serializable]
        public class OperStr
        {
            public Oper oper;
            public string PlayByName;
        }
        public enum Oper
        {
            Play,
            PlayByName,
            Stop
        }

        public override void Enter()
        {
            base.Enter();
            foreach (var anim in animations)
            {
                // Operations apply in list order for each Animation, so opers {Stop, Play} stops
                // all clips and then plays the default one.
                foreach (var operStr in opers)
                {
                    switch (operStr.oper)
                    {
                        case Oper.Play:
                            anim.Play();
                            break;
                        case Oper.PlayByName:
                            anim.Play(operStr.PlayByName);
                            break;
                        case Oper.Stop:
                            anim.Stop();
                            break;
                    }
                }
            }

            Exit();
        }

    }
}
