/*
 * Shows a province button only when its province is open, and turns off its child colliders when
 * it is hidden. One entry, Wakkanai, is shown instead once the province at the last enum index is
 * cleared. Uncleared provinces get a "LabelNew" marker. A click hides the marker, sets a
 * per-province flag and asks the parent PartQuestAreaController to show the province.
 */
using UnityEngine;

public class ProvinceController : MonoBehaviour {
	public EnumProvince provinceId;
	
	public GameObject newLabel;
	// Use this for initialization
	void Start () {
		if(provinceId == EnumProvince.Wakkanai){
			// The index is the count of enum names minus one, so with N names this asks whether
			// province N-1 is clear.
			if(ProvinceStateDao.GetInst().isClear(System.Enum.GetNames(typeof(EnumProvince)).Length -1)){
				this.gameObject.SetActive(true);
			} else {
				this.gameObject.SetActive(false);
				gameObject.SetAllChildColiderEnable(false);
			}
		}  else {
			if(!ProvinceStateDao.GetInst().isOpen(ProvinceDao.GetInst().Get(provinceId))){
				this.gameObject.SetActive(false);
				gameObject.SetAllChildColiderEnable(false);
			}  else {
				this.gameObject.SetActive(true);
			}
		}

		// Provinces without a local gacha, and the five listed, show the marker only while the
		// click flag is unset and the province is uncleared. Every other province keeps the marker
		// until it is cleared, whatever the flag says.
		if (ProvinceDao.GetInst ().Get (provinceId).hasLocalGacha == 0
		    || provinceId == EnumProvince.Haha
			|| provinceId == EnumProvince.Titi
		    || provinceId == EnumProvince.Yumenoshima
		    || provinceId == EnumProvince.Okinotorishima
		    || provinceId == EnumProvince.Wakkanai) {
			if(!GameFlagDao.GetInst().GetFlag("PRE_KEY_PROVINCENEWFLAG" + (int)provinceId, false) && !ProvinceStateDao.GetInst().isClear((int)provinceId)){
				newLabel = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("LabelNew", gameObject);
				newLabel.FadeTo(1.0f, 1f);
				newLabel.transform.SetLocalPositionX(-30f);
				newLabel.transform.SetLocalPositionY(30f);
				newLabel.transform.SetLocalPositionZ(-5f);
			} else {
				if(newLabel != null){
					SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(newLabel);
				}
			}
		} else if(!ProvinceStateDao.GetInst().isClear((int)provinceId)){
			newLabel = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("LabelNew", gameObject);
			newLabel.FadeTo(1.0f, 1f);
			newLabel.transform.SetLocalPositionX(-30f);
			newLabel.transform.SetLocalPositionY(30f);
			newLabel.transform.SetLocalPositionZ(-5f);
		} else {
			if(newLabel != null){
				SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(newLabel);
			}
		}
	}
	
	public void OnClick(){
		if(newLabel != null){
			newLabel.SetActive(false);
		}
		GameFlagDao.GetInst().SetFlag("PRE_KEY_PROVINCENEWFLAG" + (int)provinceId, true);

		// For the five listed provinces the hidden marker is also returned to the prefab factory.
		// Other provinces only deactivate it.
		if(provinceId == EnumProvince.Haha
		   || provinceId == EnumProvince.Titi
		   || provinceId == EnumProvince.Yumenoshima
		   || provinceId == EnumProvince.Okinotorishima
		   || provinceId == EnumProvince.Wakkanai){
			if(newLabel != null){
				SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(newLabel);
			}
		}
		this.transform.parent.GetComponent<PartQuestAreaController>().ShowProvince(provinceId);
	}

}
