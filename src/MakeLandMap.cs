using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds a map from rows of characters separated by ',': '#' land, '.' no land, 'S' the start
/// (land), 'F' a flower spot (land), 'N' land that gets no stone. Column x lies along +x and row n
/// along -z, one unit apart. Stones go on '#' land only.
/// </summary>
public class MakeLandMap : MonoBehaviour
{
    /// <summary>
    /// The start tile, relative to the map root.
    /// </summary>
    internal Vector3 beginPos;
    /// <summary>
    /// The flower spots, relative to the map root, at the saws' height.
    /// </summary>
    internal List<Vector3> flowers = new List<Vector3>();

    public void Make(string map)
    {
        var cfg = SingletonConfigInResource<GameConfig>.Instance;
        var gm = SingleMono<GameManager>.Instance;
        var mapManager = GetComponent<MapManager>();
        float landY = gm.playerY - 1 - transform.position.y;
        var rows = map.Split(',');
        var stoneSpots = new List<LandObj>();
        for (int z = 0; z < rows.Length; z++)
        {
            for (int x = 0; x < rows[z].Length; x++)
            {
                char c = rows[z][x];
                if (c == '.') continue;
                var land = Instantiate(cfg.land, transform);
                land.transform.localPosition = new Vector3(x, landY, -z);
                land.mapManager = mapManager;
                mapManager.lands.Add(land);
                if (c == 'S') beginPos = new Vector3(x, 0, -z);
                else if (c == '#') stoneSpots.Add(land);
                if (c == 'F') flowers.Add(new Vector3(x, gm.playerY - transform.position.y, -z));
            }
        }
        foreach (var spot in flowers)
        {
            // Thrown from within feverSeedRange; Seed's own code lands it and grows the flower.
            var seed = Instantiate(cfg.seed, transform);
            var from = Random.Range(0, 360f);
            seed.transform.position = transform.position + spot + Quaternion.Euler(0, from, 0) * Vector3.forward * Random.Range(0, cfg.feverSeedRange);
            seed.posB = transform.position + spot;
        }
        int level = gm.saveData.curLevel;
        var hard = cfg.hardLevelStrs.Where(q => q.beginLevel <= level).OrderBy(q => q.beginLevel).Last();
        int stones = Random.Range(hard.allowStoneCount.x, hard.allowStoneCount.y + 1);
        for (int i = 0; i < stones && stoneSpots.Count > 0; i++)
        {
            var land = stoneSpots[Random.Range(0, stoneSpots.Count)];
            stoneSpots.Remove(land);
            var stone = Instantiate(cfg.stone, transform);
            stone.transform.position = land.transform.position + Vector3.up;
            mapManager.stones.Add(stone);
        }
    }
}
