/*
 * On start, shows the grammar check result: reads the saved level index, resets the grammar
 * accuracy counter and sets the level label plus a random stamp sprite for that level. The buttons
 * return to the level setting screen, open a recommend page or tweet the label.
 */
using UnityEngine;

public class PopUpResultCheckGrammerController : MonoBehaviour {

	public TextMesh levelText;

	public SpriteRenderer resultImageSprite;

	// Use this for initialization
	void Start () {

		// Defaults to 0; it indexes both tables below, which have eight rows each, one per level 0
		// to 7.
		int checkLevel = GameFlagDao.GetInst().GetInt("GrammerLevelSetting",0);
		
		GameFlagDao.GetInst().SetInt("PREF_KEY_GRAMMER_ACCURACY_COUNT",0);
		
		int[][] stampIndrxArray = {
			new int[]{4,21,23,39},
			new int[]{9,13,29,6,14,26},
			new int[]{43,12,19,7,10,17},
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
		
		
		// Random.Range(0, Length) can return any entry in the level's row; that number is appended
		// to the Stamp path, which Resources.Load then loads.
		resultImageSprite.sprite = Resources.Load<Sprite>("Sprite/Stamp/Stamp" + stampIndrxArray[checkLevel][Random.Range(0,stampIndrxArray[checkLevel].Length)]);
		
	}
	
	public void CloseButton()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudyLevelSetting");
		
	}
	
	public void ReccomendButton()
	{
		StudyLogic.OpenReccomendPage("englishstory_checkgrammer",gameObject);
	}

	public void ButtonTwitter()
	{
		EasyShare.Tweet("私の文法力は「" + levelText.text + "」 #英語物語 ", true,"CheckGrammer","");
	}

}
