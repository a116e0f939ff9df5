/*
 * Plain holder of five public string fields, with no methods or logic.
 */
using UnityEngine;

public class PurchaseModel
{

	public string textTitle;
	public string textDescription;
	public string textPrice;
	public string numId;
	public string spriteIconName;
}
