/*
 * Controls the sort and filter popup. Start shows the filter group according to the saved
 * PREF_KEY_ISFILTER flag, and the toggle then shows or hides it live. AnchorClose dismisses the
 * popup and then runs onFinish, so callers can refresh after the user closes it.
 */
using UnityEngine;
using System;

public class PopupSortingController : MonoBehaviour {

	/** ターゲット(入手順) */
	private const int TARGET_OBTAIN = 0;
	/** ターゲット(コスト) */
	private const int TARGET_COST = 1;
	/** ターゲット(属性) */
	private const int TARGET_ATTRIBUTE = 2;
	/** ターゲット(HP) */
	private const int TARGET_HP = 3;
	/** ターゲット(レベル) */
	private const int TARGET_LEVEL = 4;
	/** ターゲット(パワー) */
	private const int TARGET_POW = 5;
	/** ターゲット(レアリティ) */
	private const int TARGET_RARITY = 6;
	/** ターゲット(図鑑順) */
	private const int TARGET_LIBRARY = 7;
	/** ターゲット(おすすめ強化順) */
	private const int TARGET_FORM = 8;

	/** ターゲット(リーダースキル) */
	private const int TARGET_LSKILL = 9;
	/** ターゲット(ナイトメアスキル) */
	private const int TARGET_NSKILL = 10;

	/** ソート順(降順) */
	private const int WAY_DESK = 0;
	/** ソート順(昇順) */
	private const int WAY_ASC = 1;

	// Use this for initialization
	void Start () {
		var pref_key_isfilter = IxdaLixUtil.GetBool("PREF_KEY_ISFILTER", false);
		filterGroup.SetActive(pref_key_isfilter);
		// The listener only changes visibility; it does not write the flag back.
		toggle.AddOnChangeToggleListner(delegate(bool isOn) {
			filterGroup.SetActive(isOn);
		});
	}

	public Action onFinish;

	public GameObject filterGroup;
	
	public IxdaLixViewToggleButton toggle;
	
	public void AnchorClose ()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss (gameObject);
		// onFinish is optional, and it runs only after Dismiss.
		if (onFinish != null) {
			onFinish ();
		}
	}
}
