/*
 * On start, shows the word check result: reads the saved level index, resets the word accuracy
 * counter and sets the level label plus a random stamp sprite for that level. The buttons return
 * to the level setting screen, open a recommend page or tweet the label.
 */
using UnityEngine;

public class PopUpResultCheckWordController : MonoBehaviour {

	public TextMesh levelText;

	public SpriteRenderer resultImageSprite;

	// Use this for initialization
	void Start () {
		// Defaults to 0; it indexes both tables below, which have eight rows each, one per level 0
		// to 7.
		int checkLevel = GameFlagDao.GetInst().GetInt("WordLevelSetting",0);
		
		GameFlagDao.GetInst().SetInt("PREF_KEY_WORD_ACCURACY_COUNT",0);

		int[][] stampIndrxArray = {
			new int[]{4,21,23,39},
			new int[]{9,13,29,6,14,26},
			new int[]{12,19,7,10,17},
			new int[]{8,28,34,11,33,35},
			new int[]{15,16,37,38},
			new int[]{1,24,27},
			new int[]{2,20,25,31},
			new int[]{5,18,22,30,32,36,40},
		};
		
		string[] counts = {"小学生レベル！",
			"中学１年生レベル！",
			"中学２年生レベル！",
			"中学３年生レベル！",
			"高校１年生レベル！",
			"高校２年生レベル！",
			"高校３年生レベル！",
			"難関大学レベル！"};
		levelText.text = counts[checkLevel];

		// Picks any entry of the level's row, since the int Random.Range excludes its max, and
		// appends it to the Stamp path.
		string spriteStr = "Sprite/Stamp/Stamp" + stampIndrxArray[checkLevel][Random.Range(0,stampIndrxArray[checkLevel].Length)];

		Debug.Log(spriteStr);
		resultImageSprite.sprite = Resources.Load<Sprite>(spriteStr);
	}
	
	public void CloseButton()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudyLevelSetting");

	}

	public void ReccomendButton()
	{
		StudyLogic.OpenReccomendPage("englishstory_checkword",gameObject);
	}

	public void ButtonTwitter()
	{
		EasyShare.Tweet("私の単語力は「" + levelText.text + "」 #英語物語 ", true,"CheckWord","");
	}

}
