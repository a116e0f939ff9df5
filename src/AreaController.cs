/*
 * Shows an area button only when its area is open, and attaches a fading "LabelNew" marker until
 * the player has clicked the button or the area is cleared. A click records a per-area flag,
 * releases the marker and asks the parent PartQuestionJapanController to show the area.
 */
using UnityEngine;

public class AreaController : MonoBehaviour {
	public EnumArea areaId;
	public static bool isReady;
	
	public GameObject newLabel;
	// Use this for initialization
	void Start () {
		if(!AreaStateDao.GetInst().isOpen(AreaDao.GetInst().Get(areaId))){
			this.gameObject.SetActive(false);
		} else {
			this.gameObject.SetActive(true);
		}
		// The flag key is the prefix plus the numeric area id, so area 3 reads
		// "PRE_KEY_AREANEWFLAG3". OnClick sets the same key, which keeps the marker away on later
		// starts.
		if(!GameFlagDao.GetInst().GetFlag("PRE_KEY_AREANEWFLAG" + (int)areaId, false) && !AreaStateDao.GetInst().isClear((int)areaId)){
			newLabel = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("LabelNew", gameObject);
			newLabel.GetComponent<Renderer>().enabled = true;
			newLabel.FadeTo(1.0f, 1f);
			newLabel.transform.SetLocalPositionX(-20f);
			newLabel.transform.SetLocalPositionY(20f);
			newLabel.transform.SetLocalPositionZ(-5f);
		} else {
			if(newLabel != null){
				SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(newLabel);
			}
		}

	}
	
	public void OnClick(){
		GameFlagDao.GetInst().SetFlag("PRE_KEY_AREANEWFLAG" + (int)areaId, true);
		if(newLabel != null){
			SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(newLabel);
		}
		this.transform.parent.GetComponent<PartQuestionJapanController>().ShowArea(areaId, false);
	}


}
