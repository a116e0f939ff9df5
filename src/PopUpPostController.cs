/*
 * Handles the post popup's buttons: back to the village screen, a support mail draft, the question
 * and survey forms, and the market page from MyConst.
 */
using UnityEngine;

public class PopUpPostController : MonoBehaviour
{
    public void CloseButton()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenVillage", null, false);
    }

    public void ButtonAsk()
    {
        string to = "support@mail.example";
        // The subject is already percent-encoded; the body joins the user id, the escaped OS
        // string and the version code.
        string subject = "inquery%20of%20English%20Story";
        string str = "userId_" + UserInfoDao.GetInst().userId 
            + "OS_" + WWW.EscapeURL(SystemInfo.operatingSystem)
            + "_Ver_" + EasyBundleInfoUtil.GetVersionCode();

        Application.OpenURL("mailto:" + to + "?subject=" + subject + "&body=" + str);
    }

    public void ButtonQuestion()
    {
        Application.OpenURL("https://docs.google.com/forms/d/QUESTION_FORM_ID/edit");
    }

    public void ButtonSurvey()
    {
        // Any OS value other than the two recognised ones is labelled iOS.
        string os = IxdaLixUtil.GetOs();
        if (os == "android")
        {
            os = "Android(Google+Play)";
        }
        else if (os == "amazon")
        {
            os = "Android(Amazon)";
        }
        else
        {
            os = "iOS";
        }

        // Prefills the survey with the platform, OS, version, player level and the escaped name of
        // the furthest reached province.
        Application.OpenURL("https://docs.google.com/forms/d/SURVEY_FORM_ID/viewform?entry.1986490942=" 
            + os + "&entry.790551377=" 
            + WWW.EscapeURL(SystemInfo.operatingSystem) + "&entry.83315550="
            + EasyBundleInfoUtil.GetVersionCode() + "&entry.2042258807="
            + UserInfoDao.GetInst().lv + "&entry.1442310161="
            + WWW.EscapeURL(ProvinceDao.GetInst().Get((EnumProvince)ProvinceDao.GetInst().GetReachedStage()).nameJp) + string.Empty);
    }

    public void ButtonReview()
    {
        Application.OpenURL(MyConst.GetMarket());
    }
}
