/*
 * Fills one row of the stage list: the limit banners, the level requirement, three star labels
 * from the clear state, a new label, the clear label, the title and the AP cost. ShowStage reads
 * all of these from a Stage and the state and flag stores, and hands the row's object back to the
 * prefab factory when the stage is not open. Room counts arrive later through UpdateState.
 * BackSprite marks the stage as seen and passes it to the owning IStageSelectable.
 */
using UnityEngine;

public class PartTagStageRecordController : IxdaLixPartableBehaviour<IStageSelectable>
{
	/// <summary>
	/// Set by ShowStage; BackSprite needs ShowStage to have run first.
	/// </summary>
	private Stage stage;

	public GameObject labelClearSprite;

	public GameObject needApText;

	public GameObject stageTitleText;

	public GameObject newLabel;

	public GameObject star1Label;

	public GameObject star2Label;

	public GameObject star3Label;

	public TextMesh stateText;

	public TextMesh costLimitText;

	public TextMesh otherLimitText;

	public TextMesh stageStageText;

	public GameObject LimitBrown1;

	public GameObject LimitBrown2;

	public TextMesh shibari2;

	public TextMesh levelLimit;

	/// <summary>
	/// The battle text stays hidden until UpdateState gets a nonzero battleRoom.
	/// </summary>
	private void Start()
	{
		stageStageText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps values 1 to 5 to fixed labels; any other value, 0 included, gets the fallback label.
	/// </summary>
	public static string GetRare(int rare)
	{
		switch (rare)
		{
		case 1:
			return "ノーマル";
		case 2:
			return "レア";
		case 3:
			return "超レア";
		case 4:
			return "超絶レア";
		case 5:
			return "悶絶レア";
		default:
			return "なし";
		}
	}

	public static string GetArea(int areaId)
	{
		return AreaDao.GetInst().Get((EnumArea)areaId).nameJp;
	}

	/// <summary>
	/// Maps 1 to 7 to fixed labels; any other value gets the same fallback label that GetRare uses.
	/// </summary>
	private string GetAttribute(int attribute)
	{
		switch (attribute)
		{
		case 1:
			return "火";
		case 2:
			return "水";
		case 3:
			return "風";
		case 4:
			return "火水";
		case 5:
			return "水風";
		case 6:
			return "風火";
		case 7:
			return "火水風";
		default:
			return "なし";
		}
	}

	public void ShowStage(Stage stage)
	{
		// A turn value of 0 hides the cost banner; any other value is shown as the cap.
		if (stage.turn == 0)
		{
			LimitBrown2.SetActive(false);
		}
		else
		{
			LimitBrown2.SetActive(true);
			costLimitText.text = string.Format("コスト上限：{0}", stage.turn);
		}
		// Only one restriction is shown, checked in the order back, far, middle; with back "2" and
		// far "5", the back restriction wins and far is ignored. A non-empty field that is not an
		// integer makes int.Parse throw.
		if (!string.IsNullOrEmpty(stage.back) && int.Parse(stage.back) > 0)
		{
			shibari2.text = "縛り:" + GetRare(int.Parse(stage.back)) + "のみ";
			LimitBrown1.SetActive(true);
		}
		else if (!string.IsNullOrEmpty(stage.far) && int.Parse(stage.far) > 0)
		{
			shibari2.text = "縛り:" + GetArea(int.Parse(stage.far)) + "限定";
			LimitBrown1.SetActive(true);
		}
		else if (!string.IsNullOrEmpty(stage.middle) && int.Parse(stage.middle) > 0)
		{
			shibari2.text = "縛り:" + GetAttribute(int.Parse(stage.middle)) + "限定";
			LimitBrown1.SetActive(true);
		}
		else
		{
			LimitBrown1.SetActive(false);
		}
		// Here tweetId holds a minimum player level; PopUpTagStageController.ShowStage filters the
		// list with the same field.
		if (!string.IsNullOrEmpty(stage.tweetId) && int.Parse(stage.tweetId) > 0)
		{
			levelLimit.text = "レベル制限:" + int.Parse(stage.tweetId) + "lv以上";
		}
		else
		{
			levelLimit.text = string.Empty;
		}
		StageState clearState = StageStateDao.GetInst().GetClearState(stage);
		if (clearState.stamp1)
		{
			star1Label.SetActive(true);
		}
		else
		{
			star1Label.SetActive(false);
		}
		if (clearState.stamp2)
		{
			star2Label.SetActive(true);
		}
		else
		{
			star2Label.SetActive(false);
		}
		if (clearState.stamp3)
		{
			star3Label.SetActive(true);
		}
		else
		{
			star3Label.SetActive(false);
		}
		// For provinces 13, 10 and 0, the new label also needs the per-stage flag that BackSprite
		// sets to be unset; other provinces show it for any uncleared stage. Each showing asks the
		// factory for a fresh LabelNew object.
		if (stage.province == 13 || stage.province == 10 || stage.province == 0)
		{
			if (!GameFlagDao.GetInst().GetFlag("PRE_KEY_STAGENEWFLAG" + stage.id, false) && !StageStateDao.GetInst().IsClear(stage.id))
			{
				newLabel = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("LabelNew", base.gameObject);
				newLabel.GetComponent<Renderer>().enabled = true;
				TweenFacade.FadeTo(newLabel, 1f, 1f);
				newLabel.transform.SetLocalPositionX(65f);
				newLabel.transform.SetLocalPositionY(60f);
				newLabel.transform.SetLocalPositionZ(-5f);
				newLabel.SetActive(true);
			}
			else if (newLabel != null)
			{
				newLabel.SetActive(false);
			}
		}
		else if (!StageStateDao.GetInst().IsClear(stage.id))
		{
			newLabel = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("LabelNew", base.gameObject);
			newLabel.GetComponent<Renderer>().enabled = true;
			TweenFacade.FadeTo(newLabel, 1f, 1f);
			newLabel.transform.SetLocalPositionX(65f);
			newLabel.transform.SetLocalPositionY(60f);
			newLabel.transform.SetLocalPositionZ(-5f);
			newLabel.SetActive(true);
		}
		else if (newLabel != null)
		{
			newLabel.SetActive(false);
		}
		// The row is activated before the open check; a closed stage's object is released instead.
		base.gameObject.SetActive(true);
		this.stage = stage;
		if (StageStateDao.GetInst().IsClear(stage.id))
		{
			labelClearSprite.SetActive(true);
		}
		else
		{
			labelClearSprite.SetActive(false);
		}
		if (StageStateDao.GetInst().IsOpen(stage))
		{
			if (stageTitleText != null)
			{
				stageTitleText.GetComponent<TextMesh>().text = stage.nameJp;
			}
			if (needApText != null)
			{
				// Interpolating ap with an empty string leaves just the number as text.
				needApText.GetComponent<TextMesh>().text = $"{stage.ap}{string.Empty}";
			}
		}
		else
		{
			SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(base.gameObject);
		}
	}

	/// <summary>
	/// Shows playerNum out of 5, and the battle count in red rich text only when battleRoom is
	/// nonzero.
	/// </summary>
	public void UpdateState(int playerNum, int waitRoom, int battleRoom)
	{
		stateText.text = $"{playerNum}/5";
		if (battleRoom == 0)
		{
			stageStageText.gameObject.SetActive(false);
			return;
		}
		stageStageText.gameObject.SetActive(true);
		stageStageText.text = $"<color=red>{battleRoom}</color> 組バトル中";
	}

	public void HideState()
	{
		stateText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Setting the flag stops the new label from showing on later ShowStage calls for those
	/// provinces.
	/// </summary>
	public void BackSprite()
	{
		GameFlagDao.GetInst().SetFlag("PRE_KEY_STAGENEWFLAG" + stage.id, true);
		owner.SelectStage(stage);
	}

	public void HideStage()
	{
		Debug.LogError("dont use it");
		base.gameObject.SetActive(false);
	}
}
