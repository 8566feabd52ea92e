/*
 * On Start, instantiates each configured prefab as a child of this object with its position, Euler
 * rotation and local scale. It then destroys only this spawner component, so the spawned objects
 * remain.
 */
using System;
using UnityEngine;

public class PrefabSpawner : MonoBehaviour
{
    public SpawnItem[] items;

    void Start()
    {
        Spawn();
        Destroy(this);
    }

    public void Spawn()
    {
        foreach (var item in items)
        {
            // The position and rotation passed to Instantiate are world-space; only the scale set
            // next is local.
            var go = Instantiate(item.Prefab, item.Position, Quaternion.Euler(item.Rotation), transform);
            go.transform.localScale = item.Scale;
        }
    }

    [Serializable]
	public class SpawnItem
	{
	    public GameObject Prefab;
	    public Vector3 Position;
	    public Vector3 Rotation;
	    public Vector3 Scale;
	}
}
