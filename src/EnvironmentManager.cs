using System.Collections.Generic;
using Dralavel;
using UnityEngine;

/// <summary>
/// Holds the environment in use, from the list set in the scene; Refresh moves to the next one,
/// after the last back to the first.
/// </summary>
public class EnvironmentManager : SingletonMonoBehaviour<EnvironmentManager>
{
    [SerializeField] List<Environment> environmentList = new List<Environment>();
    int currentIndex;

    public Environment myEnvironment => environmentList[currentIndex];

    public Material PlayerRoadMat => myEnvironment.playerRoadMat;
    public Material TreeMat => myEnvironment.treeMat;
    public Material GrassMat => myEnvironment.grassMat;
    public Material AdditionalLineMat => myEnvironment.additionalLineMat;
    public Material SideRoadMat => myEnvironment.sideRoadMat;
    public Material GroundColorMat => myEnvironment.groundColorMat;
    public Material GroundColorMat2 => myEnvironment.groundColorMat2;
    public Material DeepGroundMat => myEnvironment.deepGroundMat;

    /// <summary>
    /// Colour of the terrain, the fog and the camera's background.
    /// </summary>
    public Color CurrentColor => myEnvironment.color;

    public void Refresh()
    {
        currentIndex = (currentIndex + 1) % environmentList.Count;
    }
}
