/*
 * Keeps inactive copies of one prefab as children of a persistent container named
 * CachedBubblePool, and hands them out or takes them back by name. Start creates or reuses the
 * container, so the other methods need Start to have run first.
 */
using UnityEngine;

public class ObjectPool : MonoBehaviour {
	
	public static ObjectPool instance;
	public GameObject objectPrefab;
	protected GameObject containerObject;

	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	void Start () {
		if(GameObject.Find("CachedBubblePool") == null)
		{

			containerObject = new GameObject("CachedBubblePool");
		}else{

			containerObject = GameObject.Find("CachedBubblePool");
		}
		GameObject.DontDestroyOnLoad (containerObject);
	}
	
	public GameObject GetObjectForType (string objectType, bool onlyPooled) {
		if (objectPrefab.name == objectType) {
			if (containerObject.transform.childCount > 0) {

				// The child stays inactive and parented under the container. The caller must
				// activate and reparent it, or the next call returns the same object again.
				GameObject obj = containerObject.transform.GetChild (0).gameObject;

				return obj;
			}
			else if (!onlyPooled) {
				return (GameObject)GameObject.Instantiate (objectPrefab);
			}
		}
		
		return null;
	}
	
	public void PoolObject (GameObject obj) {
		if (objectPrefab.name + "(Clone)" == obj.name) {
			obj.SetActive(false);
			obj.transform.parent = containerObject.transform;
			GameObject.DontDestroyOnLoad (obj);
		}
	}

	public int NumberOfInstance()
	{
		return containerObject.transform.childCount;
    }
}
