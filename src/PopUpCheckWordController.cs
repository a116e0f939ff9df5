/*
 * Follows the same adaptive flow as the grammar check, but for vocabulary: each word's English,
 * Japanese and pronunciation are shown and may be spoken. The result is saved to WordLevelSetting
 * before the word result popup opens.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopUpCheckWordController : MonoBehaviour {

int level;
	
	public TextMesh englishText;

	public TextMesh japaneseText;

	public TextMesh pronunciationText;

	List<WordTest> list;
	private int count;

	private int knowCount;
	private int unknownCount;

	private int wordLevel;

	private bool upStop;
	private bool downStop;

	void Start()
	{
		wordLevel = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0);

		UpdateList();

		Show(list[count]);
	}

	private bool UpdateList()
	{
		list = WordTestDao.GetInst().GetRandomly(wordLevel+1, 3);
		count = 0;
		knowCount = 0;
		unknownCount = 0;

		if (list == null)
		{
			return false;
		}
		else
		{
			if(list.Count == 3)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Advances count after display and speaks the English answer when the CurrentToggleTts flag is
	/// true, which is its default.
	/// </summary>
	void Show(WordTest wordTest)
	{
		englishText.text = wordTest.answer;
		japaneseText.text = wordTest.answerJp;
		pronunciationText.text = wordTest.answerPronunciation;
		count++;

		if (GameFlagDao.GetInst().GetFlag("CurrentToggleTts", true))
		{
			TTSManager.StopSpeach();
            SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(wordTest.answer);
		}

	}

	/// <summary>
	/// Replays the word on screen: Show has already advanced count, so the current item is
	/// list[count - 1].
	/// </summary>
	public void SelectionSound()
	{
		TTSManager.StopSpeach();

        SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(list[count - 1].answer);
	}

	//unknown
	public void UnknowButton()
	{
		unknownCount++;
		Check();
	}

	//know
	public void KnowButton()
	{
		knowCount++;
		Check();
	}

	/// <summary>
	/// Three knowns go up unless upStop is set, two unknowns go down unless downStop is set or the
	/// level is 0, and two knowns with one unknown end the check. For example, at level 0 two
	/// unknowns end the check at 0.
	/// </summary>
	void Check()
	{
		if (knowCount == 3)
		{
			if (upStop)
			{
				Result(wordLevel);
			}
			else
			{
				wordLevel++;
				downStop = true;

				//S
				bool check = UpdateList();
				if (check)
				{
					Show(list[count]);
				}
				else
				{
					// The new level has no full set, so the previous level is saved.
					Result(wordLevel-1);
				}
			}
		}
		else if (knowCount == 2 && unknownCount == 1)
		{
			Result(wordLevel);
		}
		else if (unknownCount >= 2)
		{
			if (downStop || wordLevel == 0)
			{
				Result(wordLevel);
			}
			else
			{
				wordLevel--;
				upStop = true;
				UpdateList();
				Show(list[count]);
			}
		}
		else
		{
			Show(list[count]);
		}
	}

	void Result(int level)
	{
		GameFlagDao.GetInst().SetInt("WordLevelSetting", level);
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpResultCheckWord", 1);
	}

}
