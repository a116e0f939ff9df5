/*
 * Controls the village screen. It hides the ad banner whenever the object is enabled, sets the
 * chocolate-shop label according to whether a first purchase has been made, checks the background
 * image, and sends each button to another screen or popup through the screen and popup managers.
 * SetBackName shows at most one seasonal decoration.
 */
using UnityEngine;

public class ScreenVillageController : MonoBehaviour
{
	public TextMesh chocoshopText;
	public SpriteRenderer backSprite;
	public GameObject xmas;
	public GameObject newYear;
	public GameObject valentine;

	public void SetBackName (string backName)
	{
		// All three are hidden first, so an unknown or empty name leaves none showing.
		xmas.SetActive (false);
		newYear.SetActive (false);
		valentine.SetActive (false);
		switch (backName) {
		case "xmas":
			xmas.SetActive (true);
			break;
		case "newyear":
			newYear.SetActive (true);
			break;
		case "valentine":
			valentine.SetActive (true);
			break;
		}
	}
	
	void OnEnable ()
	{
		SingletonMonoBehaviour<AdmobFacade>.Instance.Hide ();
    }

    // Use this for initialization
    void Start ()
	{

		var isFirstBuy = GameFlagDao.GetInst ().GetFlag ("firstbuy", false);
		// The flag defaults to false, so a missing flag counts as no first purchase: magenta text
		// with its animation left running. Otherwise the text is orange and its animator is turned
		// off; both colors use alpha 254/255.
		if (!isFirstBuy) {
			chocoshopText.text = "限定パック追加!";
			chocoshopText.color = new Color (1.0f, 0, 1.0f, 254.0f / 255.0f);
		} else {
			chocoshopText.text = "割引販売中!";
			chocoshopText.color = new Color (1.0f, 152.0f / 255.0f, 0, 254.0f / 255.0f);
			chocoshopText.transform.GetComponent<Animator> ().enabled = false;
		}

		ConfigurationManager.CheckBackImage ();
	}
	
	public void ButtonShare ()
	{
		EasyShare.Tweet ("ゆる村 #英語物語", true, "villege", string.Empty);
	}

	public void ButtonFactory ()
	{
		// Saves the screen manager state before switching, as ButtonExceedLimit also does; the
		// shrine and map buttons switch without saving.
		SingletonMonoBehaviour<ScreenManager>.Instance.Save ();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenFactory", null, false);
	}

	public void ButtonExceedLimit ()
	{
		// Resets the stored target card to 0 before that screen opens.
		IxdaLixPlayerPrefs.SetInt ("PREF_KEY_NOW_TARGET_CARD", 0);
		SingletonMonoBehaviour<ScreenManager>.Instance.Save ();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenTeamExceedLimit", null, false);
	}

	public void ButtonShrine ()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenShrine", null, false);
	}

	public void ButtonChocoShop ()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp ("PopUpShop", 1, false, true).GetComponent<PopUpShopController> ().SetFromInfo ("Village");
	}

	public void ButtonFriendSquare ()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp ("PopUpCommunity", 1, false, true);
	}

	public void ButtonPost ()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpPostAnim ("PopUpPost", 1);
	}

	public void ButtonMapBack ()
	{
		// Open popups are cleared before returning to the quest screen.
		SingletonMonoBehaviour<PopUpManager>.Instance.Clear ();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenQuest", null, false);
	}
}
