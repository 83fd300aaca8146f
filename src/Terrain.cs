/*
 * On Awake, sets the terrain material colour, the fog colour and the main camera background to
 * EnvironmentManager's current colour.
 */
using Dralavel;
using UnityEngine;

public class Terrain : MonoBehaviour
{
    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        // Since sharedMaterial is changed, every renderer using this material takes the colour.
        Material mat = GetComponent<Renderer>().sharedMaterial;
        EnvironmentManager env = SingletonMonoBehaviour<EnvironmentManager>.Instance;

        mat.SetColor("_Color", env.CurrentColor);
        RenderSettings.fogColor = env.CurrentColor;
        Camera.main.backgroundColor = env.CurrentColor;
    }
}
