/*
 * Keeps four log-sort navigation buttons working as a radio group. Pressing one calls Enable with
 * its sort type, which enables all four, disables the chosen one so it shows as selected, and
 * tells the owner which type was picked.
 */
using UnityEngine;

public class PartLogNaviController : IxdaLixPartableBehaviour<ILogNaviSelected> {

	public PartLogNavigationButtonController wrong;
	public PartLogNavigationButtonController correct;
	public PartLogNavigationButtonController notyet;
	public PartLogNavigationButtonController all;

	void Start () {
	}

	/// <summary>
	/// ナビゲーションボタン（履歴すべて）
	/// </summary>
	public void PartLogNavigationAll() {
		Enable(EnumLogSortType.ALL);
	}

	/// <summary>
	/// ナビゲーションボタン（正解を見る）
	/// </summary>
	public void PartLogNavigationCorrect() {
		Enable(EnumLogSortType.CORRECT);
	}

	/// <summary>
	/// ナビゲーションボタン（詳しくみる）
	/// </summary>
	public void PartLogNavigationNotYet() {
		Enable(EnumLogSortType.NOTYET);
	}

	/// <summary>
	/// ナビゲーションボタン（間違えた問題へ）
	/// </summary>
	public void PartLogNavigationWrong() {
		Enable(EnumLogSortType.WRONG);
	}

	public void Enable(EnumLogSortType selectedType) {
		wrong.Enable();
		correct.Enable();
		notyet.Enable();
		all.Enable();
		switch(selectedType) {
			case EnumLogSortType.WRONG:
				wrong.Disable();
				break;
			case EnumLogSortType.CORRECT:
				correct.Disable();
				break;
			case EnumLogSortType.NOTYET:
				notyet.Disable();
				break;
			case EnumLogSortType.ALL:
				all.Disable();
				break;
		}
		// Without an owner only the button visuals change.
		if(owner != null)
			owner.SelectedLogNavi(selectedType);
	}
}
