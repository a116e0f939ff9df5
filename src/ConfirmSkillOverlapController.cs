/*
 * Fills two text meshes with leader-skill descriptions when the object starts: one for the current
 * leader card, one for the helper card stored in player prefs, each rewrapped by its auto-breaker.
 */
using UnityEngine;

public class ConfirmSkillOverlapController : MonoBehaviour
{
	public TextMesh leaderSkillText;
	public TextMesh helperSkillText;

	private EasyTextMeshAutoBreaker lsAutoBreaker;
	private EasyTextMeshAutoBreaker hpAutoBreaker;

	void Start ()
	{
		lsAutoBreaker = leaderSkillText.transform.GetComponent<EasyTextMeshAutoBreaker> ();
		hpAutoBreaker = helperSkillText.transform.GetComponent<EasyTextMeshAutoBreaker> ();

		UpdateLeaderSkillText ();
		UpdateHelperSkillText ();
	}

	private void UpdateLeaderSkillText ()
	{
		var leaderId = SkillManager.leaderId;	
		// The leader id names a card on hand, whose cardId picks the master card that supplies the
		// skill text.
		var cardId = CardOnHandDao.GetInst ().Get (leaderId).cardId;
		leaderSkillText.text = CardDao.GetInst ().Get (cardId).GetLsSkillDetail ();
		lsAutoBreaker.AutoBreak ();
	}

	private void UpdateHelperSkillText ()
	{
		var cardId = IxdaLixPlayerPrefs.GetInt ("PRF_KEY_HELPER_CARDID", 0);
		// A stored id of 0, which is also the default when the key is absent, means no helper is
		// set: a placeholder is shown and no rewrap is done.
		if (cardId == 0) {
			helperSkillText.text = "-助っ人未設定-";
		} else {		
			helperSkillText.text = CardDao.GetInst ().Get (cardId).GetLsSkillDetail ();
			hpAutoBreaker.AutoBreak ();
		}
	}
}
