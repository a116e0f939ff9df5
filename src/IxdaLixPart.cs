using UnityEngine;

public class IxdaLixPart : MonoBehaviour
{

	/**
	 * CreaturePartクラスのオーナー
	 */
	public GameObject owner;

	/**
	 * このオーナーの子としてInstantiateされる
	 */

	[HideInInspector]
	public GameObject part;

	public string prefabName;

	public bool autoCreate = true;

	void Awake ()
	{ 
		// With autoCreate off, CreatePart must be called by hand before part is read.
		if (autoCreate) {
			CreatePart();
		}
	}

	void Destory(){
		// Releases the first child, which is where CreatePart places the part.
		PrefabFactoryFacade.Instance.Release (transform.GetChild (0).gameObject);
	}


	public void CreatePart(){
		GameObject ob = null;
		if (prefabName == null) {
			Debug.LogError ("prefabName is null:" + this.gameObject.name );
		}
		// The prefab is shown under this object. Its IIxdaLixPartable, if present, is bound to
		// owner only when owner is assigned.
		ob = PrefabFactoryFacade.Instance.Show (prefabName, this.gameObject);
		var par = ob.GetComponent (typeof(IIxdaLixPartable)) as IIxdaLixPartable;

		//オーナーに設定をする。
		if (par != null && owner != null) {
			par.PartOf (owner);
		}

		part = ob;
	}


}
