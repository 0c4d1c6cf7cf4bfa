using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the current level's maps side by side, one ahead of the one being played.
/// </summary>
public class MapLoader : SingleMono<MapLoader>
{
    public override SingleMode singleMode => SingleMode.Replace_Old2New;
    /// <summary>
    /// Far enough apart that one map is seen at a time.
    /// </summary>
    public float mapDistance = 60;
    internal List<Transform> mapIns = new List<Transform>();

    /// <summary>
    /// Drops the old maps and builds the first of the level, and the second when there is one.
    /// </summary>
    public void FreshLevelMaps()
    {
        foreach (var m in mapIns)
            Destroy(m.gameObject);
        mapIns.Clear();
        var cfg = SingletonConfigInResource<GameConfig>.Instance;
        cfg.FreshSeason();
        SingleMono<GameManager>.Instance.grassId = Random.Range(0, cfg.Grass.Length);
        LoadMapNext();
        if (cfg.mapCountEveryLevel > 1) LoadMapNext();
    }

    public void LoadMapNext()
    {
        var cfg = SingletonConfigInResource<GameConfig>.Instance;
        int level = SingleMono<GameManager>.Instance.saveData.curLevel;
        // The entry with the greatest beginLevel not above the level.
        var setting = cfg.mapsSetting.Where(q => q.beginLevel <= level).OrderBy(q => q.beginLevel).Last();
        // The level's own count: the first start builds its maps before GameManager sets it.
        int mapCount = level <= 2 ? 1 : level <= 7 ? 2 : level <= 18 ? 3 : 4;
        int index = (level - setting.beginLevel) * mapCount + mapIns.Count;

        var map = new GameObject("Map" + mapIns.Count).transform;
        map.SetParent(transform);
        map.position = transform.position + Vector3.right * mapDistance * mapIns.Count;
        map.gameObject.AddComponent<MapManager>();
        map.gameObject.AddComponent<MakeLandMap>().Make(setting.maps[index % setting.maps.Length]);
        mapIns.Add(map);
    }
}
