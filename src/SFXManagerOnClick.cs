/*
 * When OnClick runs, plays customSfxName if isCustom is set, otherwise the shared button-click
 * sound through SoundManagerFacede.
 */
using UnityEngine;

public class SFXManagerOnClick : MonoBehaviour
{
    [Header("効果音を手動で設定するならtrue")]
    public bool isCustom;
    [Header("効果音を手動で設定するならtrueで")]
    public string customSfxName;
    void OnClick()
    {
        if (isCustom)
        {
            SoundManagerFacede.Instance.PlayEffect(customSfxName);
            return;
        }
        SoundManagerFacede.Instance.PlayClick();
    }
}
