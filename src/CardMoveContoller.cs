/*
 * Moves, scales and rotates the card image. AsobiCameraController calls each Begin method to
 * capture a baseline and then sends values relative to it. Dragging comes from the UI event
 * interfaces and is ignored while asobi.InAsobi() is true. isDrag is read by that controller so
 * that a drag does not also rotate.
 */
#define CODE_ANALYSIS
using static DelegateList;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CardMoveContoller : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    private Vector2 beginPosition;
    private Vector3 originalPos;
    [HideInInspector]
    public bool isDrag = false;
    private Vector3 maxScale = new Vector3(3, 3, 3);
    private Vector3 minScale = new Vector3(0.1f, 0.1f, 0.1f);

    private Quaternion originalRotate;
    private Vector3 originalScale = Vector3.one;

    public AsobiCameraController asobi;

    public void OnBeginPinch() {
        originalScale = transform.localScale;
    }

    /// <summary>
    /// Only x is checked against the limits, and the clamp replaces the whole vector. A scale of 2
    /// times 2 gives 4, which becomes maxScale (3,3,3).
    /// </summary>
    public void OnPinch(float value) {
        Vector3 tmp = originalScale * value;
        if (tmp.x > 3) {
            tmp = maxScale;
        } else if (tmp.x < 0.1) {
            tmp = minScale;
        }
        transform.localScale = tmp;
    }

    public void OnBeginRotate() {
        originalRotate = transform.localRotation;
    }

    public void OnRotate(float value) {
        // Keeps only the z angle: the baseline z plus value degrees, with x and y set to 0.
        transform.localRotation = Quaternion.Euler(0,0,originalRotate.eulerAngles.z + (value));
    }

    public void OnBeginDrag(PointerEventData eventData) {
        if (asobi.InAsobi()) {
            return;
        }
        isDrag = true;
        beginPosition = eventData.position;
        originalPos = transform.position;
    }

    public void OnDrag(PointerEventData eventData) {
        if (asobi.InAsobi()) {
            return;
        }
        if (isDrag == false) {
            return;
        }
        // The pointer's screen-pixel offset from the drag start is added to the starting world
        // position, and z is kept.
        transform.position = new Vector3(originalPos.x + (eventData.position.x - beginPosition.x),
                                           originalPos.y + (eventData.position.y - beginPosition.y),
                                           originalPos.z);
    }

    /// <summary>
    /// Runs even during asobi, so isDrag is always cleared when a drag ends.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData) {
        isDrag = false;
    }
}
