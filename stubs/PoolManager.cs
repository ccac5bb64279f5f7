// Stand-in for PathologicalGames PoolManager: named pools of the scene that reuse despawned instances.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager {
    public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
}

public class SpawnPool : MonoBehaviour {
    public string poolName;
    readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
    readonly List<Transform> despawned = new List<Transform>();

    void Awake() {
        PoolManager.Pools[poolName] = this;
    }

    public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation) {
        Transform instance = despawned.Find(t => prefabOf[t] == prefab);
        if (instance == null) {
            instance = ((GameObject)Instantiate(prefab.gameObject, position, rotation)).transform;
            prefabOf[instance] = prefab;
        }
        despawned.Remove(instance);
        instance.position = position;
        instance.rotation = rotation;
        instance.gameObject.SetActive(true);
        instance.gameObject.SendMessage("OnSpawned");
        return instance;
    }

    /// <summary>
    /// Sends no OnDespawned message, unlike PoolManager, which does.
    /// </summary>
    public void Despawn(Transform instance) {
        instance.gameObject.SetActive(false);
        despawned.Add(instance);
    }
}
