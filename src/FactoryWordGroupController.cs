/*
 * Runs a quiz where the player picks the missing letter of an English word. ShowWord takes the
 * current word id from a list loaded by Refresh and blanks one letter. It fills five choice slots
 * with that letter plus four distractors, placing the answer at a random slot. Answer accepts one
 * tap per question, records correct answers, and then plays either a correct effect or a
 * five-second countdown; both end in Next, which advances index and runs ShowWord again. The
 * canAnswer flag is shared by Answer and ShowWord's delayed reveal, so a tap during the delays
 * keeps the question text and pronunciation hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FactoryWordGroupController : IxdaLixPartableBehaviour<ScreenFactoryController>
{
    public TextMesh japaneseText;

    public TextMesh englishText;

    public TextMesh pronunciationText;

    public TextMesh[] selectText;

    /// <summary>
    /// Word ids for the current level, read in order through index; reloaded by Refresh when
    /// missing or used up.
    /// </summary>
    private List<int> word;

    private int index;

    private bool canAnswer;

    private WordTest nowWord;

    /// <summary>
    /// Slot (0 to 4) holding the correct letter; Answer compares the tapped slot against it.
    /// </summary>
    private int answerPosition;

    public IxdaLixViewToggleButton toggle;

    public Sprite masterOn;

    public Sprite masterOff;

    public Sprite starOn;

    public Sprite starOff;

    public SpriteRenderer master;

    public SpriteRenderer star;

    /// <summary>
    /// Distractors come only from these lowercase letters.
    /// </summary>
    private string[] alphabetArray = new string[26]
    {
        "a",
        "b",
        "c",
        "d",
        "e",
        "f",
        "g",
        "h",
        "i",
        "j",
        "k",
        "l",
        "m",
        "n",
        "o",
        "p",
        "q",
        "r",
        "s",
        "t",
        "u",
        "v",
        "w",
        "x",
        "y",
        "z"
    };

    private List<string> selectCharactorList = new List<string>();

    /// <summary>
    /// -1 tells Refresh to read the level from the stored word level setting.
    /// </summary>
    private int nowLevel = -1;

    /// <summary>
    /// Null when the current word has no stored state yet; the master and star buttons then create
    /// one.
    /// </summary>
    private SegmentState state;

    /// <summary>
    /// Creates a fresh state if none exists, flips masterFlag between 0 and 1, updates the sprite
    /// to match, and saves on every press.
    /// </summary>
    public void ButtonMaster()
    {
        if (state == null)
        {
            state = SegmentStateDao.GetFreshState(EnumCategory.Word, nowWord.segmentId);
        }
        if (state.masterFlag == 0)
        {
            state.masterFlag = 1;
        }
        else
        {
            state.masterFlag = 0;
        }
        if (state.masterFlag == 1)
        {
            master.sprite = masterOn;
        }
        else
        {
            master.sprite = masterOff;
        }
        SegmentStateDao.GetInst().Put(state);
    }

    /// <summary>
    /// Works like ButtonMaster, but on starFlag and the star sprite.
    /// </summary>
    public void ButtonStar()
    {
        if (state == null)
        {
            state = SegmentStateDao.GetFreshState(EnumCategory.Word, nowWord.segmentId);
        }
        if (state.starFlag == 0)
        {
            state.starFlag = 1;
        }
        else
        {
            state.starFlag = 0;
        }
        if (state.starFlag == 1)
        {
            star.sprite = starOn;
        }
        else
        {
            star.sprite = starOff;
        }
        SegmentStateDao.GetInst().Put(state);
    }

    /// <summary>
    /// The loop assumes selectText has at least five entries.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < 5; i++)
        {
            selectText[i].text = string.Empty;
        }
        StartCoroutine(ShowWord());
        // Turning the toggle on shows the pronunciation only once a word is loaded; turning it off
        // clears the pronunciation.
        toggle.AddOnChangeToggleListner(delegate(bool isOn)
        {
            if (isOn)
            {
                if (nowWord != null)
                {
                    pronunciationText.text = nowWord.answerPronunciation;
                }
            }
            else
            {
                pronunciationText.text = string.Empty;
            }
        });
    }

    public void ShowNextQuestion()
    {
        StartCoroutine(ShowWord());
    }

    private IEnumerator ShowWord()
    {
        // Reloads when there is no list or index has passed its end; Refresh resets index to 0, so
        // the list starts over.
        if (this.word == null || this.word.Count <= this.index)
        {
            Refresh(this.nowLevel);
        }
        this.selectCharactorList.Clear();
        this.nowWord = WordTestDao.GetInst().Get(this.word[this.index]);
        this.state = SegmentStateDao.GetInst().Get(EnumCategory.Word, this.nowWord.segmentId);
        if (this.state != null && this.state.masterFlag == 1)
        {
            this.master.sprite = this.masterOn;
        }
        else
        {
            this.master.sprite = this.masterOff;
        }
        if (this.state != null && this.state.starFlag == 1)
        {
            this.star.sprite = this.starOn;
        }
        else
        {
            this.star.sprite = this.starOff;
        }
        this.japaneseText.text = this.nowWord.answerJp;
        // The position is chosen among letters with spaces removed; for "ice cream" the range is 0
        // to 7 over "icecream".
        int answerPos = Random.Range(0, this.nowWord.answer.Replace(" ", string.Empty).Length);
        string answerCharactor = this.nowWord.answer.Replace(" ", string.Empty).Substring(answerPos, 1);
        // Replace blanks every occurrence of the letter and is case-sensitive, so "apple" with "p"
        // becomes "a__le".
        string question = this.nowWord.answer.Replace(answerCharactor, "_");
        this.englishText.text = string.Empty;
        this.pronunciationText.text = string.Empty;
        // Draws until four distractors are found, rejecting the answer letter, letters already
        // chosen and any letter that appears in the word.
        while (this.selectCharactorList.Count < 4)
        {
            int missPos = Random.Range(0, this.alphabetArray.Length);
            string missCharactor = this.alphabetArray[missPos];
            if (!(answerCharactor == missCharactor) && !this.selectCharactorList.Contains(missCharactor) && !this.selectCharactorList.Contains(missCharactor.ToUpper()) && !this.nowWord.answer.Contains(missCharactor))
            {
                this.selectCharactorList.Add(missCharactor);
            }
        }
        // Random.Range with ints excludes the maximum, so the slot is 0 to 4; inserting there
        // shifts later distractors and gives five entries.
        this.answerPosition = Random.Range(0, 5);
        this.selectCharactorList.Insert(this.answerPosition, answerCharactor);
        for (int i = 0; i < this.selectCharactorList.Count; i++)
        {
            this.selectText[i].text = this.selectCharactorList[i];
        }
        // Set before the delays so that an answer given during them clears it and stops the
        // reveals below.
        this.canAnswer = true;
        yield return new WaitForSeconds(0.5f);
        if (this.canAnswer)
        {
            this.englishText.text = question;
            IxdaLixUtil.FadeZelo(this.englishText.gameObject);
            TweenFacade.FadeTo(this.englishText.gameObject, 0.5f, 1f);
            yield return new WaitForSeconds(0.8f);
            if (this.canAnswer)
            {
                IxdaLixUtil.FadeZelo(this.pronunciationText.gameObject);
                TweenFacade.FadeTo(this.pronunciationText.gameObject, 0.5f, 1f);
                // The pronunciation text is filled only when the FactoryPhone setting is on
                // (default true); the fade runs either way.
                if (IxdaLixUtil.GetBool("FactoryPhone", true))
                {
                    pronunciationText.text = this.nowWord.answerPronunciation;
                }
            }
        }
    }

    /// <summary>
    /// With the default -1, the stored setting plus one is used, so a stored 0 becomes level 1.
    /// </summary>
    public void Refresh(int level = -1)
    {
        if (level == -1)
        {
            level = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0) + 1;
        }
        this.nowLevel = level;
        this.word = WordTestDao.GetInst().GetForFactory(level, 100);
        this.index = 0;
    }

    private void Next()
    {
        this.index++;
        StartCoroutine(ShowWord());
    }

    /// <summary>
    /// Fades the correct effect in over 0.2 s, waits 0.5 s, starts the next question, then fades
    /// the effect out.
    /// </summary>
    private IEnumerator Con()
    {
        GameObject prefab = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectCorrectFactory");
        IxdaLixUtil.FadeZelo(prefab);
        TweenFacade.FadeTo(prefab, 0.2f, 1f);
        yield return new WaitForSeconds(0.5f);
        Next();
        TweenFacade.FadeTo(prefab, 0.2f, 0f);
    }

    /// <summary>
    /// Uses the five choice slots as a 5-to-1 countdown, one step per second, before moving to the
    /// next question about 5 s later.
    /// </summary>
    private IEnumerator WrongNext()
    {
        this.selectText[0].text = "5";
        yield return new WaitForSeconds(1f);
        this.selectText[1].text = "4";
        yield return new WaitForSeconds(1f);
        this.selectText[2].text = "3";
        yield return new WaitForSeconds(1f);
        this.selectText[3].text = "2";
        yield return new WaitForSeconds(1f);
        this.selectText[4].text = "1";
        yield return new WaitForSeconds(1f);
        Next();
    }

    /// <summary>
    /// Only the first tap per question counts; it shows the full answer and clears the choices
    /// before judging.
    /// </summary>
    private void Answer(int selectIndex)
    {
        if (this.canAnswer)
        {
            this.canAnswer = false;
            this.englishText.text = this.nowWord.answer;
            for (int i = 0; i < 5; i++)
            {
                this.selectText[i].text = string.Empty;
            }
            if (selectIndex == this.answerPosition)
            {
                StartCoroutine(Con());
                // Looks up the stored state again into a local variable, so the correct count is
                // saved without touching the state field.
                SegmentState state = SegmentStateDao.GetInst().Get(EnumCategory.Word, nowWord.segmentId);
                if (state == null)
                {
                    state = SegmentStateDao.GetFreshState(EnumCategory.Word, nowWord.segmentId);
                }
                state.correctCount++;
                SegmentStateDao.GetInst().Put(state);
                owner.Correct();
            }
            else
            {
                GameObject prefab = SingletonMonoBehaviour<EffectManager>.Instance.ShowHight("EffectsWrong");
                StartCoroutine(WrongNext());
                owner.Wrong();
            }
            // After either outcome the answer is spoken if the CurrentToggleTts flag is on
            // (default true).
            if (GameFlagDao.GetInst().GetFlag("CurrentToggleTts", true))
            {
                SelectionSound();
            }
        }
    }

    /// <summary>
    /// Sellect1 to Sellect5 map the five choice buttons to slots 0 to 4.
    /// </summary>
    public void Sellect1()
    {
        Answer(0);
    }

    public void Sellect2()
    {
        Answer(1);
    }

    public void Sellect3()
    {
        Answer(2);
    }

    public void Sellect4()
    {
        Answer(3);
    }

    public void Sellect5()
    {
        Answer(4);
    }

    public void SelectionSound()
    {
        SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(nowWord.answer);
    }

    public void FinishButton()
    {
        owner.Finish();
    }
}
