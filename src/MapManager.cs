using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The state of one map: its tiles still uncut and its stones.
/// </summary>
public class MapManager : MonoBehaviour
{
    internal List<LandObj> lands = new List<LandObj>();
    internal List<Stone> stones = new List<Stone>();

    /// <summary>
    /// The share of tiles still uncut, 0 to 1.
    /// </summary>
    public float LeftPercent()
    {
        return lands.Count == 0 ? 0 : lands.Count(q => !q.triggered) / (float)lands.Count;
    }

    public void ClearAllGrass()
    {
        foreach (var land in lands.Where(q => !q.triggered).ToList())
            land.Cut();
        CheckState();
    }

    public bool CanDestroyStones()
    {
        return stones.Any(q => q != null);
    }

    public void DestroyStones()
    {
        foreach (var stone in stones.Where(q => q != null))
            stone.DestroyStone();
    }

    /// <summary>
    /// Called by a tile when cut, and once by ClearAllGrass; passes the map when no grass is left.
    /// </summary>
    public void CheckState()
    {
        if (LeftPercent() > 0) return;
        SingleMono<GameManager>.Instance.LevelMapPass();
    }
}
