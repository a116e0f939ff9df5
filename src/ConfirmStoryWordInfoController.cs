/*
 * Shows a popup with the meaning of a tapped word. It strips punctuation from the word, looks it
 * up through two chained HTTP requests to an online English–Japanese dictionary, highlights the
 * word in red in its source text mesh, and animates the popup out from the tapped rectangle. Show
 * must run first, since it sets the target word, rectangle and text mesh that the search, copy and
 * close buttons use. ReadXML parses the search reply and, for each item id found, requests that
 * entry and writes its body text into the meaning field.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

public class ConfirmStoryWordInfoController : MonoBehaviour
{		
	public TextMesh word;
	public TextMesh meaning;

	private string target;
	private Rect rect;
	private Action onClose;
	private TextMesh textMesh;

	/// <summary>
	/// For example, a tapped token such as "Hello!" becomes Hello, which is both displayed and
	/// searched for.
	/// </summary>
	public void Show (string wordText, Rect rect, TextMesh textMesh)
	{
		//文末記号を消去した単語を取得
		wordText = wordText.Replace ("\"", string.Empty).
			Replace ("(", string.Empty).
			Replace (")", string.Empty).
			Replace (".", string.Empty).
			Replace ("!", string.Empty).
			Replace ("?", string.Empty).
			Replace (",", string.Empty);

		//色を変えるために必要
		this.textMesh = textMesh;

		//攻撃元の位置
		this.rect = rect;

		//単語欄
		word.text = wordText;

		// 検索用
		this.target = wordText;
		// Web検索
		string url = "http://public.dejizo.jp/NetDicV09.asmx/SearchDicItemLite?Dic=EJdict&Word=" + wordText + "&Scope=HEADWORD&Match=EXACT&Merge=AND&Prof=XHTML&PageSize=1&PageIndex=0";

		// The callback gets a success flag and the response body; on failure the meaning field
		// shows an error and nothing is parsed.
		SingletonMonoBehaviour<NetWorkManager>.Instance.Get (url, (success, result) => {

			if (success) {
				ReadXML (result);
			} else {
				meaning.text = "error:通信に失敗しました。";
			}
		});

		//選択肢内での単語の色を変える
		textMesh.text = textMesh.text.Replace ("<color=red>", string.Empty);
		textMesh.text = textMesh.text.Replace ("</color>", string.Empty);
		// Runs after the old tags are removed, so only the current word is marked; Replace wraps
		// every occurrence of it in the text.
		textMesh.text = textMesh.text.Replace (wordText, "<color=red>" + wordText + "</color>");

		//スケール初期化
		transform.localScale = new Vector3 (0, 0, transform.position.z);

		//攻撃元基準での位置に合わせる
		var pos = SingletonMonoBehaviour<ConfirmManager>.Instance.confirm.transform.InverseTransformPoint ((rect.x + rect.width / 2), rect.y, 0);

		// The converted point is shifted by fixed amounts, and x is then clamped to -120..120; for
		// example, a pos.x of 600 gives 240, which is clamped to 120.
		float xx = pos.x - 360;
		float yy = pos.y - 640 - 180;

		//x座標は傾けた分位置を調整
		if (xx < -120) {
			xx = -120;
		} else if (xx > 120) {
			xx = 120;
		}

		// Only the clamped x follows the tap; the popup's local y is always 250.
		transform.localPosition = new Vector3 (xx, 250, 0);

		//以下見た目の調整
		iTween.FadeFrom (gameObject, new Hashtable { { "alpha", 0 }, { "time", 0.3f } });

		// Scale was set to zero above, so this grows the popup to full size while MoveFrom below
		// slides it in from the centre of the tapped rectangle.
		iTween.ScaleTo (gameObject, new Hashtable { { "x", 1 },
			{ "y", 1 },
			{ "z", 1 },
			{ "time", 0.5f },
			{ "easeType", "easeOutQuint" }
		});
        
		iTween.MoveFrom (gameObject, new Hashtable { { "x", (rect.x + rect.width / 2) },
			{ "y", rect.y - rect.height / 2 },
			{ "time", 0.5f },
			{ "easeType", "easeOutQuint" }
		});

		SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech (wordText, null);
	}

	//検索ボタン処理
	public void SearchButton ()
	{
		StudyLogic.OpenDictionary (target, gameObject);
	}

	//クリップボードコピー用
	public void CopyButton ()
	{
		string toastText;
		try {
			//クリップボードにコピー
			UniClipboard.SetText (target);
			toastText = "クリップボードにコピーしました。";
		} catch (Exception) {
			toastText = "コピーできない端末のようです";
		}

		// The toast goes through Android's Java API on the activity's UI thread, as Android
		// widgets require; its message depends on whether the clipboard call threw.
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaObject context = activity.Call<AndroidJavaObject> ("getApplicationContext");                      
		activity.Call ("runOnUiThread", new AndroidJavaRunnable (() => {
			AndroidJavaClass toast = new AndroidJavaClass ("android.widget.Toast");
			AndroidJavaObject toastObject = toast.CallStatic<AndroidJavaObject>
                                    ("makeText", context, toastText, toast.GetStatic<int> ("LENGTH_SHORT"));
			toastObject.Call ("show");
		}));
	}

	//閉じるボタン処理
	public void CloseButton ()
	{
		//以下見た目の調整
		iTween.FadeTo (gameObject, new Hashtable { { "alpha", 1 }, { "time", 0.3f } });

		iTween.ScaleTo (gameObject, new Hashtable { { "x", 0 },
			{ "y", 0 },
			{ "z", 0 },
			{ "time", 0.5f },
			{ "easeType", "easeOutQuint" }
		});

		iTween.MoveTo (gameObject, new Hashtable { { "x", rect.x },
			{ "y", rect.y },  
			{ "time", 0.5f },
			{ "easeType", "easeOutQuint" }
		});

		//body部分への色戻し
		if (textMesh != null) {
			// textMesh is null until Show has run, hence the check.
			textMesh.text = textMesh.text.Replace ("<color=red>", string.Empty);
			textMesh.text = textMesh.text.Replace ("</color>", string.Empty);
		}
	}

	//XMLを読み込んで表示する
	private void ReadXML (string xml)
	{
		//解析のオブジェクト
		XmlDocument xmlDoc = new XmlDocument ();
		// A null resolver keeps the parser from fetching external DTDs or entities named in the
		// reply.
		xmlDoc.XmlResolver = null;
		//解析対象のXMLファイルを読み込む
		xmlDoc.LoadXml (xml);

		// Each ItemID element in the search reply identifies one dictionary entry to fetch next.
		XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName ("ItemID");

		//1つも要素がなかったらエラー
		if (xmlNodeList.Count == 0) {
			this.meaning.text = "登録されていない単語です。";
			return;
		}

		foreach (XmlNode item in xmlNodeList) {
			// Web検索（ItemIDをもとにIDが一致する項目の検索）
			string nUrl = "http://public.dejizo.jp/NetDicV09.asmx/GetDicItemLite?Dic=EJdict&Item=" + item.InnerText + "&Loc=&Prof=XHTML";
			// One request is made per item, and each successful reply overwrites meaning.text, so
			// with several items the reply handled last is the one shown.
			SingletonMonoBehaviour<NetWorkManager>.Instance.Get (nUrl, (success, result) => {

				if (success) {
					//解析のオブジェクト
					xmlDoc = new XmlDocument ();
					xmlDoc.XmlResolver = null;
					//解析対象のXMLファイル（テキスト）を読み込む
					xmlDoc.LoadXml (result);

					xmlNodeList = xmlDoc.GetElementsByTagName ("Body");

					foreach (XmlNode element in xmlNodeList) {
                        
						//意味を取得
						string cutting = element.ChildNodes [0].InnerText;
						// The first child of each Body holds the meaning; tabs and newlines are
						// removed so the auto-breaker can rewrap it.
						meaning.text = cutting.Replace ("\t", string.Empty).Replace ("\n", string.Empty); 
                      
						//一定以上は使わない
						if (meaning.text.Length > 100) {
							// Texts longer than 100 characters are cut to their first 50 plus two
							// dots: a 120-character meaning shows 52 characters, while one of
							// exactly 100 is kept whole.
							meaning.text = meaning.text.Substring (0, 50) + "..";
						}
						//表示文字列を更新する
						meaning.GetComponent<EasyTextMeshAutoBreaker> ().AutoBreak ();
					}
				} else {
					meaning.text = "error:通信に失敗しました。";
				}
			});
		}
	}
}
