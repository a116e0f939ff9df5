/*
 * Wraps EasyTTSUtil. Start initialises the engine with a locale taken from the saved "TTS_LANG"
 * setting and the saved engine package. SendTextToSpeech cleans the text, splits it into sentence
 * chunks and queues each chunk with the saved volume and speed.
 */
using UnityEngine;

public class TTSManager : SingletonMonoBehaviour<TTSManager> {	

    void Start() {
		Init ();
	}

	public void Init() {
		SetLocale ();
	}

    public static void StopSpeach() {
        EasyTTSUtil.StopSpeech();
    }

	public static string GetEngineName() {
		string selectedPkgName = IxdaLixPlayerPrefs.GetString ("PREF_SELECTING_TTS_ENGINE_PKG", string.Empty);

		// An empty preference means no engine was chosen. Otherwise the package's index in the
		// package array picks the name at the same index in the name array.
		if (selectedPkgName == string.Empty) {
			return EasyTTSUtil.GetDefaultEngineName ();
		}

		string[] engingNameArray = EasyTTSUtil.GetEngineNameArray ();
		string[] enginePkgArray = EasyTTSUtil.GetEnginePkgArray ();
		for (int i = 0; i < enginePkgArray.Length; i++) {
			if (enginePkgArray [i] == selectedPkgName) {
				return engingNameArray [i];
			}
		}


		// The saved package is not in the current list, so the error is logged and the default
		// engine name is returned.
		Debug.LogError ( "not engingPkg:" + selectedPkgName);
		return EasyTTSUtil.GetDefaultEngineName ();
	}

	public static void SaveEngine(int i) {
		string[] enginePkgArray = EasyTTSUtil.GetEnginePkgArray ();
		// i must be a valid index into the package array or this line throws. After saving, the
		// engine is initialised again.
		string pkg = enginePkgArray [i];
        IxdaLixPlayerPrefs.SetString("PREF_SELECTING_TTS_ENGINE_PKG", pkg);
		SetLocale ();
	}
	
	public static void SetLocale() {
        int langId = IxdaLixPlayerPrefs.GetInt("TTS_LANG", 0);
        string currentLang = null;
        // 0US	1GB	2AU
        switch (langId) {
        case 0:    currentLang = "en-US";     break;
        case 1:    currentLang = "en-GB";     break;
        case 2:    currentLang = "en-AU";     break;
        default:
	        Debug.LogError("eeror" + langId);
            currentLang = "en-US";
            break;
        }
		string tmpTtsPkgName = IxdaLixPlayerPrefs.GetString ("PREF_SELECTING_TTS_ENGINE_PKG", string.Empty);
		// Without a saved package, null is passed as the engine package.
		if (tmpTtsPkgName == string.Empty) {
			EasyTTSUtil.Initialize ( currentLang, null );
		} else {
			EasyTTSUtil.Initialize ( currentLang , tmpTtsPkgName );
		}


    }

	public static int CountChar( string s, char c){
		// Counts occurrences by the length lost when c is removed: "a_b_" with '_' gives 4 - 2 =
		// 2.
		return s.Length - s.Replace(c.ToString(), string.Empty).Length;
	}


	/**
	 * 読み上げ
	 */
	public void SendTextToSpeech( string text, string answer = null, float pitch = 1.0f) {
        // Speech is on unless "TTS_ENABLE" is set false.
        if (!IxdaLixUtil.GetBool("TTS_ENABLE", true))
        {
            return;
        }

        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // Repeated until no pair is left, because one pass turns "!!!" into "!!".
        while ( text.Contains ( ",," )){
			text = text.Replace ( ",,", "," );
		}
		while ( text.Contains ( ".." )){
			text = text.Replace ( "..", "." );
		}
		while ( text.Contains ( "??" )){
			text = text.Replace ( "??", "?" );
		}
		while ( text.Contains ( "!!" )){
			text = text.Replace ( "!!", "!" );
		}

		// Brackets are stripped first so that ']' can mark sentence ends. It is added after every
		// '.', and after '!' or '?' only when a space follows, which the replacement consumes.
		// "Hi. Go! Ok" becomes "Hi.] Go!]Ok".
		text = text.Replace ( "\n", " " ).Replace("[",string.Empty).Replace("]",string.Empty).Replace("(",string.Empty).Replace(")",string.Empty)
            .Replace(".", ".]").Replace("! ", "!]").Replace("? ", "?]")
            .Replace("♪", string.Empty);

		string around = string.Empty;
		// Builds a run as long as the total underscore count, so "I ___ it" is replaced by the
		// answer or "bra bra bra". Split blanks such as "a_ b_" look for "__", find nothing and
		// stay.
		for(int i = 0 ; i <  CountChar(text, '_') ; i ++ ){
			around += "_";
		}
		if (around != string.Empty) {
			if (answer != null) {
				text = text.Replace (around, answer);
			} else {
				text = text.Replace (around, "bra bra bra");
			}
		}

	    // Only text that is exactly "A" is lowered.
	    if ( text.Equals("A")){
			text = "a";
		}
			
		string[] splitText =  text.Split (']');

		float speed = IxdaLixPlayerPrefs.GetFloat ("TTS_SPEED",0.5f);
		// Speed and volume have a floor of 0.1 but no upper limit.
		if (speed < 0.1f) {
			speed = 0.1f;
		}

		float volume = IxdaLixPlayerPrefs.GetFloat ("TTS_VOLUME",1.0f);
		if (volume < 0.1f) {
			volume = 0.1f;
		}
		foreach ( string sp in splitText ) {
			string tmpSp = sp;
			// Each test checks the untouched sp, so at most one leading character is removed.
			if ( sp.StartsWith(",")) {
				tmpSp = tmpSp.Substring(1);
			}
			if ( sp.StartsWith(".")) {
				tmpSp = tmpSp.Substring(1);
			}
			if ( sp.StartsWith("!")) {
				tmpSp = tmpSp.Substring(1);
			}
			if ( sp.StartsWith("?")) {
				tmpSp = tmpSp.Substring(1);
			}
			// Empty chunks are sent too: "Hi." splits into "Hi." and "".
			EasyTTSUtil.SpeechAdd (tmpSp , volume, speed, pitch);
		}

	}

	private void OnApplicationQuit() {
		EasyTTSUtil.Stop ();
	}
}
