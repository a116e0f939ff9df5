/*
 * Shows one selectable row with a title, a filtered count and a total count, and runs the stored
 * callback when Back is reached.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PartPreparationSelectRecordController : MonoBehaviour
{
		public TextMesh titleText;

		public TextMesh masterText;

		public TextMesh amountText;

		public BoxCollider backCollider;

		private Action onSelect;

		public void Show(string title, int master, int amount, Action onSelect, bool isQuestion = false)
		{
				this.titleText.text = title;
				this.masterText.text = master + string.Empty;
				this.amountText.text = amount + string.Empty;
				this.onSelect = onSelect;

				// In question mode a row whose filtered count is zero gets its collider turned
				// off, so it cannot be tapped.
				if (isQuestion && master == 0) {
						backCollider.enabled = false;
				} else {
						backCollider.enabled = true;
				}
		}

		private void Back()
		{
				if (this.onSelect != null) {
						this.onSelect();
				}
		}
}
