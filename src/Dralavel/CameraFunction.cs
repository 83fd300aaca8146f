/*
 * Base for camera effects that CameraAction finds by FunctionType; subclasses override the play
 * and stop hooks.
 */
using UnityEngine;

namespace Dralavel
{
    public class CameraFunction : MonoBehaviour
    {
        [SerializeField] protected CameraFunctionType functionType;
        [SerializeField] protected Camera targetCamera;

        public CameraFunctionType FunctionType
        { get => functionType; }

        protected virtual void Awake()
        {
            // With no camera assigned in the inspector, falls back to the camera tagged
            // MainCamera, which is null if none exists.
            if (targetCamera == null)
                targetCamera = Camera.main;
        }

        public virtual void PlayAction()
        {
        }

        public virtual void PlayAction(params float[] conditions)
        {
        }

        public virtual void StopAction()
        {
        }
    }
}
