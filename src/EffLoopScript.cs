/*
 * Start clones loopObject once into an inactive template parented here and hides the source. A
 * coroutine then spawns active copies of that template at the local origin every loopDelayTime
 * seconds, endlessly when infiniteFlag is set and otherwise loopNuber times. With destroyFlag set,
 * this object, its spawned children and the coroutine all end after destroyTime, whether spawning
 * has finished or not.
 */
using UnityEngine;
using System.Collections;

public class EffLoopScript : MonoBehaviour {
	public GameObject loopObject;
	private GameObject iLoopObject;
	public bool infiniteFlag;
	public float loopDelayTime = 0.5f;
	public int loopNuber = 1;
	public int maxSize = 16;
	public bool destroyFlag;
	public float destroyTime = 1.0f;
	void Awake () {
	}
	void OnEnabled () {

	}

	void Start () {

		iLoopObject = Instantiate(loopObject) as GameObject;
		iLoopObject.transform.parent = this.gameObject.transform;
		loopObject.SetActive(false);
		iLoopObject.SetActive(false);

		StartCoroutine("LoopCoroutine");

		if(this.destroyFlag) {
			Destroy(this.gameObject, this.destroyTime);
		}
	}

	IEnumerator LoopCoroutine() {
		if(this.infiniteFlag) {
			int count = 0;
			while(true) {
				// The template is inactive, so each copy is placed and named before SetActive
				// shows it.
				GameObject iObj = Instantiate(iLoopObject) as GameObject;
				iObj.transform.parent = this.transform;
				iObj.transform.localPosition = new Vector3(0,0,0);
				iObj.name = count.ToString();
				iObj.SetActive(true);
				count++;
				if(count >= maxSize) {
					count = 0;
				}
				yield return new WaitForSeconds(loopDelayTime);
			}
		} else {
			for (int i = 0; i < this.loopNuber; i++) {
				if(this.loopNuber == i) {
					break;
				}
				GameObject iObj = Instantiate(iLoopObject) as GameObject;
				iObj.transform.parent = this.transform;
				iObj.transform.localPosition = new Vector3(0,0,0);
				iObj.name = i.ToString();
				iObj.SetActive(true);
				yield return new WaitForSeconds(loopDelayTime);
			}
		}
	}

}
