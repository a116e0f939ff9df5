/*
 * Drives a speech balloon: a face icon plus text on the child "PartTweetText", wrapped by
 * EasyTextMeshAutoBreaker and typed out by EasyTextMeshTypeWritter. Three entry points fill it: an
 * endless stream of random tweets of one type, a single random tweet, or a given text with a
 * chosen face. Each one hands typeWritter.StartType to AutoBreak as the step that follows the
 * wrap.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// つぶやき表示コントローラ
/// </summary>
public class TweetController : IxdaLixPartableBehaviour<MonoBehaviour>
{
    System.Random random = new System.Random();

    private GameObject faseGJ;
    private GameObject textGJ;
    public SpriteRenderer icon;

    private EasyTextMeshTypeWritter typeWritter;
    private EasyTextMeshAutoBreaker autoBreaker;
    
    private List<Tweet> tweetList;
    
    public float intervalSec;
    public Sprite cardBackFace;
    
    private void Awake()
    {
        // Awake needs a child named "PartTweetText" that carries both components, since every
        // other method uses these fields.
        textGJ = this.transform.FindChild("PartTweetText").gameObject;

        typeWritter = textGJ.GetComponent<EasyTextMeshTypeWritter>();
        autoBreaker = textGJ.GetComponent<EasyTextMeshAutoBreaker>();

    }

    public void SetRandomeTweet(string type, float intervalSec = 10f, float tweetSpeed = 0.07f)
    {
        // The tweet list is looked up by type, and the coroutine below picks random entries from
        // it.
        tweetList = TweetDao.GetInst().GetList(type);
        this.intervalSec = intervalSec;
        this.typeWritter.speedSec = tweetSpeed;

        StartCoroutine(StartRundomTweet());
        // The random modes always show this fixed face.
        this.icon.sprite = Resources.Load<Sprite>("Sprite/Fase/OkoshinShout");
    }
    
    public void SetRandomTweetOneTime(string type, float intervalSec = 1f, float tweetSpeed = 0.04f)
    {
        tweetList = TweetDao.GetInst().GetList(type);

        // A null list logs a message and leaves the balloon unchanged.
        if (tweetList == null)
        {
            Debug.Log("tweetList is null");
            return;
        }

        this.intervalSec = intervalSec;
        this.typeWritter.speedSec = tweetSpeed;

        // Picks a random index from 0 up to Count - 1.
        textGJ.GetComponent<TextMesh>().text = tweetList[random.Next(tweetList.Count)].text;
        textGJ.GetComponent<TextMesh>().lineSpacing = 1.6f;
        // Japanese layout: line spacing 1.6 and local Y 166, the same values ShowTweet uses for
        // text that is not English.
        textGJ.transform.SetLocalPositionY(166f);
        textGJ.GetComponent<TextMesh>().characterSize = 8f;
        autoBreaker.AutoBreak(typeWritter.StartType);
        this.icon.sprite = Resources.Load<Sprite>("Sprite/Fase/OkoshinShout");
    }

    private IEnumerator StartRundomTweet()
    {
        // Each frame the loop checks whether typing has finished; if it has, a new random tweet is
        // started.
        while (this.gameObject != null)
        {
            if (IsTweetFinished())
            {
                textGJ.GetComponent<TextMesh>().text = tweetList[random.Next(tweetList.Count)].text;
                textGJ.GetComponent<TextMesh>().lineSpacing = 1.6f;
                textGJ.transform.SetLocalPositionY(166f);
                textGJ.GetComponent<TextMesh>().characterSize = 8f;
                autoBreaker.AutoBreak(typeWritter.StartType);

                // 指定秒待ち
                yield return new WaitForSeconds(intervalSec);
            }
            
            yield return null;
        }
    }

    public void ShowTweet(string text, string faceFileName, float tweetSpeed = 0.07f , bool isEnglish = false)
    {
        // faceFileNameに"Icon"が入っていたらアイコン取りに行く。

        if (faceFileName != null && faceFileName.StartsWith("Icon"))
        {
            SpriteFactoryFacade.Instance.LoadSprite(EnumSpriteType.Icon, faceFileName, sprite =>
            {
                if (sprite != null)
                {
                    this.icon.sprite = sprite;
                }
            });
        }
        else if(faceFileName == null || faceFileName == string.Empty)
        {
            this.icon.sprite = Resources.Load<Sprite>("Sprite/Fase/Narration");
        }
        else
        {
            this.icon.sprite = Resources.Load<Sprite>("Sprite/Fase/" + faceFileName);
        }

        textGJ.GetComponent<TextMesh>().text = text;
        // English text gets line spacing 1 and local Y 194; other text gets 1.6 and 166. The
        // character size is 8 in both cases.
        if (isEnglish)
        {
            textGJ.GetComponent<TextMesh>().lineSpacing = 1f;
            textGJ.transform.SetLocalPositionY(194f);
            textGJ.GetComponent<TextMesh>().characterSize = 8f;

        }
        else
        {
            textGJ.GetComponent<TextMesh>().lineSpacing = 1.6f;
            textGJ.transform.SetLocalPositionY(166f);
            textGJ.GetComponent<TextMesh>().characterSize = 8f;
        }
        autoBreaker.AutoBreak(typeWritter.StartType);
        // The typing speed is set after the AutoBreak call, not before.
        this.typeWritter.speedSec = tweetSpeed;
    }

    /// <summary>
    /// メッセージ出しきったか
    /// </summary>
    public bool IsTweetFinished()
    {
        // Delegates to the typewriter's finished flag, which is set once the whole text is shown.
        if (typeWritter.IsTypeFinished())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void ShowTweetAtWance()
    {
        // Skips the rest of the typing and shows the full text at once.
        typeWritter.ShowAll();
    }
}
