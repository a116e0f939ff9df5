namespace ExitGames.UtilityScripts {
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

	/// <summary>
	/// Workaround for Unitys scrollrect and buttons: when pressing and dragging a button, this object will let the scrollrect catch the input and the button won't execute.
	/// </summary>
	/// <remarks>
	/// This is a limited implementation (only the onClick of Unity UI buttons is covered), so you might have to come up with a better solution.
	/// </remarks>
    public class ButtonInsideScrollList : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
        // Required when Using ScrollRect component
        private ScrollRect scrollRect;

        // When Pressed
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) {
            // scrollRect is looked up only in Start, so with no ScrollRect parent it stays null
            // and presses pass straight to the button.
            if(this.scrollRect != null) {
                // Velocity is zeroed before disabling so the list does not keep coasting under the
                // pressed button.
                this.scrollRect.StopMovement();
                this.scrollRect.enabled = false;
            }
        }

        // When Let go
        void IPointerUpHandler.OnPointerUp(PointerEventData eventData) {
            // The enabled check skips re-enabling when something else already turned the scroll
            // rect back on.
            if(this.scrollRect != null && this.scrollRect.enabled == false) {
                this.scrollRect.enabled = true;
            }
        }

        // Use this for initialization
        void Start() {
            // Required when Using ScrollRect component
            this.scrollRect = this.GetComponentInParent<ScrollRect>();
        }
    }
}
