/*
 * Extends ConfirmCommon with a label that shows the Japanese name of the province whose id is
 * passed in.
 */
using UnityEngine;

public class ConfirmNeedClearProvinceForCouponCodeController : ConfirmCommon {
	public TextMesh textProvinceView;

	public void SetProvinceId(int provinceId){
		textProvinceView.text = ProvinceDao.GetInst().Get((EnumProvince)provinceId).nameJp;
	}
}
