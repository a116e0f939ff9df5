/*
 * Draws a seven-bar chart of the days before today, one page at a time, for the record's
 * questionNo, factoryNo, reviewNo, wlNo or glNo. Init loads the days and must run before Show.
 * Left and Right wrap the page index within 0..4, clear the bars through OnEnable and replay Show.
 * Show fills one sample per day, -1 for a missing day, lets GetMaxGage pick the axis unit and
 * highlight the largest bar, then sizes and pops each bar in turn.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReportGraphController : MonoBehaviour
{
	/// <summary>
	/// Four labels showing 0, 1, 2 and 3 units.
	/// </summary>
	public Text[] verticalAxisArray;

	public Text[] horizontalAxisArray;

	public Text[] batTextArray;

	public RectTransform[] barArray;

	public Text titleText;

	public GameObject left;

	public GameObject right;

	private int nowIndex;

	/// <summary>
	/// Index 0 is seven days ago and index 6 yesterday; null where no record exists.
	/// </summary>
	private ReportModel[] reportArray;

	/// <summary>
	/// Ascending axis units; GetMaxGage takes the first one above a third of the largest sample.
	/// </summary>
	private int[] unitArray = new int[]
	{
		5,
		10,
		15,
		20,
		25,
		30,
		40,
		50,
		60,
		75,
		90,
		100,
		120,
		150,
		200,
		250,
		300,
		350,
		400,
		450,
		500,
		600,
		700,
		750,
		800,
		900,
		1000,
		1200,
		1500,
		1800,
		2000,
		2500,
		3000,
		4000,
		5000,
		6000,
		7500,
		9000,
		10000,
		12000,
		15000,
		18000,
		20000,
		30000,
		40000,
		50000
	};

	/// <summary>
	/// Page titles indexed by nowIndex, in the same order as the cases in Show.
	/// </summary>
	private string[] array = new string[]
	{
		"解いた問題数",
		"お菓子工場で解いた単語数",
		"復習した問題数",
		"単語レベルの推移",
		"文法レベルの推移"
	};

	/// <summary>
	/// Left and Right call this directly to reset the bars before replaying Show.
	/// </summary>
	private void OnEnable()
	{
		for (int i = 0; i < 7; i++)
		{
			this.barArray[i].SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0f);
			this.batTextArray[i].text = string.Empty;
		}
	}

	public void Left()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayClick();
		this.nowIndex--;
		if (this.nowIndex < 0)
		{
			this.nowIndex = 4;
		}
		this.OnEnable();
		base.StartCoroutine(this.Show());
	}

	public void Right()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayClick();
		this.nowIndex++;
		if (this.nowIndex > 4)
		{
			this.nowIndex = 0;
		}
		this.OnEnable();
		base.StartCoroutine(this.Show());
	}

	/// <summary>
	/// Returns false when any loaded day has more questions than questionNo, so true means the
	/// given count matches or beats the week. Also starts endless pulsing of both arrows.
	/// </summary>
	public bool Init(int questionNo)
	{
		bool result = true;
		this.reportArray = new ReportModel[7];
		for (int i = 0; i < 7; i++)
		{
			// yyyyMMdd key for the day 7 - i days back.
			int num = int.Parse(DateTime.Now.AddDays((double)(-(double)(7 - i))).ToString("yyyyMMdd"));
			ReportModel reportModel = ReportModel.Get(num);
			this.reportArray[i] = reportModel;
			if (reportModel != null && questionNo < reportModel.questionNo)
			{
				result = false;
			}
		}
		this.left.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.5f).SetLoops(-1, LoopType.Yoyo);
		this.right.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.5f).SetLoops(-1, LoopType.Yoyo);
		return result;
	}

	public IEnumerator Show()
	{
		this.titleText.text = this.array[this.nowIndex];
		for (int i = 0; i < 7; i++)
		{
			this.barArray[i].SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0f);
			this.batTextArray[i].text = string.Empty;
		}
		int[] sample = new int[7];
		for (int i = 0; i < 7; i++)
		{
			switch (this.nowIndex)
			{
			case 0:
				if (this.reportArray[i] == null)
				{
					sample[i] = -1;
				}
				else
				{
					sample[i] = this.reportArray[i].questionNo;
				}
				break;
			case 1:
				if (this.reportArray[i] == null)
				{
					sample[i] = -1;
				}
				else
				{
					sample[i] = this.reportArray[i].factoryNo;
				}
				break;
			case 2:
				if (this.reportArray[i] == null)
				{
					sample[i] = -1;
				}
				else
				{
					sample[i] = this.reportArray[i].reviewNo;
				}
				break;
			case 3:
				if (this.reportArray[i] == null)
				{
					sample[i] = -1;
				}
				else
				{
					sample[i] = this.reportArray[i].wlNo;
				}
				break;
			case 4:
				if (this.reportArray[i] == null)
				{
					sample[i] = -1;
				}
				else
				{
					sample[i] = this.reportArray[i].glNo;
				}
				break;
			}
		}
		DateTime now = DateTime.Now;
		float unit = (float)this.GetMaxGage(sample);
		for (int i = 0; i < 4; i++)
		{
			// Level pages blank the numeric axis and label bars with level names instead.
			if (this.nowIndex == 3 || this.nowIndex == 4)
			{
				this.verticalAxisArray[i].text = string.Empty;
			}
			else
			{
				this.verticalAxisArray[i].text = (unit * (float)i).ToString();
			}
		}
		for (int i = 0; i < 7; i++)
		{
			this.horizontalAxisArray[i].text = now.AddDays((double)(-7 + i)).ToString("M/d");
			if (sample[i] == -1)
			{
				this.barArray[i].SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0f);
			}
			else
			{
				// Three units span 225 px: a largest value of 100 gives unit 40, so a 100 bar is
				// 100 × 225 / 120 = 187.5 high.
				this.barArray[i].SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)sample[i] * 225f / (unit * 3f));
			}
			this.barArray[i].SetLocalScaleY(0f);
			this.barArray[i].DOScaleY(1f, 0.5f).SetEase(Ease.OutBack);
			if (sample[i] == -1)
			{
				this.batTextArray[i].text = "?";
			}
			else if (this.nowIndex == 3)
			{
				// The level number's tens digit plus one picks the name: 30 gives level name 4.
				this.batTextArray[i].text = StudyFactory.word.GetLevelName(sample[i] / 10 + 1);
			}
			else if (this.nowIndex == 4)
			{
				this.batTextArray[i].text = StudyFactory.grammer.GetLevelName(sample[i] / 10 + 1);
			}
			else
			{
				this.batTextArray[i].text = sample[i].ToString();
			}
			this.batTextArray[i].transform.DOScale(Vector3.zero, 0f);
			// Each label pops in 0.1 s after its bar starts, staggering the days.
			yield return new WaitForSeconds(0.1f);
			this.batTextArray[i].transform.DOScale(new Vector3(0.35f, 0.35f, 1f), 0.5f).SetEase(Ease.OutBack);
		}
		yield break;
	}

	/// <summary>
	/// Finds the largest sample, ties going to the later day, and colours that bar a redder orange
	/// than the rest. If every sample is -1 the maximum stays 0 and the unit is 5; a maximum of
	/// 150000 or more falls through to 100000.
	/// </summary>
	private int GetMaxGage(int[] array)
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < array.Length; i++)
		{
			if (num <= array[i])
			{
				num = array[i];
				num2 = i;
			}
			this.barArray[i].GetComponent<Image>().color = new Color(0.984313726f, 0.6901961f, 0.23137255f);
		}
		this.barArray[num2].GetComponent<Image>().color = new Color(1f, 0.37254903f, 0.14901961f);
		for (int j = 0; j < this.unitArray.Length; j++)
		{
			if (num / 3 < this.unitArray[j])
			{
				return this.unitArray[j];
			}
		}
		return 100000;
	}
}
