/*
 * Keeps one ObjectPool per prefab, all on a GameObject of their own that is made anew once a scene
 * load has destroyed it. CreatePooled hands out an object from the prefab's pool, or a new copy;
 * DestroyPooled returns an object that came from a pool to that pool and destroys any other.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ObjectPoolManager {

	static GameObject poolObject;
	static Dictionary<GameObject, ObjectPool> pools = new Dictionary<GameObject, ObjectPool>();
	static Dictionary<GameObject, ObjectPool> pooledObjects = new Dictionary<GameObject, ObjectPool>();

	public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return CreatePooled(prefab, position, rotation, true);
	}

	public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation, bool sendStartMessage)
	{
		if (!poolObject) {
			poolObject = new GameObject("ObjectPoolManager");
			pools.Clear();
			pooledObjects.Clear();
		}

		ObjectPool pool;
		if (!pools.TryGetValue(prefab, out pool)) {
			pool = poolObject.AddComponent(typeof(ObjectPool)) as ObjectPool;
			pool.Prefab = prefab;
			pools[prefab] = pool;
		}

		GameObject obj = pool.Instanciate(position, rotation, sendStartMessage);
		pooledObjects[obj] = pool;
		return obj;
	}

	public static void DestroyPooled(GameObject obj)
	{
		ObjectPool pool;
		if (pooledObjects.TryGetValue(obj, out pool) && pool) {
			pool.Recycle(obj);
		} else {
			Object.Destroy(obj);
		}
	}
}
