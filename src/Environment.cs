using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One look of the world: the materials of roads, trees and ground, the terrain colour, the UI
/// colours and fonts, and the models that change with it.
/// </summary>
[CreateAssetMenu(menuName = "traffic-run/Create Environment", fileName = "Environment")]
public class Environment : ScriptableObject
{
    [System.Serializable]
    public class FontInfo
    {
        public SystemLanguage language;
        public Font font;
    }

    public Material playerRoadMat, treeMat, grassMat, additionalLineMat, sideRoadMat, groundColorMat, groundColorMat2, deepGroundMat;
    public Color color;

    [SerializeField] Color levelGaugeColor, levelGaugeTextColor, obstacleHeadLightColor, obstacleBackLightColor;
    [SerializeField] GameObject truckModel, trafficSignalModel;
    [SerializeField] List<FontInfo> fontList = new List<FontInfo>();

    public Color LevelGaugeColor => levelGaugeColor;
    public Color LevelGaugeTextColor => levelGaugeTextColor;
    public Color ObstacleHeadLightColor => obstacleHeadLightColor;
    public Color ObstacleBackLightColor => obstacleBackLightColor;
    public GameObject TruckModel => truckModel;
    public GameObject TrafficSignalModel => trafficSignalModel;

    public bool HasFont => 0 < fontList.Count;

    /// <summary>
    /// The font for that language, or null when none is listed for it.
    /// </summary>
    public Font GetFont(SystemLanguage language)
    {
        return fontList.FirstOrDefault(n => n.language == language)?.font;
    }
}
