/*
 * A ScriptableObject asset that maps each SpawnerType to a list of colour-variation textures. It
 * offers lookup by type and random texture selection.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;
using System.Linq;

[CreateAssetMenu(menuName = "traffic-run/Create EnemyTable", fileName = "EnemyTable")]
public class EnemyTable : ScriptableObject
{
    [System.Serializable]
    public class EnemyInfo{
        [SerializeField]
        public SpawnerType type;
        [SerializeField]
        public List<Texture> colorVariationList;
        public int MaxColorVariationCount{
            get{ return colorVariationList.Count;}
        }
        public bool HasColorVariation{
            get{ return 0 < colorVariationList.Count;}
        }

        /// <summary>
        /// Random.Range with ints excludes its upper bound, so any index of the list can be chosen.
        /// An empty list throws, so check HasColorVariation before calling.
        /// </summary>
        public Texture GetRandomTexture(){
            return colorVariationList[Random.Range(0, MaxColorVariationCount)];
        }
    }
    [SerializeField]
    private List<EnemyInfo> infoList;

    /// <summary>
    /// Returns true when at least one entry has this type. When several entries share a type,
    /// GetEnemyInfo returns the first of them.
    /// </summary>
    public bool HasEnemyInfo(SpawnerType type){
        return infoList.FirstOrDefault(n => n.type == type) != null;
    }

    public EnemyInfo GetEnemyInfo(SpawnerType type){
        return infoList.FirstOrDefault(n => n.type == type);
    }
}
