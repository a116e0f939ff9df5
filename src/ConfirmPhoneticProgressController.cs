/*
 * Decides how a locked phonetic stage gets unlocked: by purchase, by spending 10 chocolate, or by
 * sharing. The share button is offered only when more than a day has passed since the saved share
 * stamp. Both the chocolate and share paths end in OpenStage, which backdates the unlock stamp and
 * redraws the stage popup.
 */
using UnityEngine;

public class ConfirmPhoneticProgressController : MonoBehaviour
{

	public GameObject shareButton;

	// Use this for initialization
	void Start ()
	{
		// The stamp holds DateTime ticks of the last share. The default "0" is tick zero, so
		// tomorrow falls in year 1 and the button shows on first use.
		long a = long.Parse (IxdaLixPlayerPrefs.GetString ("PHONI_SHARE_STAMP", "0"));
		System.DateTime tomorrow = new System.DateTime (a).AddDays(1);
		if(System.DateTime.Now.CompareTo(tomorrow)>0){
			shareButton.SetActive(true);
		}else{
			shareButton.SetActive(false);
		}
	}

	public void ButtonClose ()
	{
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
	}

	public void ButtonPayProgress ()
	{
		PurchaseManager.GetInst (this.gameObject).OpenPurchasePopUp ("phonetic_stage", "phonetic");
	}

    public void ButtonChocoProgress()
    {
        ConfirmCommon confirm = SingletonMonoBehaviour <ConfirmManager>.Instance.ShowConfirm("ConfirmCommonYesNo", true).GetComponent<ConfirmCommon>();
        confirm.SetTitle("チョコ10個で解放する？");
        confirm.SetNote(string.Format("チョコ所持数：{0}個", UserInfoDao.GetInst().chocolate));
        confirm.onYes= () =>
        {
            // The balance is checked only when the player confirms. With fewer than 10, the
            // shortage dialog opens and nothing is consumed or unlocked.
            if (!UserInfoDao.GetInst().HasEnoughChocolate(10))
            {
                ConfirmLackOfChocolateController confirmChoco = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate", true).GetComponent<ConfirmLackOfChocolateController>();
				confirmChoco.SetFromInfo("Phonetic_Stage_Choco");
                return;
            }
            UserInfoDao.GetInst().ConsumeChocolate(10, "Phonetic");
            OpenStage();
        };
    }

    public void ButtonShareProgress ()
	{
		ConfirmCommon confirm = SingletonMonoBehaviour <ConfirmManager>.Instance.ShowConfirm ("ConfirmCommonYesNo", true).GetComponent<ConfirmCommon>();
		confirm.SetTitle("拡散にご協力いただけますか？");
		confirm.SetNote("「YES」を選ぶと、方法を選べます。");
		confirm.onYes= () =>
		{
			// The stamp is written before the tweet call, so the share button stays hidden for a
			// day once the player confirms.
			IxdaLixPlayerPrefs.SetString("PHONI_SHARE_STAMP", System.DateTime.Now.Ticks.ToString());

			OpenStage();
			EasyShare.TweetWithImagePathFromStreamingAsset("#英語物語 ", "Phonetic", "Promo.png");
		};
	}

    public static void OpenStage()
    {
        // Storing now minus one day makes the record's unlock time (stamp plus one day) equal to
        // now, so its countdown is already over on the next redraw.
        IxdaLixPlayerPrefs.SetString("PHONETICSTAMP", System.DateTime.Now.AddDays(-1).Ticks.ToString());
        // Expects the first shown popup to carry PopUpStagePhoneticController.
        SingletonMonoBehaviour <PopUpManager>.Instance.nowShownPopUp[0].GetComponent<PopUpStagePhoneticController>().UpdateView();
    }
}
