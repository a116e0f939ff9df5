/*
 * Fills a confirm panel with one card's skill detail, title and needed count, then runs the auto
 * breaker on the detail text so the long description wraps.
 */
using UnityEngine;

public class ConfirmCharaSkillOverlapController : MonoBehaviour
{

    public TextMesh charactorSkillDetailText;
    public TextMesh charactorSkillTitleText;
    public TextMesh charactorSkillCountText;
    GameObject overlapPrefab;
    EasyTextMeshAutoBreaker autoBreaker;

    public void ShowCharactorSkillText(Card card)
    {
        autoBreaker = charactorSkillDetailText.transform.GetComponent<EasyTextMeshAutoBreaker>();
        charactorSkillDetailText.text = card.GetNsSkillDetail();
        charactorSkillTitleText.text = card.nsName;
        charactorSkillCountText.text = card.needCount.ToString();
        // Runs last so that the breaker wraps the detail text assigned just above.
        autoBreaker.AutoBreak();
    }

}
