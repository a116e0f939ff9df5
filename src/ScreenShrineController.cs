/*
 * Shrine screen: on start it plays a fixed greeting through the tweet part, Back returns to the
 * village screen, and the pray button opens the shrine popup, telling it the player came from the
 * village.
 */
using UnityEngine;

public class ScreenShrineController : MonoBehaviour, IBackable
{

	public Sprite faceSprite;

	public IxdaLixPart anchorPartTweet;
	private GameObject faseGJ;

	void Start ()
	{
		anchorPartTweet.part.GetComponent<TweetController>().ShowTweet("祓たま清たまさいたま～。\n御祈祷をされてはいかがですか？\nご利益あるかもしれませんよ。","MiyakoFace", 0.07f, false);
	}

	public void Back()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenVillage");
	}
	
	public void ButtonPray()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShrine").GetComponent<PopUpShrineController>().SetFromStr("Village");
	}


}
