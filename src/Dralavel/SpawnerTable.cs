/*
 * Asset that maps each SpawnerType to a script reference and a prefab. GetSpawnerInfo returns the
 * first entry with a matching type, or null when none matches, so when a type appears more than
 * once only its first entry can be reached.
 */
using HyperCasual;
using HyperCasual.Debugger;
using OneLine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    [CreateAssetMenu(menuName = "Dralavel/Create SpawnerTable", fileName = "SpawnerTable")]
    public class SpawnerTable : ScriptableObject
    {
        [SerializeField] [OneLine] List<SpawnerInfo> infoList;

        public SpawnerInfo GetSpawnerInfo(SpawnerType type)
        {
            return infoList.FirstOrDefault(n => n.type == type);
        }
    }

    [System.Serializable]
    public class SpawnerInfo
    {
        [SerializeField] public SpawnerType type;
        [SerializeField] public UnityEngine.Object spawerScript;
        [SerializeField] public GameObject prefab;
    }
}
