/*
 * On Start, shows the target's stage popup for the province set in the Inspector.
 */
using UnityEngine;

public class PopUpStageMock : MonoBehaviour
{
    public GameObject target;
    public EnumProvince province;
    private void Start()
    {
        target.GetComponent<PopUpStageController>().ShowStage(province);
    }
}
