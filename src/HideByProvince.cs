/*
 * Shows this object only once the province in openProvince is clear. While it is not clear, Start
 * hides the object and sets a pending flag keyed by the province number. The first Start after
 * clearing resets that flag, shows newLabel and calls Phase.ShowPhase once.
 */
using UnityEngine;

public class HideByProvince : MonoBehaviour {
    public EnumProvince openProvince;
    public GameObject newLabel;
    public int phaseId;
    void Start()
    {
        if (ProvinceStateDao.GetInst().isClear((int)openProvince))
        {
            if (GameFlagDao.GetInst().GetFlag("PRE_KEY_PHASE_PROVINCE" + (int)openProvince, false))
            {
                GameFlagDao.GetInst().SetFlag("PRE_KEY_PHASE_PROVINCE" + (int)openProvince, false);
                newLabel.SetActive(true);
                Phase.ShowPhase(phaseId);
            }
            else
            {
                newLabel.SetActive(false);
            }
            gameObject.SetActive(true);
        }
        else
        {
            GameFlagDao.GetInst().SetFlag("PRE_KEY_PHASE_PROVINCE" + (int)openProvince, true);
            gameObject.SetActive(false);
        }
    }
}
