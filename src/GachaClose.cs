/*
 * Closes the assigned parent's GachaOther component; does nothing when no parent is set.
 */
using UnityEngine;

public class GachaClose : MonoBehaviour
{
    public GameObject parnt;

    public void Button()
    {
        if (parnt)
        {
            parnt.GetComponent<GachaOther>().Close();
        }
    }
}
