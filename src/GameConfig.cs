/*
 * Holds the game's tunable data in one asset: skins, prefabs, season colours and materials, camera
 * ranges, rewards and the timings of the map-pass sequence. Its one method, FreshSeason, picks a
 * season from the current level and writes that season's colours into the shared season materials.
 */
using UnityEngine;

[CreateAssetMenu(menuName="_GameConfig")]
public class GameConfig : SingletonConfigInResource<GameConfig>
{

    [Header("SkinsSetting")]
    [ArrayEx]
    public  Sprite[] SawbladeSkins;
    [Header("SkinsSetting")]
    [ArrayEx]
    public  Sprite[] SawbladeLineSkins;
    public int[] SawbladeSkinsPrice;
    public int[] SawbladeLineSkinsPrice;
    [Header("PlayerSetting")]
    public Player playerPrefab;
    public GameObject[] Grass;
    [Header("CameraSetting")]
    public Vector2 cameraSizeRangeWithFever;

    [Space]
    public ParticleSystem bladeParticle;
    [Header("Seasons")]
    public SeasonColor[] seasons;
    [ArrayEx]
    public Material[] seasonLandMats;
    [ArrayEx]
    public Material[] seasonGrassMats;
    public Material seasonLandMat;
    public Material seasonGrassMat;
    public Material seasonLand_GrassColorMat;
    public Material seasonWaterMat;
    [Header("LandObj")]
    public GameObject addObj;
    public LandObj land;
    public LandObj land_corner1;
    public LandObj land_corner2Side;
    public LandObj land_corner2Opposite;
    public LandObj land_corner3;
    public LandObj land_corner4;
    public Seed seed;
    public Flower flower;
    public Stone stone;

    public Mesh playerInGizmos;

    public StoneBig stoneBig;
    [ArrayEx]
    public StoneBig[] stoneBigsIns;

    [Header("PassMap")]
    [ArrayEx]
    public GameObject[] effectFlowers;
    public void FreshSeason()
    {
        // Seasons cycle with the level, e.g. four seasons and level 6 give index 2. An empty array
        // makes the modulo throw DivideByZeroException.
        var season = seasons[SingleMono<GameManager>.Instance.saveData.curLevel % seasons.Length];
        // These are material assets, so every renderer using them changes at once.
        seasonLandMat.SetColor("_Color1", season.landColor1);
        seasonLandMat.SetColor("_Color2", season.landColor2);
        seasonGrassMat.SetColor("_GrassColor", season.grassColor);
        seasonGrassMat.SetColor("_GrassColorBack", season.grassColorBack);
        seasonGrassMat.SetVector("_LightRange", season.LightRange);
        seasonLand_GrassColorMat.SetColor("_GrassColor", season.grassColor);
        seasonLand_GrassColorMat.SetColor("_GrassColorBack", season.grassColorBack);
        seasonLand_GrassColorMat.SetVector("_LightRange", season.LightRange);
        seasonWaterMat.SetColor("_WaterColor", season.waterColor);
    }

    /// <summary>
    /// y is the size the view zooms out to while flying between maps, and x is the size restored
    /// after landing.
    /// </summary>
    public Vector2 cameraProcessSizeRange;
    [Header("关卡使用地图设置(生成数据)")]
    public MapStr[] mapsSetting;

    [Header("HardLevelSetting")]
    public HardLevelStr[] hardLevelStrs;
    /// <summary>
    /// Relives allowed per level; LevelBegin copies this into the manager's counter.
    /// </summary>
    public int ReliveChance = 1;
    public float FeverTimeDuring = 15;
    public float cutGrassShockDuring = 0.1f;
    public float cutStoneShockDuring = 0.1f;
    public float destroyStoneShockDuring = 0.2f;
    [Header("MapSetting")]
    public float feverSeedRange = 5f;
    /// <summary>
    /// Overwritten at runtime from the current level by GameManager.SetMapCountEveryLevel.
    /// </summary>
    public int mapCountEveryLevel = 4;
    [Header("RuleSetting")]
    public int ClearMapExScore = 100;
    public int PassLevelExScore = 1000;
    public int clearMapMoney = 20;
    public int passLevelMoney = 50;

    [Header("LandObjEx")]
    public float seedJumpDuring = 1.5f;
    public float seedWaitToFlower = 0.5f;



    /// <summary>
    /// During a map pass the waits run in this order: showClearDuring, playerFlyUpDelay,
    /// playerFlyDuring plus flyFinWaitDuring, then, after repositioning, waitAfterCameraBeginMove,
    /// camSizeAfterPlayerFlyDownDelay and playerFlyDuring again.
    /// </summary>
    public float showClearDuring = 0.5f;
    public float playerFlyUpDelay = 0.2f;
    public float camSizeAfterPlayerFlyDownDelay = 0.4f;
    public float playerFlyDuring = 0.5f;
    /// <summary>
    /// Tween length used by CameraControl.ViewSizeTo for both size and position.
    /// </summary>
    public float cameraProcessDuring = 0.5f;
    public float flyFinWaitDuring = 0.5f;
    /// <summary>
    /// Length of the camera glide to the player on the next map.
    /// </summary>
    public float cameraMoveDuring = 0.5f;

    public float waitAfterCameraBeginMove = 0.5f;


        [System.Serializable]
    public class SeasonColor
    {

        public Color landColor1, landColor2;
        public Color grassColor, grassColorBack;
        public Vector2 LightRange;
        public Color waterColor;

    }

    [System.Serializable]
    public class MapStr
    {
        public int beginLevel;
        public string[] maps;
    }

    [System.Serializable]
    public class HardLevelStr
    {
        public int beginLevel;
        public Vector2Int allowStoneCount;
    }
}
