/*
 * Reuses inactive copies of one prefab. Instanciate takes the oldest pooled object, or makes a new
 * one when the pool is empty. Recycle deactivates an object and parents it under the pool. The
 * list is created in Awake, so calls must come after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

	GameObject prefab;

	public GameObject Prefab {
		get { return prefab; }
		set { 
			prefab = value;
		}
	}

	public int Count {
		get { return pool.Count; }
	}

	public void Awake() 
	{
		pool = new List<GameObject>();
	}

	List<GameObject> pool;

	public GameObject Instanciate(Vector3 position, Quaternion rotation, bool sendStartMessage) 
	{
		GameObject result;

		if (pool.Count < 1) {
			result = Instantiate(prefab, position, rotation) as GameObject;
		}
		else {
			result = pool[0];
			pool.RemoveAt(0);
			
			result.transform.parent = null;
			result.transform.position = position;
			result.transform.rotation = rotation;
			
			result.SetActiveRecursively(true);
		
			// Unity calls Start only once per object, so a reused object can be sent Start again
			// to reset itself; new instances get it from Unity.
			if (sendStartMessage) {
				result.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		return result;
	}

	public void Recycle(GameObject obj) 
	{
		obj.SetActiveRecursively(false);
		
		obj.transform.parent = gameObject.transform;
		
		pool.Add(obj);
	}
}
