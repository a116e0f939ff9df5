/*
 * Cycles through 100 random level-8 words, speaking each English word and flashing the text ten
 * times between English in blue and Japanese in red before moving on, wrapping back to the first
 * word at the end.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class ScreenZanzoController : MonoBehaviour {
	int maxNo = 0;
	public TextMesh enText ;
	public float intervalSeconds = 0.1f;
	string PRE_KEY_LOADINGWORDINDEX = "PRE_KEY_LOADINGWORDINDEX";
	int wordIndex = 0;
	bool isEn = false;
	List<WordTest> word;
	void Start () {


		wordIndex = IxdaLixPlayerPrefs.GetInt(PRE_KEY_LOADINGWORDINDEX, 1);
		word = WordTestDao.GetInst().GetRandomly(8, 100);
		wordIndex = 0;
		StartCoroutine(ShowWord());
	}

	IEnumerator ShowWord() {
		yield return new WaitForSeconds(0.1f);
		SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(word[wordIndex].answer);
		for(int index = 0; index++ < 10; ) {
			if (isEn) {
				enText.text = word[wordIndex].answerJp;
				enText.color = Color.red;
				isEn = false;
			} else {
				enText.text = word[wordIndex].answer;
				enText.color = Color.blue;
				isEn = true;
			}
			GameFlagDao.GetInst().SetInt(PRE_KEY_LOADINGWORDINDEX, wordIndex);
			if (index < 5) {
				// With intervalSeconds 0.1 the waits run 0.1, 0.05, 0.033 and 0.025 s, then 0.02 s
				// for the last six flashes; ten flashes leave isEn false, so the next word starts
				// in English again.
				yield return new WaitForSeconds(intervalSeconds / index);
			} else {
				yield return new WaitForSeconds(intervalSeconds / 5);
			}
		}
		wordIndex++;
		if (wordIndex == word.Count) {
			wordIndex = 0;
		}
		StartCoroutine(ShowWord());
	}
}
