/*
 * Keeps one CameraFunction per CameraFunctionType and routes play and stop requests to it. On
 * Awake it collects the CameraFunction components on this object and its children into a
 * dictionary keyed by their type. When a request names a type with no entry, it adds a Shake,
 * ZoomIn or ZoomOut component to this GameObject and registers it, so the first request for such a
 * type creates the effect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    public class CameraAction : MonoBehaviour
    {
        Dictionary<CameraFunctionType, CameraFunction> functionDict = new Dictionary<CameraFunctionType, CameraFunction>();

        private void Awake()
        {
            SortFunction();
        }

        void SortFunction()
        {
            //get functions type & order from other .cs scripts.
            List<CameraFunction> functions = GetComponentsInChildren<CameraFunction>().OrderBy(function => function.FunctionType).ToList();

            //function sorting
            foreach (CameraFunction function in functions)
            {
                // Indexer assignment instead of Add, so two components with the same type do not
                // throw; the one enumerated last replaces the earlier one.
                functionDict[function.FunctionType] = function;
            }
        }

        public void PlayAction(CameraFunctionType functionType)
        {
            //예외처리) 없는 function일 경우 새로 생성
            if (!HasFunction(functionType))
                AddFunction(functionType);

            //function 사용
            functionDict[functionType].PlayAction();
        }

        public void PlayAction(CameraFunctionType functionType, params float[] conditions)
        {
            //예외처리) 없는 function일 경우 새로 생성
            if (!HasFunction(functionType))
                AddFunction(functionType);

            // If AddFunction could not create a component for this type, no entry exists and this
            // lookup throws KeyNotFoundException after the logged error.
            functionDict[functionType].PlayAction(conditions);
        }

        public void StopAction(CameraFunctionType functionType)
        {
            //예외처리) 없는 function일 경우 새로 생성
            if (!HasFunction(functionType))
                AddFunction(functionType);

            // Stopping a type that was never played also creates its component first, so the first
            // StopAction for Shake adds a Shake.
            functionDict[functionType].StopAction();
        }

        private bool HasFunction(CameraFunctionType key)
        {
            return (functionDict.ContainsKey(key));
        }

        private void AddFunction(CameraFunctionType type)
        {
            CameraFunction function = null;

            // Only these three types can be created on demand; each added component's Awake sets
            // its own functionType, and any other type leaves function null.
            switch (type)
            {
                case CameraFunctionType.SHAKE:
                    function = gameObject.AddComponent<Shake>();
                    break;
                case CameraFunctionType.ZOOM_IN:
                    function = gameObject.AddComponent<ZoomIn>();
                    break;
                case CameraFunctionType.ZOOM_OUT:
                    function = gameObject.AddComponent<ZoomOut>();
                    break;
                default:
                    break;
            }

            if(function != null)
                functionDict.Add(type, function);
            else
                Debug.LogError("error. camera hasn't " + type + " function.");
        }
    }
}
