/*
 * Owns the WebCamTexture shown on this object's RawImage. Awake caches the device list, and Start
 * turns the image -90° on iPhone and Android and opens device 0. ChangeCamera cycles through
 * devices and restarts the texture. ChangeOrientX and ChangeOrientY add a 180° turn about y or x,
 * so calling either one twice restores the view. EndCam stops the feed.
 */
#define CODE_ANALYSIS
using static DelegateList;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WebCamController : MonoBehaviour {
    public int Width = 1920;          // カメラ解像度　幅
    public int Height = 1080;         // カメラ解像度　高さ
    public int FPS = 30;              // カメラの更新速度

    private WebCamTexture webcamTexture;
    private int nowNo = 0;
    private WebCamDevice[] devices;

    /// <summary>
    /// Wraps the index: with two devices it goes 0, 1, 0. With one device nothing changes.
    /// </summary>
    public void ChangeCamera() {
        if (devices.Length > 1) {
            nowNo++;
            if (nowNo >= devices.Length) {
                nowNo = 0;
            }
            InitCamera(nowNo);
        }
    }

    public void ChangeOrientX() {
        Vector3 tmp = transform.localRotation.eulerAngles;
        transform.localRotation = Quaternion.Euler(tmp.x, tmp.y - 180, tmp.z);
    }

    public void ChangeOrientY() {
        Vector3 tmp = transform.localRotation.eulerAngles;
        transform.localRotation = Quaternion.Euler(tmp.x - 180, tmp.y, tmp.z);
    }

    public bool CanChangeCamera() {
        Debug.Log("devices.Length" + devices.Length);
        if (devices.Length > 1) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any running texture is stopped before a new one is made. With no devices it logs and
    /// returns, leaving webcamTexture as it was.
    /// </summary>
    public void InitCamera(int no = 0) {
        nowNo = no;//カメラ設定
        if (webcamTexture != null) {
            webcamTexture.Stop();
        }
        if (devices.Length > 0) {
            for (int i = 0; i < devices.Length; i++) {
                Debug.Log(devices[i].name);
            }

            webcamTexture = new WebCamTexture(devices[no].name, Width, Height);//カメラ起動
            GetComponent<RawImage>().texture = webcamTexture;
            webcamTexture.Play();

        } else {
            Debug.Log("Webカメラが検出できませんでした");
            return;
        }
    }

    /// <summary>
    /// Caching devices in Awake means they are set before Start-time callers such as
    /// CanChangeCamera read them.
    /// </summary>
    void Awake() {
        devices = WebCamTexture.devices;
    }

    void Start() {
        Vector3 tmp = transform.localRotation.eulerAngles;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            transform.localRotation = Quaternion.Euler(tmp.x, tmp.y, tmp.z - 90);
        }
        InitCamera();
    }

    public void EndCam() {
        if (webcamTexture != null) {
            webcamTexture.Stop();
        }
    }
}
