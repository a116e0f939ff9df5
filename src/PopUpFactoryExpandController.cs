/*
 * Shows the factory upgrade popup. Four upgrades (sugar cap, magic powder cap, snack level,
 * recovery time) are kept as level indexes in player prefs, and each index selects a value in
 * Snack's arrays. UpdateView shows current→next for each upgrade, or the last value with MAX at
 * the top level. Each upgrade button stops at the top level and otherwise shows a confirm with the
 * cost from the matching need array. On yes it checks the balance, spends, logs analytics, saves
 * level+1 and refreshes. The snack level upgrade is static so the snack list rows can trigger it
 * with their own callback.
 */
using System;
using UnityEngine;

public class PopUpFactoryExpandController : MonoBehaviour
{
	public TextMesh snackLevelText;

	public TextMesh sugarMaxText;

	public TextMesh magicMaxText;

	public TextMesh recoverSpeedText;

	/// <summary>
	/// Called after the popup is dismissed in CloseButton.
	/// </summary>
	public Action onFinish;

	public void SnackLibraryButton()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpSnackList", 1, false, true);
	}

	public void CloseButton()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(base.gameObject);
		if (onFinish != null)
		{
			onFinish();
		}
	}

	private void Start()
	{
		UpdateView();
	}

	private void UpdateView()
	{
		int sugarMaxLevel = IxdaLixPlayerPrefs.GetInt("PRF_KEY_FOCTORY_SUGAR_MAX_AMOUNT", 0);
		int magicMaxLevel = IxdaLixPlayerPrefs.GetInt("PRF_KEY_FOCTORY_MAGIC_MAX_AMOUNT", 0);
		int snackLevel = IxdaLixPlayerPrefs.GetInt("PRF_KEY_FOCTORY_SNACK_TYPE", 0);
		int recoverSpeedLevel = IxdaLixPlayerPrefs.GetInt("PRF_KEY_FOCTORY_RECOVERSPEED_LEVEL", 0);
		// Below the last index it shows current→next; with a three-entry array, level 1 shows
		// values[1]→values[2], and level 2 shows values[2] MAX.
		if (sugarMaxLevel < Snack.sugarMaxArray.Length - 1)
		{
			sugarMaxText.text = "砂糖上限　" + Snack.sugarMaxArray[sugarMaxLevel] + "→" + Snack.sugarMaxArray[++sugarMaxLevel];
		}
		else
		{
			sugarMaxText.text = "砂糖上限　" + Snack.sugarMaxArray[Snack.sugarMaxArray.Length - 1] + " MAX";
		}
		if (magicMaxLevel < Snack.magicMaxArray.Length - 1)
		{
			magicMaxText.text = "魔法の粉上限　" + Snack.magicMaxArray[magicMaxLevel] + "→" + Snack.magicMaxArray[++magicMaxLevel];
		}
		else
		{
			magicMaxText.text = "魔法の粉上限　" + Snack.magicMaxArray[Snack.magicMaxArray.Length - 1] + " MAX";
		}
		if (snackLevel < Snack.snackLevelArray.Length - 1)
		{
			snackLevelText.text = "お菓子レベル　" + Snack.snackLevelArray[snackLevel] + "→" + Snack.snackLevelArray[++snackLevel];
		}
		else
		{
			snackLevelText.text = "お菓子レベル　" + Snack.snackLevelArray[Snack.snackLevelArray.Length - 1] + " MAX";
		}
		if (recoverSpeedLevel < Snack.recoverSpeedArray.Length - 1)
		{
			// Recovery values are shown in hours, before and after the upgrade.
			recoverSpeedText.text = "回復時間　" + Snack.recoverSpeedArray[recoverSpeedLevel] + "時間→" + Snack.recoverSpeedArray[++recoverSpeedLevel] + "時間";
		}
		else
		{
			recoverSpeedText.text = "回復時間　" + Snack.recoverSpeedArray[Snack.recoverSpeedArray.Length - 1] + "時間 MAX";
		}
	}

	public void SnackLevelButton()
	{
		ShowSnackLevelPopUp(UpdateView);
	}

	/// <summary>
	/// The cost comes from snackLevelNeedArray at the current level, and each upgrade raises the
	/// level by exactly one.
	/// </summary>
	public static void ShowSnackLevelPopUp(Action onFinish)
	{
		int snackLevel = IxdaLixPlayerPrefs.GetInt("PRF_KEY_FOCTORY_SNACK_TYPE", 0);
		if (snackLevel == Snack.snackLevelArray.Length - 1)
		{
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFactoryAlreadyMax");
			return;
		}
		int needChocoAmount = Snack.snackLevelNeedArray[snackLevel];
		ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFactoryAddSnackLevel").GetComponent<ConfirmCommon>();
		confirmCommon.SetNote(string.Format("チョコ{0}こで1つ増やします。", needChocoAmount));
		confirmCommon.onYes = (DelegateList.OnYes)delegate
		{
			if (!UserInfoDao.GetInst().HasEnoughChocolate(needChocoAmount))
			{
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate").GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("SnackLevel");
			}
			else
			{
				// Here the level is saved and onFinish runs before the chocolate is spent, and
				// analytics receives the new level; the sugar and recovery upgrades log the old
				// level before incrementing.
				snackLevel++;
				IxdaLixPlayerPrefs.SetInt("PRF_KEY_FOCTORY_SNACK_TYPE", snackLevel);
				if (onFinish != null)
				{
					onFinish();
				}
				UserInfoDao.GetInst().ConsumeChocolate(needChocoAmount, "FactorySnackLevel");
				SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("Factory_SnackLevel", snackLevel.ToString(), -needChocoAmount);
			}
		};
	}

	public void SugarMaxButton()
	{
		int sugarLevel = IxdaLixPlayerPrefs.GetInt("PRF_KEY_FOCTORY_SUGAR_MAX_AMOUNT", 0);
		if (sugarLevel == Snack.sugarMaxArray.Length - 1)
		{
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFactoryAlreadyMax");
			return;
		}
		int needCookieAmount = Snack.sugarMaxNeedArray[sugarLevel];
		ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFactoryAddSugarMaxLevel").GetComponent<ConfirmCommon>();
		// The note states the cost and the cap gain as next minus current; caps of 10 and 15 would
		// show 5.
		confirmCommon.SetNote(string.Format("クッキー{0}こで{1}つ増やします。", needCookieAmount, Snack.sugarMaxArray[sugarLevel + 1] - Snack.sugarMaxArray[sugarLevel]));
		confirmCommon.onYes = (DelegateList.OnYes)delegate
		{
			if (!UserInfoDao.GetInst().HasEnoughCookie(needCookieAmount))
			{
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfCookie");
			}
			else
			{
				UserInfoDao.GetInst().ConsumeCookie(needCookieAmount, "FactorySugarMax");
				SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie("Factory_SugarMax", sugarLevel.ToString(), -needCookieAmount);
				sugarLevel++;
				IxdaLixPlayerPrefs.SetInt("PRF_KEY_FOCTORY_SUGAR_MAX_AMOUNT", sugarLevel);
				UpdateView();
			}
		};
	}

	public void MagicMaxButton()
	{
		int magicLevel = IxdaLixPlayerPrefs.GetInt("PRF_KEY_FOCTORY_MAGIC_MAX_AMOUNT", 0);
		if (magicLevel == Snack.magicMaxArray.Length - 1)
		{
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFactoryAlreadyMax");
			return;
		}
		int needChocoAmount = Snack.magicMaxNeedArray[magicLevel];
		ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFactoryAddMagicMaxLevel").GetComponent<ConfirmCommon>();
		confirmCommon.SetNote(string.Format("チョコ{0}こで{1}つ増やします。", needChocoAmount, Snack.magicMaxArray[magicLevel + 1] - Snack.magicMaxArray[magicLevel]));
		confirmCommon.onYes = (DelegateList.OnYes)delegate
		{
			if (!UserInfoDao.GetInst().HasEnoughChocolate(needChocoAmount))
			{
				// A lack of chocolate opens a dialog that records which upgrade asked for it.
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate").GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("MagicMax");
			}
			else
			{
				magicLevel++;
				IxdaLixPlayerPrefs.SetInt("PRF_KEY_FOCTORY_MAGIC_MAX_AMOUNT", magicLevel);
				UpdateView();
				UserInfoDao.GetInst().ConsumeChocolate(needChocoAmount, "FactoryMagicMax");
				SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("Factory_MagicMax", magicLevel.ToString(), -needChocoAmount);
			}
		};
	}

	public void RecoverSpeedButton()
	{
		int recoverSpeedLevel = IxdaLixPlayerPrefs.GetInt("PRF_KEY_FOCTORY_RECOVERSPEED_LEVEL", 0);
		if (recoverSpeedLevel == Snack.recoverSpeedArray.Length - 1)
		{
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFactoryAlreadyMax");
			return;
		}
		int needGoldAmount = Snack.recoverSpeedNeedArray[recoverSpeedLevel];
		ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFactoryAddRecoverSpeedLevel").GetComponent<ConfirmCommon>();
		// The hours saved are current minus next, because recovery time falls as the level rises;
		// 8 and 6 would show 2 hours.
		confirmCommon.SetNote(string.Format("{0}Gで{1}時間早めます。", needGoldAmount, Snack.recoverSpeedArray[recoverSpeedLevel] - Snack.recoverSpeedArray[recoverSpeedLevel + 1]));
		confirmCommon.onYes = (DelegateList.OnYes)delegate
		{
			if (!UserInfoDao.GetInst().HasEnoughGold(needGoldAmount))
			{
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfMoney");
			}
			else
			{
				UserInfoDao.GetInst().ConsumeGold(needGoldAmount, "FactoryRecoverSpeed");
				SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold("Factory_RecoverSpeed", recoverSpeedLevel.ToString(), -needGoldAmount);
				recoverSpeedLevel++;
				IxdaLixPlayerPrefs.SetInt("PRF_KEY_FOCTORY_RECOVERSPEED_LEVEL", recoverSpeedLevel);
				UpdateView();
			}
		};
	}
}
