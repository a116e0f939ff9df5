/*
 * Shows a picker of four mark filters, each row with its count and the All total for the same
 * category, level and type, and reports the chosen mark through the callback given to Show.
 */
using UnityEngine;

public class PreparationMarkGroupController : MonoBehaviour {
	public IxdaLixPart[] recordArray;
	public System.Action<EnumMark> onSelect;

	public void UpdateView(EnumCategory category,int typeId,int level,System.Action<EnumMark> onSelectLevel) {
		// The four marks fill recordArray slots 0 to 3, so the array needs at least four entries.
		EnumMark[] markArray = new EnumMark[]{EnumMark.All,EnumMark.Master,EnumMark.UnMaster,EnumMark.Star};

		for(int i=0;i<markArray.Length;i++) {
			EnumMark mark = markArray[i];
			PartPreparationSelectRecordController controller = recordArray[i].part.GetComponent<PartPreparationSelectRecordController>();

			string name = MyConst.GetMarkName(mark);
			int nowCount = -1;
			int allCount = -1;

			allCount = SegmentStateDao.GetInst().GetCount(category,level,typeId,EnumMark.All);
			nowCount = SegmentStateDao.GetInst().GetCount(category,level,typeId,mark);
			// The row action calls the onSelect field stored by Show, not the onSelectLevel
			// argument, so Show must run before this; mark is declared inside the loop, so each
			// row keeps its own value.
			controller.Show(name,nowCount,allCount,()=> {
				onSelect.Invoke(mark);
				gameObject.SetActive(false);
			},false);
		}
	}

	public void Show(EnumCategory category,int typeId,int levelId,System.Action<EnumMark> onSelect) {
		this.onSelect = onSelect;
		gameObject.SetActive(true);
		UpdateView(category,typeId,levelId,onSelect);
	}
}
