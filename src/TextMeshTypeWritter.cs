/*
 * Reveals a TextMesh's text one character at a time. StartType takes the current text as the
 * target, optionally rewrapping it, and clears the mesh. Update then shows a prefix whose length
 * grows with elapsed time divided by speedSec. When the whole text is out, ShowAllText shows it in
 * full and marks it finished, then either restarts after loopInterval (autoLoop) or calls
 * onFinish. The renderer stays off from Awake until StartType runs.
 */
using System.Text;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TextMesh))]
public class TextMeshTypeWritter : MonoBehaviour
{
    /// <summary>
    /// Seconds per character.
    /// </summary>
    public float speedSec = 0.1f;
    public bool autoStart = true;
    public bool autoLoop = false;

    /// <summary>
    /// Update advances the text only while this is true.
    /// </summary>
    public bool onTyping = false;
    public int textLength = 0;
    public int nowLength = 0;
    public bool isTypeFinished = false;
    /// <summary>
    /// Goes up by one each time a full text is shown.
    /// </summary>
    public int loopCount = 0;
    public bool autoLineBreak;
    /// <summary>
    /// Line length limit in characters for wrapping, also used as a UTF-8 byte limit for a single
    /// word.
    /// </summary>
    public int autoLineBreakMax;

    public float loopInterval = 1f;

    TextMesh textMesh = null;
    string originalText = null;

    float timeFromStart = 0;

    void Awake()
    {
        this.textMesh = this.GetComponent<TextMesh>();

        // 始まり時点でEnabledはfalseに設定しておく。startの前にRendererが変わると怖いので。
        this.GetComponent<Renderer>().enabled = false;
    }

    //文字の打ち込みが終わったときの処理
    public DelegateList.OnFinish onFinish;

    // Use this for initialization
    void Start()
    {
        if (this.autoStart)
        {
            StartType();
        }
    }

    public bool IsTypeFinished()
    {
        return this.isTypeFinished;
    }

    public void StopType()
    {
        this.onTyping = false;
    }
	
	[SerializeField]
	public bool autoFinish = false;

    public void StartType()
    {
        // 全部表示するものを確保しておく
        this.originalText = this.textMesh.text;
    	
		if(autoLineBreak)
		{
			int lineLength = 0;
		    // Splits on both full-width and ASCII spaces, then rebuilds the text word by word.
		    string[] words = originalText.Split('　',' ');
		    originalText=string.Empty;

		    Encoding sjis = Encoding.GetEncoding("UTF-8");
		    foreach (var word in words)
			{
			    // Line length is counted in characters. A word that would push the line past the
			    // limit starts a new line, except at the very start; a word that fits, the first
			    // one included, is preceded by a space.
			    lineLength += word.Length;
			    if (lineLength > autoLineBreakMax)
		    	{
			        lineLength = word.Length;
			        if(originalText != string.Empty)
			        {
			        	originalText += "\n";
			        }
			    }
			    else
			    {
			        originalText += " ";
			    }
			    var str = word;
	            // A word over the limit in UTF-8 bytes is cut into chunks of 3/5 of the limit in
	            // characters, at least 1, each followed by a line break. For example, a limit of
	            // 20 gives chunks of 12 characters.
	            while (sjis.GetByteCount(str) > autoLineBreakMax)
	            {
	                // Integer math: the limit is multiplied by 3 before dividing by 5, so a limit
	                // of 1 gives 3 / 5 = 0, which Max raises to 1.
	                int str_sl = Mathf.Max(1, (autoLineBreakMax * 3) / 5);
		            if (str_sl > str.Length)
		            {
		                str_sl = str.Length;
		            }
		            var s = str.Substring(0, str_sl);        		
				    originalText += s;
				    originalText += "\n";
				    str = str.Substring(str_sl);
				    lineLength = sjis.GetByteCount(str);
	          	}

	            // The first 。, ？ and ！ left in the word, checked in that order, each end a line,
	            // and the line length is reset to the characters that remain.
	            if (str.Contains("。"))
	            {
	                int n = str.IndexOf("。");
				    originalText += str.Substring(0, n + 1);
				    originalText += "\n";
				    str = str.Substring(n + 1);
				    lineLength = str.Length;
				}

	            if (str.Contains("？"))
	            {
	                int n = str.IndexOf("？");
				    originalText += str.Substring(0, n + 1);
				    originalText += "\n";
				    str = str.Substring(n + 1);
				    lineLength = str.Length;
				}

	            if (str.Contains("！"))
	            {
	                int n = str.IndexOf("！");
				    originalText += str.Substring(0, n + 1);
				    originalText += "\n";
				    str = str.Substring(n + 1);
				    lineLength = str.Length;
				}
			    originalText += str;
			}
		}
		
		
		
		this.textLength = this.originalText.Length;

		this.textMesh.text = string.Empty;

        this.GetComponent<Renderer>().enabled = true;

		this.onTyping = true;

		this.timeFromStart = 0;
		this.nowLength = 0;
		this.isTypeFinished = false;
		
		if(autoFinish)
		{
			// autoFinish shows the whole text at once, which also triggers the loop or onFinish.
			ShowAllText();
		}
	}
	
	
	 
    // Update is called once per frame
    void Update()
    {
        if (!this.onTyping)
        {
            return;
        }


        this.timeFromStart += Time.deltaTime;

        // Characters due so far, rounded down; for example 0.35 s at 0.1 s per character gives 3.
        int len = (int)(this.timeFromStart / this.speedSec);
		// An empty text reaches this branch on the first Update and finishes at once.
		if (len >= this.textLength)  //最後まで表示しきっている　＝＞　次に行く
		{
            this.ShowAllText();
		}
        else if (len > this.nowLength)
        {
            this.nowLength = len;
			this.textMesh.text = this.originalText.Substring(0, len);
        }
		    
    }

    //まだ終わっていなくても文章を全て表示して,最後に出力して
    public void ShowAll()
    {
        this.ShowAllText();
    }
	

    private void ShowAllText()
    {
        this.textMesh.text = this.originalText;
        this.nowLength = this.textLength;
        this.onTyping = false;
        this.isTypeFinished = true;
        this.loopCount++;

        if (this.autoLoop)
        {
            // With autoLoop on, onFinish is never called; the restart happens after loopInterval.
            StartCoroutine(this.Loop());
        }
        else if(this.onFinish != null)
        {
            this.onFinish();
        }
    }

    private IEnumerator Loop()
    {
        yield return new WaitForSeconds(this.loopInterval);
        StartType();
    }
}
