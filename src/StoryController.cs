/*
 * Plays a story loaded by id as a list of entries, one per turn. Each turn types out Japanese text
 * and optionally English text with a second typewriter, sets the face icon, background and shape
 * sprites, and may speak the English line aloud. SetStory has to run first, since the buttons read
 * storyList and nowStory. A tap first completes the typing and then advances. Going past the last
 * entry, or skipping, marks the story done in StoryFlagDao and runs FinishStory, which removes the
 * popup and calls onFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StoryController : MonoBehaviour
{
    private DelegateList.OnFinish onFinish;

    private List<Story> storyList;

    /// <summary>
    /// Index of the shown entry in storyList.
    /// </summary>
    private int nowTurn;

    private SpriteRenderer back;

    private SpriteRenderer shape;

    /// <summary>
    /// Names of the last requested background and shape, so an unchanged sprite is not reloaded on
    /// the next turn.
    /// </summary>
    private string beforeBack;

    private string beforeShape;

    private SpriteRenderer kamishibai;

    public int storyId;

    private Story nowStory;

    /// <summary>
    /// True while the English group is visible. IsTweetFinished uses it to decide whether the
    /// English typewriter must finish too.
    /// </summary>
    private bool isEn;


    public void ButtonTrans()
    {
        // Switching to Japanese speaks again only under speech setting 1; switching to English
        // speaks unless the setting is 2. The choice is saved as StoryLanguageSetting for later
        // entries.
        if (isEn)
        {
            if (GameFlagDao.GetInst().GetInt("StorySpeakSetting", 0) == 1)
            {
                ButtonSpeak();
            }
            englishGroup.SetActive(false);
            logo.SetActive(true);
            GameFlagDao.GetInst().SetInt("StoryLanguageSetting", 0);
            isEn = false;
        }
        else
        {
            if (GameFlagDao.GetInst().GetInt("StorySpeakSetting", 0) != 2)
            {
                ButtonSpeak();
            }
            englishGroup.SetActive(true);
            logo.SetActive(false);
            isEn = true;
            GameFlagDao.GetInst().SetInt("StoryLanguageSetting", 1);
        }
    }

    public GameObject buttonTrans;

    public GameObject buttonSpeak;

    public GameObject textGJ;

    public SpriteRenderer icon;

    public EasyTextMeshTypeWritter typeWritter;

    public EasyTextMeshAutoBreaker autoBreaker;

    public GameObject englishText;
    public GameObject englishGroup;
    public GameObject logo;
    public SpriteRenderer iconEn;

    public GameObject backButton;

    void Awake()
    {
        back = transform.FindChild("PopUpStoryBack").GetComponent<SpriteRenderer>();
        shape = transform.FindChild("PopUpStoryShape").GetComponent<SpriteRenderer>();
        kamishibai = transform.FindChild("Kamishibai").GetComponent<SpriteRenderer>();

        gameObject.transform.SetLocalScaleX(0f);
        gameObject.transform.SetLocalScaleY(0f);


    }
    // Use this for initialization
    void Start()
    {

		IxdaLixUtil.FadeZelo (gameObject);

        TweenFacade.FadeTo(gameObject, 0.3f, 1f, null, null);
    }

	public void PartExploreNaviSetting(){
		SingletonMonoBehaviour <PopUpManager>.Instance.Save ();

		// The stack is saved so onClose can Pop back to this story. On close, the language is
		// re-read from the setting (English only when the entry has English text) and the text is
		// completed at once.
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp ("PopUpMenuStory", 1, false, true).GetComponent<PopUpMenuStoryController>().onClose = () =>{
			SingletonMonoBehaviour <PopUpManager>.Instance.Pop ();
			if (string.IsNullOrEmpty (nowStory.tweetEn) || GameFlagDao.GetInst ().GetInt ("StoryLanguageSetting", 0) == 0) {
				englishGroup.SetActive (false);
				logo.SetActive (true);
				isEn = false;
			} else {
				englishGroup.SetActive (true);
				logo.SetActive (false);
				isEn = true;
			}
            ShowTweetAtWance();
		};
	}



	public void ButtonStoryBack()
	{
		nowTurn--;

		// On the first entry the decrement is undone and nothing is redrawn.
		if (nowTurn == -1) {
			nowTurn = 0;
			return;
		} 
		else {
			nowStory = storyList [nowTurn];

			ShowStory (nowStory);
		}
	}
    public void ButtonStoryNext()
    {
        // A press while text is still typing only completes it; a press after typing is done
        // advances.
        if (IsTweetFinished())
        {
            nowTurn++;

            // Past the last entry, the story is marked done before finishing.
            if (nowTurn >= storyList.Count)
            {
                StoryFlagDao.GetInst().Done(storyId);
                FinishStory();
                return;
            }

            nowStory = storyList[nowTurn];
            ShowStory(nowStory);
        }
        else
        {
            ShowTweetAtWance();
        }
    }
    public void ButtonStorySkip()
    {
        StoryFlagDao.GetInst().Done(storyId);
        FinishStory();
        return;
    }

    public void SetStory(int storyId, DelegateList.OnFinish onFinish)
    {
        storyList = StoryDao.GetInst().Get(storyId);
        // A story id with no entry list calls onFinish at once and leaves the fields unchanged, so
        // no entry is shown.
        if (storyList == null)
        {
            if (onFinish != null)
            {
                onFinish();
            }
            return;
        }
        this.storyId = storyId;
        this.onFinish = onFinish;

        nowTurn = 0;

        nowStory = storyList[nowTurn];
        ShowStory(nowStory);
    }

    private void ShowStory(Story nowStory)
    {
		// Back is hidden on the first entry, matching ButtonStoryBack's lower bound of 0.
		if (nowTurn == 0) {
			backButton.SetActive(false);
		}
		else {
			backButton.SetActive(true);
		}
        //カードシーンはイメージが違うので、同一シーンの時はカードに書き換える
        if (nowStory.shape!=null && nowStory.shape.StartsWith("Card")&&nowStory.face=="Narration"){
            nowStory.face = nowStory.shape.Replace("Card","Icon");
        }

        if (nowStory.face.StartsWith("Card")){
            nowStory.face = nowStory.face.Replace("Card","Icon");
        }

		ShowTweet (nowStory.tweet, nowStory.tweetEn, nowStory.face);
        
		// English is shown only when the entry has English text and the saved language is not 0.
		// Speech restarts under the same setting rules as ButtonTrans.
		if (string.IsNullOrEmpty (nowStory.tweetEn) || GameFlagDao.GetInst ().GetInt ("StoryLanguageSetting", 0) == 0) {
			if(GameFlagDao.GetInst().GetInt("StorySpeakSetting", 0)==1){
				ButtonSpeak();
			}
			englishGroup.SetActive(false);
			logo.SetActive(true);
			isEn = false;

        } else {
			if(GameFlagDao.GetInst().GetInt("StorySpeakSetting", 0)!=2){
				ButtonSpeak();
			}
			englishGroup.SetActive(true);
			logo.SetActive(false);
			isEn = true;

		}
        if (string.IsNullOrEmpty(nowStory.tweetEn))
        {
            buttonSpeak.SetActive(false);
        }
        else
        {
            buttonSpeak.SetActive(true);
        }
        if (nowStory.background != beforeBack)
        {
            beforeBack = nowStory.background;
            // The callback leaves the background unchanged when the load returns null or back is
            // null.
            SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.StoryBack, nowStory.background, (Sprite sprite) =>
            {
                if (sprite != null && back != null)
                {
                    back.sprite = sprite;
                }
            });
        }

        if (nowStory.shape != beforeShape)
        {
            if (nowStory.shape != string.Empty && nowStory.shape != null)
            {
                // Card shapes and the three named scenes go to the shape renderer and clear the
                // kamishibai layer. Any other shape is drawn on the kamishibai layer after the
                // shape renderer is cleared.
                if (nowStory.shape.StartsWith("Card")
                    || nowStory.shape == "SceneHideo1"
                    || nowStory.shape == "SceneEiko1"
                    || nowStory.shape == "SceneOkoshin1")
                {
                    beforeShape = nowStory.shape;
                    SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Shape, string.Empty + nowStory.shape, (Sprite sprite) =>
                    {
                        if (sprite != null)
                        {
                            shape.sprite = sprite;
                        }
                    });
                    kamishibai.sprite = null;

                }
                else
                {
                    shape.sprite = null;
                    SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Shape, "" + nowStory.shape, (Sprite sprite) =>
                        {
                            if (sprite != null)
                            {
                                kamishibai.sprite = sprite;
                            }
                        });
                    beforeShape = nowStory.shape;
                }
            }
            else
            {
                // A null or empty shape clears both layers and resets the cache to empty.
                shape.sprite = null;
                kamishibai.sprite = null;
                beforeShape = string.Empty;
            }
        }

        SingletonMonoBehaviour<AdmobFacade>.Instance.Hide();

    }

	public void ButtonSpeak(){
		// Any running speech stops first; entries without English stay silent.
		TTSManager.StopSpeach ();
        if (string.IsNullOrEmpty(nowStory.tweetEn))
        {
            return;
        }
		StartCoroutine (SpeechCoroutine());
	}

	IEnumerator SpeechCoroutine(){
		// Speech waits until the loading effect is gone.
		while(SingletonMonoBehaviour<EffectManager>.Instance.isShownLoading()){
			yield return null;
		}


		
		float pitch = 0f;
		
		// Pitch depends on which of three name fragments the face contains, checked in this order,
		// with 1.0 otherwise.
		if(nowStory.face.Contains("Eiko")){pitch = 1.4f;}
		else if(nowStory.face.Contains("Hideo")){pitch=0.9f;}
		else if(nowStory.face.Contains("Okoshin")){pitch=0.7f;}
		else{pitch =1.0f;}

        // Text choice on iOS is iosSound, then enSound, then tweetEn; elsewhere it is enSound,
        // then tweetEn. Empty, "-" and "-0" count as absent, and the same two text replacements
        // apply to whichever text is chosen.
        if (IxdaLixUtil.GetOs() == "ios")
        {
            if (string.IsNullOrEmpty(nowStory.iosSound) || nowStory.iosSound=="-" || nowStory.iosSound=="-0")
            {
                if (string.IsNullOrEmpty(nowStory.enSound) || nowStory.enSound == "-" || nowStory.enSound=="-0")
                {
			        SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(nowStory.tweetEn.Replace("-Chara ", "-kara ").Replace("No..", "No .."), null, pitch);
                }
                else
                {
                    SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(nowStory.enSound.Replace("-Chara ", "-kara ").Replace("No..", "No .."), null, pitch);
                }
            }
            else
            {
                SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(nowStory.iosSound.Replace("-Chara ", "-kara ").Replace("No..", "No .."), null, pitch);
            }
        }
        else
        {
            if (string.IsNullOrEmpty(nowStory.enSound) || nowStory.enSound == "-" || nowStory.enSound == "-0")
            {
                SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(nowStory.tweetEn.Replace("-Chara ", "-kara ").Replace("No..", "No .."), null, pitch);
            }
            else
            {
                SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(nowStory.enSound.Replace("-Chara ", "-kara ").Replace("No..", "No .."), null, pitch);
            }
        }
	}

    public void OnClick()
    {
        if (IsTweetFinished())
        {
            nowTurn++;


            // Same flow as ButtonStoryNext, plus an analytics event when the story completes.
            if (nowTurn >= storyList.Count)
            {
                SingletonMonoBehaviour<AnalyticsFacade>.Instance.Click("Story", "Done");
                StoryFlagDao.GetInst().Done(storyId);
                FinishStory();
                return;
            }

            nowStory = storyList[nowTurn];
            ShowStory(nowStory);
        }
        else
        {
            ShowTweetAtWance();

        }

    }

    private void FinishStory()
    {
        // Colliders are disabled first so no further taps reach this popup while it closes.
        GameObjectExtention.SetAllChildColiderEnable(gameObject,false);
		TTSManager.StopSpeach ();

		//ストーリー説明ファイルを消す
		ConfirmStoryWordInfoController confirmComp = SingletonMonoBehaviour<ConfirmManager>.Instance.confirm.GetComponentInChildren<ConfirmStoryWordInfoController>();
		if (confirmComp!=null) {
			SingletonMonoBehaviour <ConfirmManager>.Instance.Dismiss(confirmComp.gameObject);
		}


        // Story 1088 ends with the end roll. The BGM stops with a fade time of 4, the screen
        // fades, and the main screen is hidden while the CanvasEndroll prefab plays. Afterwards
        // the screen returns, this popup is removed, and onFinish runs after one more fade.
        if (storyId == 1088)
        {
            SingletonMonoBehaviour<EasySoundManager>.Instance.fadeTime = 4;
            SingletonMonoBehaviour<EasySoundManager>.Instance.StopBgm();
            SingletonMonoBehaviour<EffectManager>.Instance.AddFade(3, () =>
            {
                SingletonMonoBehaviour<ScreenManager>.Instance.screen.gameObject.SetActive(false);
                Instantiate(Resources.Load<GameObject>("Prefab/CanvasEndroll")).GetComponent<EndrollController>().Show(() =>
                {
                    SingletonMonoBehaviour<ScreenManager>.Instance.screen.gameObject.SetActive(true);
                    Remove();
                    if (onFinish != null)
                    {
                        SingletonMonoBehaviour<EffectManager>.Instance.AddFade(1, () =>
                        {
                            onFinish();
                        });
                    }
                });
            });
        }
        else
        {
            // Clicks are blocked for the 0.3 second fade-out, with Remove named as the tween's end
            // callback. onFinish runs right away rather than after the fade.
            SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
			TweenFacade.FadeTo(gameObject, 0.3f, 0f, gameObject, "Remove");
            if (onFinish != null)
            {
                onFinish();
            }
            CoroutineCommon.CallWaitForSeconds(0.3f, () =>
            {
                SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
            });
        }
    }

    private void Remove()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
    }

    public void ShowTweet(string text, string enText, string faceFileName)
    {
        // Icon faces load through the sprite factory and fill both icons. Other faces load from
        // the Resources folder Sprite/Fase; an empty name or Narration leaves the English icon
        // empty.
        if (faceFileName.StartsWith("Icon"))
        {
            SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Icon, faceFileName, (Sprite sprite) =>
            {
                if (sprite != null)
                {
                    icon.GetComponent<SpriteRenderer>().sprite = sprite;
                    iconEn.sprite = sprite;
                }
            });
        }
        else
        {
            if (faceFileName == null || faceFileName == string.Empty)
            {
                icon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/Fase/Narration");
				iconEn.sprite = null;
            }
            else
            {
                Sprite sprite = Resources.Load<Sprite>("Sprite/Fase/" + faceFileName);
                icon.GetComponent<SpriteRenderer>().sprite = sprite;
				if(faceFileName == "Narration"){
					iconEn.sprite = null;
				}else{
					iconEn.sprite = sprite;
				}

            }
        }

        TextMesh textGJMesh = textGJ.GetComponent<TextMesh>();
        textGJMesh.text = text;

        // AutoBreak receives StartType as its callback, so typing begins after line breaking. The
        // English text below follows the same pattern.
        autoBreaker.AutoBreak(typeWritter.StartType);

		
        typeWritter.speedSec = 0.03f;

        if (string.IsNullOrEmpty(enText))
        {
            // Entries without English show a placeholder message in the English text.
            englishText.GetComponent<TextMesh>().text = "ただいま翻訳中です。\nアップデートにご期待ください！";
        }
        else
        {
            englishText.GetComponent<TextMesh>().text = enText;

        }
        
        englishText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak(englishText.GetComponent<EasyTextMeshTypeWritter>().StartType);
        englishText.GetComponent<EasyTextMeshTypeWritter>().speedSec = 0.02f;
    }

    public bool IsTweetFinished()
    {
        // With no English text or language setting 0, the Japanese typewriter alone decides. In
        // English mode, both typewriters must be done.
        if (string.IsNullOrEmpty(nowStory.tweetEn) || GameFlagDao.GetInst().GetInt("StoryLanguageSetting", 1) == 0)
        {
            if (typeWritter.IsTypeFinished())
            {
                return true;
            }
        }

        if (!isEn && typeWritter.IsTypeFinished())
        {
            return true;
        }
        else if (typeWritter.IsTypeFinished() && englishText.GetComponent<EasyTextMeshTypeWritter>().IsTypeFinished())
        {
            return true;
        }
        return false;
    }
    public void ShowTweetAtWance()
    {
        // Completes both texts at once, so the next tap counts as finished.
        typeWritter.ShowAll();
        englishText.GetComponent<EasyTextMeshTypeWritter>().ShowAll();
    }
}
