/*
 * Shows one card enlarged in a confirm dialog and offers two actions on it: opening a camera
 * canvas for that card and sharing it as a tweet. Show must run before either button is used,
 * because both actions read the card it stores.
 */
using UnityEngine;

public class ConfirmCardBigController : MonoBehaviour
{
    public GameObject anchorPartCard;
    private Card card;
    public GameObject cameraButton;
    public GameObject tweetButton;

    public void AnchorPartCardBig()
    {
        // Closes this enlarged view through the ConfirmManager that shows it.
        ConfirmManager.Instance.Dismiss(this.gameObject);
    }

    public void Show(Card card)
    {
        this.card = card;
        this.anchorPartCard.GetPartCompornent<PartCardController>().Show(card, null);
    }

    public void ButtonCamera()
    {
        Instantiate(Resources.Load<GameObject>("Prefab/CameraCanvas")).GetComponent<AsobiCameraController>().Show(card);
    }

    public void ButtonTwitter()
    {
        // Both buttons are hidden for the share call and shown again one frame later through
        // CoroutineCommon.
        tweetButton.SetActive(false);
        cameraButton.SetActive(false);
        EasyShare.Tweet(this.card.name + " #英語物語 ",true ,"CharactorBig",this.card.name);
        CoroutineCommon.CallWaitForOneFrame(() =>
        {
            tweetButton.SetActive(true);
            cameraButton.SetActive(true);
        });
    }

    void Start()
    {
        // The camera button is shown only when at least one webcam device is reported.
        if (WebCamTexture.devices.Length > 0)
        {
            // 有効化
            cameraButton.SetActive(true);
        }
        else
        {
            // 無効化
            cameraButton.SetActive(false);
        }
    }
}
