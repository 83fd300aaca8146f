using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// One live component of type T: the scene's own, or one made on a new GameObject when the
    /// scene has none. A second one destroys itself in Awake.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        // AddComponent runs Awake, which sets instance to the same component.
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        public static T CreateInstance()
        {
            return Instance;
        }

        public static bool IsInstantiated()
        {
            return instance != null;
        }

        protected virtual void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this as T;
            AwakeValidly();
        }

        /// <summary>
        /// Runs only in the Awake of the instance that is kept.
        /// </summary>
        protected virtual void AwakeValidly()
        {
        }

        protected void SetParent(GameStructure.Type type)
        {
            transform.SetParent(GameStructure.Instance.GetTrans(type));
        }
    }
}
