/*
 * Pools instances of one prefab under this transform. Spawning reuses the first inactive pooled
 * object, or else instantiates, parents and records a new one. Remove and RemoveAll only
 * deactivate objects so that later spawns can reuse them, while DeleteAll destroys every child and
 * empties the pool.
 */
using System.Collections.Generic;
using System.Linq;
using HyperCasual.Debugger;
using UnityEngine;

namespace Dralavel
{
    public class Spawner : MonoBehaviour
    {
        [SerializeField] public SpawnerType spawnerType;
        [SerializeField] GameObject prefab;

        protected List<Transform> spawnList = new List<Transform>();

        public void Init(SpawnerType type, GameObject targetPrefab)
        {
            spawnerType = type;
            prefab = targetPrefab;
        }

        /// <summary>
        /// Only later instantiations use the new prefab; inactive instances of the old one stay in
        /// the pool and Pop still reuses them.
        /// </summary>
        public void UpdatePrefab(GameObject newPrefab)
        {
            prefab = newPrefab;
        }

        protected virtual Transform Pop()
        {
            var obj = spawnList.Where(p => p.gameObject.activeSelf == false).FirstOrDefault();
            if (obj != null)
            {
                obj.gameObject.SetActive(true);
                return obj;
            }

            var newObj = Instantiate(prefab);
            newObj.SetActive(true);
            newObj.transform.SetParent(this.transform);
            obj = newObj.transform;
            spawnList.Add(obj);

            return obj;
        }

        public List<Transform> GetCurrentActiveObjList()
        {
            return spawnList.Where(p => p.gameObject.activeSelf == true).ToList();
        }

        public Transform Spawn()
        {
            return Pop();
        }

        public Transform Spawn(Vector3 pos)
        {
            var spawn = Pop();
            // The local position is relative to the object's parent, which is this spawner for
            // objects it created.
            spawn.localPosition = pos;

            return spawn;
        }

        public Transform Spawn(Vector3 pos, Vector3 rotation)
        {
            var spawn = Spawn(pos);
            // The rotation is read as Euler angles in degrees and applied as a local rotation.
            spawn.localRotation = Quaternion.Euler(rotation);

            return spawn;
        }

        public void Remove(GameObject obj)
        {
            obj.SetActive(false);
        }

        public void RemoveAll()
        {
            var ret = GetCurrentActiveObjList();
            foreach (var obj in ret)
            {
                obj.gameObject.SetActive(false);
            }
        }

        public void DeleteAll()
        {
            // Destroys all children, whether pooled or not; Unity's Destroy takes effect at the
            // end of the frame, while the list is cleared at once.
            foreach (Transform n in gameObject.transform)
            {
                Destroy(n.gameObject);
            }
            spawnList.Clear();
        }

    }
}
