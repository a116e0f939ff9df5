/*
 * Holds the device's native screen size and applies the player's resolution and frame-rate choices
 * read from stored settings. Init must run first to capture the native size. ChangeResolution
 * scales that size to the chosen preset while keeping its aspect ratio. ChangeResolution is a
 * coroutine that, while time is running, covers the switch with a black overlay fade.
 */
using System.Collections;
using UnityEngine;

public static class PerformanceManager
{
    /// <summary>
    /// Native size captured by Init; it is zero until Init runs, and the scale division below
    /// depends on it.
    /// </summary>
    public static float originalWidth;

    public static float originalHeight;

    public static void Init()
    {
        PerformanceManager.originalWidth = (float)Screen.width;
        PerformanceManager.originalHeight = (float)Screen.height;
    }

    public static IEnumerator ChangeResolution(bool needFade = true)
    {
        float width = 720f;
        float height = 1280f;

        // Setting 0, or any unknown value, gives 720 × 1280; settings 1 and 2 give smaller
        // presets.
        int setting = IxdaLixPlayerPrefs.GetInt("ResolutionSettingBattle", 0);
        switch (setting)
        {
            case 0:
                width = 720f;
                height = 1280f;
                break;
            case 1:
                width = 512f;
                height = 910f;
                break;
            case 2:
                width = 256f;
                height = 455f;
                break;
            default:
                Debug.Log("error:" + setting);
                break;
        }


        float num;
        // Compares aspect ratios without dividing: if the preset is wider than the screen, width
        // is matched, otherwise height. For example, with a native 1080 × 2340 screen and the 720
        // × 1280 preset, 2340 × 720 exceeds 1080 × 1280, so the scale is 720 / 1080 and the result
        // is 720 × 1560.
        if (PerformanceManager.originalHeight * (width / 1f) > PerformanceManager.originalWidth * (height / 1f))
        {
            num = width / PerformanceManager.originalWidth;
        }
        else
        {
            num = height / PerformanceManager.originalHeight;
        }

        int width2 = (int)(PerformanceManager.originalWidth * num);
        int height2 = (int)(PerformanceManager.originalHeight * num);
        // With timeScale at zero, WaitForSeconds would never finish, so the change is applied at
        // once without the fade.
        if (Time.timeScale == 0f)
        {
            Screen.SetResolution(width2, height2, true);
        }
        else
        {
            var prefabObject = Resources.Load<GameObject>("Prefab/PartBlack");
            // Requires an object named Effect; the overlay is placed under it at local z −900.
            var parent = GameObject.Find("Effect");

            GameObject blackObj = GameObject.Instantiate(prefabObject);
            blackObj.transform.parent = parent.transform;
            blackObj.transform.localPosition = new Vector3(0f, 0f, -900f);
            blackObj.transform.localRotation = Quaternion.identity;
            blackObj.transform.localScale = new Vector3(1f, 1f, 1f);

            IxdaLixUtil.FadeZelo(blackObj);

            // Waits one frame after setting up the overlay before fading.
            yield return null;

            if (needFade)
            {
                ScreenFadeManager.FadeIn(blackObj, 0.3f);
                yield return new WaitForSeconds(0.3f);
            }

            Screen.SetResolution(width2, height2, true);
            // Gives the new resolution 0.3 seconds to settle behind the overlay before fading out.
            yield return new WaitForSeconds(0.3f);

            if (needFade)
            {
                ScreenFadeManager.FadeOut(blackObj, 0.3f);
                yield return new WaitForSeconds(0.3f);
            }

            GameObject.Destroy(blackObj);
        }
    }

    public static void ChangeLowPerformance()
    {
        // Values 0 to 4 map to 60, 30, 20, 15 and 10 frames per second. vSync is set for the first
        // two and turned off for the rest, and any other value leaves the settings as they are.
        int setting = IxdaLixPlayerPrefs.GetInt("FPSSettingMap", 0);
        switch (setting)
        {
            case 0:
                QualitySettings.vSyncCount = 1;
                Application.targetFrameRate = 60;
                break;
            case 1:
                QualitySettings.vSyncCount = 2;
                Application.targetFrameRate = 30;
                break;
            case 2:
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 20;
                break;
            case 3:
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 15;
                break;
            case 4:
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 10;
                break;
        }
    }

    public static void ChangeHighPerformance()
    {
        // Same table as ChangeLowPerformance, read from the FPSSettingBattle key instead of
        // FPSSettingMap.
        int setting = IxdaLixPlayerPrefs.GetInt("FPSSettingBattle", 0);
        switch (setting)
        {
            case 0:
                QualitySettings.vSyncCount = 1;
                Application.targetFrameRate = 60;
                break;
            case 1:
                QualitySettings.vSyncCount = 2;
                Application.targetFrameRate = 30;
                break;
            case 2:
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 20;
                break;
            case 3:
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 15;
                break;
            case 4:
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 10;
                break;
        }
    }
}
