/*
 * Swaps the color of a UI Text between NormalColor and HoverColor as the pointer enters and leaves
 * it.
 */
namespace ExitGames.UtilityScripts {
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    [RequireComponent(typeof(Text))]
    public class TextButtonTransition : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        /// <summary>
        /// Fetched in Awake from the Text component that RequireComponent keeps on this object, so
        /// the pointer handlers can use it.
        /// </summary>
        Text _text;
        public Color NormalColor = Color.white;
        public Color HoverColor = Color.black;

        public void Awake() {
            _text = GetComponent<Text>();
        }

        public void OnPointerEnter(PointerEventData eventData) {
            _text.color = HoverColor;
        }

        public void OnPointerExit(PointerEventData eventData) {
            _text.color = NormalColor;
        }
    }
}
