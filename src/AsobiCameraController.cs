/*
 * Runs a card-viewing screen over a live camera feed. Show hides the main screen root and loads
 * the card's sprite, and ButtonBack restores that root, stops the camera and destroys this object.
 * Start, ChangeCamera and Load keep the webcam's device choice and its X/Y flips in step with
 * bools saved per camera. Update turns two touches into pinch scaling and one touch into rotation
 * of the card, while asobi holds off rotation, and CardMoveContoller's dragging, for a short time
 * after a pinch.
 */
#define CODE_ANALYSIS
using static DelegateList;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AsobiCameraController : MonoBehaviour {
    private float pinchStartLength = 0f;
    private float lotateStartX = 0f;
    public CardMoveContoller card;
    public WebCamController webCam;
    public GameObject changeButton;
    public GameObject buttonGroup;

    private bool isPinch = false;
    private bool isRotate = false;
    private Card cardModel;

    /// <summary>
    /// Set to 0.3 on every frame with two touches and reduced by deltaTime otherwise, so a positive
    /// value means a pinch ended under 0.3 s ago. At 60 fps that is about 18 frames.
    /// </summary>
    private float asobi = 0;

    public void ButtonBack() {
        SingletonMonoBehaviour<ScreenManager>.Instance.screen.transform.root.gameObject.SetActive(true);
        webCam.EndCam();
        GameObject.Destroy(this.gameObject);
    }

    public void Show(Card cardModel) {
        SingletonMonoBehaviour<ScreenManager>.Instance.screen.transform.root.gameObject.SetActive(false);
        this.cardModel = cardModel;
        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Card, "Card" + cardModel.id, (Sprite sprite) => {
            card.GetComponent<Image>().sprite = sprite;
        });
    }

    /// <summary>
    /// True selects the "C0" set of saved flip keys. It defaults to true and is inverted on each
    /// ChangeCamera.
    /// </summary>
    private bool isC0;

    private void Start() {
        changeButton.SetActive(webCam.CanChangeCamera());
        isC0 = IxdaLixUtil.GetBool("PK_CS_C", true);
        Debug.Log("isC0" + isC0);
        // The switch happens one frame later, and only when the saved choice is not the default
        // camera. The flips are applied after it.
        CoroutineCommon.CallWaitForOneFrame(() => {
            if (!isC0) {
                webCam.ChangeCamera();
            }
            Load();
        });
    }

    public void ChangeCamera() {
        webCam.ChangeCamera();
        isC0 = !isC0;
        IxdaLixUtil.SetBool("PK_CS_C", isC0);
        Load();
    }
    /// <summary>
    /// Flip state already applied to webCam. ChangeOrientX/Y only toggle a 180° turn, so Load calls
    /// them only when the saved value differs; otherwise the display and the flags would drift
    /// apart.
    /// </summary>
    private bool isX, isY;
    void Load() {
        bool tmpIsX, tmpIsY;
        if (isC0) {
            tmpIsX = IxdaLixUtil.GetBool("PK_CS_C0X", false);
            tmpIsY = IxdaLixUtil.GetBool("PK_CS_C0Y", false);
        } else {
            tmpIsX = IxdaLixUtil.GetBool("PK_CS_C1X", false);
            // For the second camera the Y flip defaults to on, unlike the first.
            tmpIsY = IxdaLixUtil.GetBool("PK_CS_C1Y", true);
        }

        if (isX != tmpIsX) {
            isX = tmpIsX;
            webCam.ChangeOrientX();
            Debug.Log("ChangeOrientX:" + tmpIsX);
        }
        if (isY != tmpIsY) {
            isY = tmpIsY;
            webCam.ChangeOrientY();
            Debug.Log("ChangeOrientY:" + tmpIsY);
        }
    }

    /// <summary>
    /// Toggles the flip and saves it under the key of whichever camera is active.
    /// </summary>
    public void ChangeOrientRightLeft() {
        webCam.ChangeOrientX();
        isX = !isX;
        if (isC0) {
            IxdaLixUtil.SetBool("PK_CS_C0X", isX);
        } else {
            IxdaLixUtil.SetBool("PK_CS_C1X", isX);
        }
    }

    public void ChangeOrientBackDown() {
        webCam.ChangeOrientY();
        isY = !isY;
        if (isC0) {
            IxdaLixUtil.SetBool("PK_CS_C0Y", isY);
        } else {
            IxdaLixUtil.SetBool("PK_CS_C1Y", isY);
        }
    }

    /// <summary>
    /// buttonGroup is hidden during the EasyShare.Tweet call and shown again one frame later.
    /// </summary>
    public void CameraButton() {
        buttonGroup.SetActive(false);
        EasyShare.Tweet(cardModel.name + " #英語物語", true, "camera", cardModel.name);
        CoroutineCommon.CallWaitForOneFrame(() => {
            buttonGroup.SetActive(true);
        });
    }

    public bool InAsobi() {
        if (asobi > 0) {
            return true;
        }
        return false;
    }

    private void Update() {
        if (Input.touchCount == 2) {
            // Store both touches.
            if (isPinch == false) {
                asobi = 0.3f;
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);
                card.OnBeginPinch();
                // Find the magnitude of the vector (the distance) between the touches in each frame.
                pinchStartLength = Vector2.Distance(touchZero.position, touchOne.position);
            } else {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float touchDeltaMag = Vector2.Distance(touchZero.position, touchOne.position);

                float tmp = touchDeltaMag / pinchStartLength;
                card.OnPinch(tmp);
            }
            isPinch = true;
        } else {
            isPinch = false;
            asobi -= Time.deltaTime;
        }

        // While asobi is positive, rotation is skipped and isRotate keeps its last value.
        if (asobi > 0) {
            return;
        }

        // One touch that is not dragging rotates the card. The touch's horizontal offset in pixels
        // from where it began is added as degrees: 50 px right gives +50°.
        if (Input.touchCount == 1 && !card.isDrag) {
            Debug.Log("aaa");
            if (isRotate) {
                card.OnRotate(Input.GetTouch(0).position.x - lotateStartX);
            } else {
                isRotate = true;
                lotateStartX = Input.GetTouch(0).position.x;
                card.OnBeginRotate();
            }
        } else {
            Debug.Log("bbb");
            isRotate = false;
        }
    }
}
