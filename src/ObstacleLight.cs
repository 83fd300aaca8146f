/*
 * Sets the colour of an obstacle's head or back light sprite from the current environment once in
 * Awake, then lets callers toggle the sprite on and off. EnvironmentManager's instance and its
 * myEnvironment must already be usable when this Awake runs.
 */
using UnityEngine;

public class ObstacleLight : MonoBehaviour {

    [System.Serializable]
    public enum LightType
    {
        Head,
        Back
    }
    
    [SerializeField]
    private LightType type;
    
    private SpriteRenderer lightRenderer;
   
    private void Awake ()
    {
        lightRenderer = GetComponent<SpriteRenderer> ();
        Init ();    
    }

    /// <summary>
    /// The colour is applied only here. Later environment changes do not reach lights that already
    /// exist.
    /// </summary>
    private void Init ()
    {
        if (type == LightType.Head) {
            lightRenderer.color = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.ObstacleHeadLightColor;
        }

		if (type == LightType.Back) {
			lightRenderer.color = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.ObstacleBackLightColor;
		}        

    }
    
    public void Show ()
    {
        lightRenderer.enabled = true;
    }

    public void Hide ()
    {
        lightRenderer.enabled = false;
    }
}
