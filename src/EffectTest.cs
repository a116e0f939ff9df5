/*
 * Debug GUI that spawns effects under a parent object. One button loads damage effect prefabs from
 * Resources in sequence and destroys each after 1.5 seconds; the others instantiate their assigned
 * prefab, if set, at a fixed local position and leave it in place.
 */
using UnityEngine;

public class EffectTest : MonoBehaviour {
	int i = 0;
	int effectNo = 1;
	public GameObject pearentObj;
	public GameObject instantiateDoor;
	public GameObject instantiateObj;
	public GameObject instantiateObj2;
	public GameObject instantiateObj3;
	/// <summary>
	/// Path prefixes indexed by i; the effect number 1 to 10 is appended to form the Resources
	/// path.
	/// </summary>
	string[] prefabName = new string[3];
	// Use this for initialization
	void Start () {
		prefabName[0] = "Prefab/EffectDamage/EffectDamageFire_";
		prefabName[1] = "Prefab/EffectDamage/EffectDamageWater_";
		prefabName[2] = "Prefab/EffectDamage/EffectDamageWind_";
	}

	void  OnGUI () {
		GUILayout.Space(40);
		if(GUILayout.Button("EffectTest")){
			GameObject effeckPrefab = Resources.Load<GameObject>(prefabName[i] + effectNo);
			Debug.Log(prefabName[i] + effectNo);
			GameObject newObj =  (GameObject)Instantiate(effeckPrefab);
			// The parent is set first so the scale below applies relative to pearentObj.
			newObj.transform.parent = pearentObj.transform;
			newObj.transform.localScale = new Vector3(1f,1f,1f);
			Destroy(newObj,1.5f);
			effectNo += 1;
			// After number 10 the next prefix is used, wrapping from the third to the first:
			// Fire_10 is followed by Water_1, and Wind_10 by Fire_1.
			if (effectNo > 10) {
				i+=1;
				if (i > 2) {
					i=0;
				}
				effectNo = 1;
			}
		}
		GUILayout.Space(20);
		if(GUILayout.Button("InstantiateDoor")){
			if (instantiateDoor) {
				GameObject newObj =  (GameObject)Instantiate(instantiateDoor);
				newObj.transform.parent = pearentObj.transform;
				newObj.transform.localScale = new Vector3(1f,1f,1f);
				newObj.transform.localPosition = new Vector3(0,0,0);
			}
		}


		GUILayout.Space(20);
		if(GUILayout.Button("Instantiate")){
			if (instantiateObj) {
				GameObject newObj =  (GameObject)Instantiate(instantiateObj);
				newObj.transform.parent = pearentObj.transform;
				newObj.transform.localScale = new Vector3(1f,1f,1f);
				newObj.transform.localPosition = new Vector3(0,0,0);
			}
		}
		GUILayout.Space(20);
		if(GUILayout.Button("Instantiate2")){
			if (instantiateObj2) {
				GameObject newObj =  (GameObject)Instantiate(instantiateObj2);
				newObj.transform.parent = pearentObj.transform;
				newObj.transform.localScale = new Vector3(1f,1f,1f);
				newObj.transform.localPosition = new Vector3(-7,12,0);
			}
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Instantiate3")){
			if (instantiateObj3) {
				GameObject newObj =  (GameObject)Instantiate(instantiateObj3);
				newObj.transform.parent = pearentObj.transform;
				newObj.transform.localScale = new Vector3(1f,1f,1f);
				newObj.transform.localPosition = new Vector3(-7,12,0);
			}
		}
	}
}
