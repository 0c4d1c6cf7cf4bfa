/*
 * Step that, when setSortLayer is on, moves every SpriteRenderer in sprites to the sorting layer
 * named sortingLayer, then continues the chain.
 */
using UnityEngine;
using Object = System.Object;

namespace People
{
    public class PeopleSpriteRenderer : PeopleBase
    {
        [ArrayEx] 
        public SpriteRenderer[] sprites = new SpriteRenderer[1];

        public bool setSortLayer;
        [ConditionHideBool("setSortLayer", false)]
        public string sortingLayer;
        public override void Enter()
        {
            base.Enter();
            if (setSortLayer)
            {
                foreach (var spriteRenderer in sprites)
                {
                    // The layer name is converted to its ID for each renderer.
                    spriteRenderer.sortingLayerID = SortingLayer.NameToID(sortingLayer);
                }
            }
            Exit();
        }
    }

   
}
