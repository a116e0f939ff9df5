/*
 * A study panel that flashes vocabulary words. Show and Hide switch the object on or off, fade it
 * and swap both button captions. Show fetches five random words at level WordLevelSetting + 1 and
 * starts ShowWord. ShowWord alternates each word between answer in blue and answerJp in red five
 * times, then restarts itself for the next word and fetches a new batch after the last one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartTagTikatanController : MonoBehaviour
{
	private int maxNo;

	public TextMesh enText;

	public float intervalSeconds = 0.1f;

	private int wordIndex;

	private string PRE_KEY_LOADINGWORDINDEX = "PRE_KEY_LOADINGWORDINDEX";

	private bool isEn = true;

	public bool isHide = true;

	private List<WordTest> word;

	public TextMesh buttonText;

	public TextMesh button2Text;

	/// <summary>
	/// The panel starts hidden and faded out, matching isHide's initial true.
	/// </summary>
	private void Start()
	{
		base.gameObject.SetActive(false);
		IxdaLixUtil.FadeZelo(base.gameObject);
		if (buttonText != null)
		{
			buttonText.text = "Study";
		}
		if (button2Text != null)
		{
			button2Text.text = "Study";
		}
	}

	/// <summary>
	/// Toggles the panel according to isHide.
	/// </summary>
	public void CloseButton()
	{
		if (isHide)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	public void PopUpCommonBack720481()
	{
		Hide();
	}

	public void Show(float spped = 0.1f)
	{
		if (isHide)
		{
			base.gameObject.SetActive(true);
			iTween.Stop(base.gameObject);
			TweenFacade.FadeTo(base.gameObject, spped, 1f);
			isHide = false;
			SetWord();
			if (buttonText != null)
			{
				buttonText.text = "Close";
			}
			if (button2Text != null)
			{
				button2Text.text = "Close";
			}
		}
	}

	public void Hide(float spped = 0.1f)
	{
		if (!isHide)
		{
			base.gameObject.SetActive(false);
			iTween.Stop(base.gameObject);
			TweenFacade.FadeTo(base.gameObject, spped, 0f);
			isHide = true;
			StopCoroutine(ShowWord());
			if (buttonText != null)
			{
				buttonText.text = "Study";
			}
			if (button2Text != null)
			{
				button2Text.text = "Study";
			}
		}
	}

	private void SetWord()
	{
		int level = GameFlagDao.GetInst().GetInt("WordLevelSetting") + 1;
		word = WordTestDao.GetInst().GetRandomly(level, 5);
		wordIndex = 0;
		StartCoroutine(ShowWord());
	}

	private IEnumerator ShowWord()
	{
		if (isHide)
		{
			yield break;
		}
		yield return new WaitForSeconds(0.1f);
		// Speaks the word once before it flashes; the setting defaults to on.
		if (IxdaLixUtil.GetBool("P_K_TikaSound", true))
		{
			SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(word[wordIndex].answer, null);
		}
		int x = 0;
		// Resetting isEn makes the first of the five steps show answer in blue.
		isEn = false;
		while (x < 5)
		{
			if (isHide)
			{
				yield break;
			}
			x++;
			if (isEn)
			{
				enText.text = word[wordIndex].answerJp;
				enText.color = Color.red;
				isEn = false;
			}
			else
			{
				enText.text = word[wordIndex].answer;
				enText.color = Color.blue;
				isEn = true;
			}
			// Saves the current index on every step.
			GameFlagDao.GetInst().SetInt(PRE_KEY_LOADINGWORDINDEX, wordIndex);
			// Waits get shorter as x grows: with intervalSeconds 0.1 they are 0.1, 0.05, about
			// 0.033 and 0.025, then 0.02 after the fifth step.
			if (x < 5)
			{
				yield return new WaitForSeconds(intervalSeconds / x);
			}
			else
			{
				yield return new WaitForSeconds(intervalSeconds / 5f);
			}
		}
		wordIndex++;
		// After the last word, SetWord fetches a new batch and resets wordIndex to 0.
		if (wordIndex == word.Count)
		{
			SetWord();
		}
		else
		{
			StartCoroutine(ShowWord());
		}
	}
}
