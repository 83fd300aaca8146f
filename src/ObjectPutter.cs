using System.Collections.Generic;
using Dralavel;
using UnityEngine;

/// <summary>
/// Puts live copies of the SpawnerTable's prefabs, keeping one pooling Spawner per SpawnerType.
/// A copy goes back to the pool when it is deactivated.
/// </summary>
public class ObjectPutter : SingletonMonoBehaviour<ObjectPutter>
{
    [SerializeField] SpawnerTable spawnerTable;

    readonly Dictionary<SpawnerType, Spawner> spawnerDict = new Dictionary<SpawnerType, Spawner>();

    /// <summary>
    /// A MapObject is activated with the type, so its MySpawnerType is set before its OnActivate.
    /// </summary>
    public Transform PutObject(SpawnerType type)
    {
        if (!spawnerDict.TryGetValue(type, out var spawner))
        {
            spawner = new GameObject(type.ToString()).AddComponent<Spawner>();
            spawner.transform.SetParent(transform);
            spawner.Init(type, spawnerTable.GetSpawnerInfo(type).prefab);
            spawnerDict[type] = spawner;
        }

        var obj = spawner.Spawn();
        var mapObject = obj.GetComponent<MapObject>();
        if (mapObject != null)
        {
            mapObject.Activate(type);
        }
        return obj;
    }
}
