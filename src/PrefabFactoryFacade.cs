/*
 * Caches prefabs loaded from the "Prefab/" resources folder and recycles their instances so
 * objects can be shown and hidden without instantiating them each time. Load and Lock fill two
 * prefab caches. Pool pre-creates inactive instances under the pool object, and PoolForever keeps
 * one inactive instance under this component's own object. Show asks GetFromPool for a reusable
 * instance and otherwise instantiates a fresh one. Release matches an instance back to its holder
 * by its name with "(Clone)" stripped, and destroys any instance whose stripped name matches no
 * pool key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PrefabFactoryFacade : SingletonMonoBehaviour<PrefabFactoryFacade> {
	public GameObject pool;
	/// <summary>
	/// Maps a prefab name to the instances created by Pool; an instance counts as free while it is
	/// inactive.
	/// </summary>
	Dictionary<string, List<GameObject>> pooledPrefabRecordMap = new Dictionary<string, List<GameObject>>();
	Dictionary<string, GameObject> loadedPrefabRecordMap = new Dictionary<string, GameObject>();
	/// <summary>
	/// Prefabs registered through Lock; Load checks this map first, and Clear leaves it untouched.
	/// </summary>
	Dictionary<string, GameObject> lockedPrefabRecordMap = new Dictionary<string, GameObject>();	
	/// <summary>
	/// One instance per prefab name, created by PoolForever and handed out again on every Show;
	/// Clear does not touch it.
	/// </summary>
	Dictionary<string, GameObject> lockedGameObjectRecordMap = new Dictionary<string, GameObject>();

	public PrefabFactoryFacade(){
	}

	/// <summary>
	/// Looks in the locked map, then the loaded map, and only then reads from Resources. A failed
	/// Resources.Load gives null, and that null is cached as well, so later calls for the same name
	/// return null without reading again.
	/// </summary>
	public  GameObject Load (string prefabName)
	{
		if (lockedPrefabRecordMap.ContainsKey (prefabName)) {
			return lockedPrefabRecordMap [prefabName];
		}

		if (loadedPrefabRecordMap.ContainsKey (prefabName)) {
			return loadedPrefabRecordMap [prefabName];
		}
		GameObject prefab = Resources.Load<GameObject>("Prefab/" + prefabName);
		loadedPrefabRecordMap.Add(prefabName, prefab);
		return prefab;
	}

	/// <summary>
	/// Loads straight from Resources without using loadedPrefabRecordMap, so the prefab stays
	/// cached after Clear.
	/// </summary>
	public void Lock(string prefabName){
		if (lockedPrefabRecordMap.ContainsKey (prefabName)) {
			Debug.Log ("prefabName alreadly locked:" + prefabName);
			return;
		}
		GameObject prefab = Resources.Load<GameObject>("Prefab/" + prefabName);
		lockedPrefabRecordMap.Add (prefabName, prefab);
	}

	/// <summary>
	/// Drops only the references; instances that Pool already created stay in the scene under the
	/// pool object.
	/// </summary>
	public void Clear(){
		loadedPrefabRecordMap.Clear ();
		pooledPrefabRecordMap.Clear ();
	}

	/// <summary>
	/// 永久にプールしたい時に使う。
	/// Instantiateが一度しか呼ばれない。
	/// </summary>
	public void PoolForever(string prefabName){
		if (lockedGameObjectRecordMap.ContainsKey (prefabName)) {
			Debug.Log ("prefabName alreadly locked:" + prefabName);
			return;
		}
		// Goes through Load, so the prefab also lands in the loaded cache.
		GameObject prefab = this.Load (prefabName);
		var instance = (GameObject)GameObject.Instantiate (prefab);
		// Init parents the instance to this component's object and sends OnPoolInit before the
		// instance is deactivated.
		Init (instance, base.gameObject);
		instance.SetActive (false);
		lockedGameObjectRecordMap.Add (prefabName, instance);
	}

	/// <summary>
	/// Tops a pool up to size rather than adding size more. For example, 3 existing instances and
	/// size 5 create 2 more, while size 2 creates none and removes nothing.
	/// </summary>
	public   void Pool (string prefabName, int size)
	{
		if (size == 0 || prefabName == null) {
			return;
		}
		var prefab =  (GameObject)this.Load (prefabName);
		if (prefab == null) {
			Debug.LogError ("failed to load prefab:" + prefabName);
			return;
		}
		if (pooledPrefabRecordMap.ContainsKey(prefabName)) {
			List<GameObject> list = pooledPrefabRecordMap[prefabName];
			int missing = size - list.Count;
			for (int i = 0; i < missing; i++) {
				GameObject instance = (GameObject) GameObject.Instantiate (prefab);
				// The pool field must be assigned, or this parenting fails.
				instance.transform.parent = pool.transform;
				instance.SetActive (false);
				list.Add (instance);
			}
		} else {
			List<GameObject> list = new List<GameObject>();
			for (int i = 0; i < size; i++) {
				GameObject instance = (GameObject) GameObject.Instantiate (prefab);
				instance.transform.parent = pool.transform;
				instance.SetActive (false);
				list.Add (instance);
			}
			pooledPrefabRecordMap.Add(prefabName, list);
		}
	}

	/// <summary>
	/// Releases the specified instance.
	/// 呼ばれた先でアクティブ状態をセットしたかったら、OnPoolReleaseを使う。
	/// ここでアクティブ状態をセットすると、OnDisableの呼び出し順が前後して困ることがある。
	/// </summary>
	/// <param name="inst">Instance.</param>
	public   bool Release(GameObject inst)
	{
		if (inst == null) {
			Debug.Log ("null gameObject was released");
			return true;
		}
		if (lockedGameObjectRecordMap.ContainsKey (inst.name.Replace ("(Clone)", string.Empty))) {
			inst.SendMessage ("OnPoolRelease", SendMessageOptions.DontRequireReceiver);
			//↑の呼ばれた先で、inst.SetActive (enable);を呼んでとしてもそれは保存されない。
			inst.SetActive (false);
			inst.transform.parent = base.transform;
			inst.transform.localPosition = new Vector3 (0, 0, 0);
			inst.transform.localRotation = Quaternion.identity;
			inst.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			return false;
		} else if (pooledPrefabRecordMap.ContainsKey (inst.name.Replace ("(Clone)", string.Empty))) {
			inst.SendMessage ("OnPoolRelease", SendMessageOptions.DontRequireReceiver);
			//↑の呼ばれた先で、inst.SetActive (enable);を呼んでとしてもそれは保存されない。
			inst.SetActive (false);
			inst.transform.parent = pool.transform;
			inst.transform.localPosition = new Vector3 (0, 0, 0);
			inst.transform.localRotation = Quaternion.identity;
			inst.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			return false;
		}
		GameObject.Destroy (inst);
		return true;
	}

	/// <summary>
	/// A pooled instance receives OnPoolInit twice, once inside Init and once more here, while a
	/// fresh instance receives it only from Init.
	/// </summary>
	public   GameObject Show (string prefabName, GameObject parent)
	{
		if (prefabName == null || parent == null) {
			Debug.Log ("prefabName or parent is null");
			return null;
		}
		GameObject instance = GetFromPool (prefabName, parent);
		if (instance != null) {
			instance.SendMessage ("OnPoolInit", SendMessageOptions.DontRequireReceiver);
			return instance;
		} else {
			var prefab = (GameObject)this.Load (prefabName);
			if (prefab == null) {
				Debug.LogError ("failed to load prefab:" + prefabName);
				return null;
			}
			// The fresh instance is not added to any pool list; Release later recycles it only if
			// its stripped name is already a pool key.
			instance = (GameObject) GameObject.Instantiate (prefab);
			Init(instance, parent);
			return instance;
		}
	}

	/// <summary>
	/// The forever instance is returned whatever its active state, so two Show calls without a
	/// Release in between get the same object. From a pool list, the first inactive entry is taken,
	/// and null means the caller must instantiate.
	/// </summary>
	GameObject GetFromPool(string prefabName, GameObject parent){
		//ロックリストになにかあったら、それを使う
		if (lockedGameObjectRecordMap.ContainsKey (prefabName)) {
			Debug.Log ("forever");
			var instance = lockedGameObjectRecordMap [prefabName];
			Init (instance, parent);
			instance.SetActive (true);
			return instance;
		}
		//ロック以外のプールからさがす, null参照の時はデータから削除
		try {
			// If a pooled instance was destroyed elsewhere, reading activeSelf throws
			// MissingReferenceException. The whole list for that name is then dropped, and null is
			// returned so Show instantiates a new one.
			if (pooledPrefabRecordMap.ContainsKey (prefabName)) {
				List<GameObject> list = pooledPrefabRecordMap [prefabName];
				for (int i = 0; i < list.Count; i++) {
					if (!list [i].activeSelf) {
						Init (list [i], parent);
						list [i].SetActive (true);
						return list [i];
					}
				}
			}
		} catch (MissingReferenceException e) {
			Debug.LogError (e.ToString ());
			pooledPrefabRecordMap.Remove (prefabName);
		}
		return null;
	}

	/// <summary>
	/// Resets position, rotation and scale relative to the new parent, so a reused instance keeps
	/// nothing from its last placement.
	/// </summary>
	void Init(GameObject gameObject, GameObject parent){
		gameObject.transform.parent = parent.transform;
		gameObject.transform.localPosition = new Vector3 (0, 0, 0);
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		gameObject.SendMessage ("OnPoolInit", SendMessageOptions.DontRequireReceiver);
	}
}
