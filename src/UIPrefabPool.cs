/*
 * Keeps inactive instances of one UI prefab parented under this object. Awake creates
 * initialCapacity of them. fetch hands out the oldest stored one, or instantiates a new one when
 * the pool is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPrefabPool : MonoBehaviour {

	public GameObject prefab;
	public int initialCapacity;

	private List<GameObject> storedObjects;

	// Use this for initialization
	void Awake () {
		storedObjects = new List<GameObject> ();
		for (int i = 0; i < initialCapacity; i++) {
			store (newObject ());
		}
	}
	
	public void store(GameObject value){
		value.SetActive (false);
		value.transform.SetParent (transform);

		storedObjects.Add (value);
	}

	public GameObject fetch(){
		if (storedObjects.Count > 0) {
			// Objects are taken from the front, so the one stored earliest is reused first.
			GameObject result = storedObjects [0];
			result.gameObject.SetActive (true);
			storedObjects.RemoveAt (0);
			return result;
		}

		return newObject ();
	}

	private GameObject newObject(){
		GameObject obj = Instantiate (prefab);
		// Passing false keeps the prefab's local layout values instead of preserving its world
		// position under the new parent.
		obj.transform.SetParent (transform, false);
		return obj;
	}
}
