/*
 * Holds the game's shared settings in one static class: string keys for saved preferences, server
 * and link addresses, prices, starting values and timings, plus a few lookup helpers. Most members
 * are compile-time constants. The shrine arrays, the pool lists and map, and one interval are
 * static fields that other code can read or change. The static constructor fills the prefab and
 * audio pool collections once, on first access to a static field or method. Shrine data sits in
 * four parallel arrays; GetEnablePlayId walks them and wraps each index in a ShrineSet, whose
 * constructor reads purchase flags and stored times to build display names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//  指定したとおりのため変えない
public static class MyConst
{
	#region PlayerPrefsKeys
	#region ticket

    /// <summary>
    /// Every key in this region is stored under its string value, not the constant's name. Renaming
    /// a constant is harmless, but changing its string leaves earlier saved values under the old
    /// key where nothing reads them.
    /// </summary>
    public const string T_ROOM_KEY_CACHE = "T_ROOM_KEY_CACHE";

    public const string T_EV_NAME = "T_EV_NAME";
    /// <summary>
    /// These are const, so their values are copied into each caller when it is compiled; a change
    /// reaches only code rebuilt against this class.
    /// </summary>
    public const int STAGE_ID_COLOR = -9;
    public const int STAGE_ID_LOTTERY = -4;
    public const int STAGE_ID_TAG = -8;

    public const string T_GACHACOUNT = "T_GACHACOUNT";

    public const string T_CARDID = "T_CARDID";

	#endregion

	#region tts
	/// <summary>TTSの言語</summary>
	public const string TTS_LANG = "TTS_LANG";
	/// <summary>TTSの有無</summary>
	public const string TTS_ENABLE = "TTS_ENABLE";
	/// <summary>TTSのスピード</summary>
	public const string TTS_SPEED = "TTS_SPEED";
	/// <summary>TTSの音量</summary>
	public const string TTS_VOLUME = "TTS_VOLUME";
	#endregion

	#region crosspromotion 接続用
	/// <summary>クロスプロモーションのcontrol_id</summary>
	public const string PK_CS_C	 = "PK_CS_C";
	/// <summary>
	/// The four coordinate keys form two X/Y pairs, numbered 0 and 1, next to the control id key
	/// above.
	/// </summary>
	public const string PK_CS_C0X = "PK_CS_C0X";
	public const string PK_CS_C0Y = "PK_CS_C0Y";
	public const string PK_CS_C1X = "PK_CS_C1X";
	public const string PK_CS_C1Y = "PK_CS_C1Y";
	#endregion

    public const string BK_DELETE    = "BK_DELETE";          // バックアップ情報のクリア
    public const string PK_OLDTONEW    = "PK_OLDTONEW";          // 転送可能か不可能か

	public const string PK_INIT_PREF	= "PK_INIT_PREF";
	/// <summary>
	/// The value ends with an underscore, unlike PK_INIT_PREF, so the two stored keys never
	/// coincide.
	/// </summary>
	public const string PK_INIT_PREF_2	= "PK_INIT_PREF_2_";
	public const string PK_TG_EVENTID       = "PK_TG_EVENTID";
	public const string PK_TG_THEMEID    = "PK_TG_THEMEID";
	public const string PK_BACK = "PK_BACK";
	
	// tag play関かん
	public const string PK_TGE_FASTEST = "PK_TGE_FASTEST";
	/// <summary>
	/// The stored key is the short string PK_DN, not the constant's name; saved deck names are
	/// found under that string.
	/// </summary>
	public const string PK_DECKNAME = "PK_DN";
	public const string TGEventSelfMode = "TGEventSelfMode";
	public const string PK_TGE_CWIN   = "PK_TGE_CWIN";
	public const string PK_TGE_CWIN_BEST   = "PK_TGE_CWIN_BEST";
	public const string PK_TGE_TWIN = "PK_TGE_TWIN";
	public const string PK_TGE_RANK = "PK_TGE_RANK";
	public const string PK_TGE_RANK_BEST = "PK_TGE_RANK_BEST";
	public const string PK_TGE_SFLAG = "PK_TGE_SFLAG";
	public const string PK_TGE_NOWTICKET = "PK_TGE_NOWTICKET";
	public const string PK_TGE_GETTICKET = "PK_TGE_GETTICKET";
	public const string PK_TGE_GETTICKET_FIN = "PK_TGE_GETTICKET_FIN";
	public const string PK_TGE_GACHATRY = "PK_TGE_GACHATRY";
	public const string PK_TGE_MONZETSU = "PK_TGE_MONZETSU";
	public const string PK_TGE_OPEN = "PK_TGE_OPEN";
	public const string PK_TGE_ENTRY = "PK_TGE_ENTRY";
	public const string PK_TGE_BATTLE = "PK_TGE_BATTLE";
	public const string PK_TGE_GACHA = "PK_TGE_GACHA";
	public const string PK_TGE_LOSE = "PK_TGE_LOSE";
	public const string PK_END = "PK_END";

	// 言語セッティング
	public const string StoryLanguageSetting = "StoryLanguageSetting";

	//string
	public const string PK_DEVICEID = "PK_DEVICEID";
	public const string PK_BACKUP_CON = "PK_BACKUP_CON";			//バックアップコード
	public const string PK_DBDATA              = "dbdata";			// 復活用のkey()
	public const string PK_PREFMETA            = "metadata";        // 復活用のkey()
	public const string PK_PREFDATA            = "prefdata";        // 復活用のkey()
    public const string PK_BACKUP_VER      = "PK_BACKUP_VER";       // バックアップの作成数
    public const string PK_BACKUP_DBBYTE      = "PK_BACKUP_DBBYTE";    // バックアップの状態のDBバイト配列
    public const string PK_BACKUP_DATE      = "PK_BACKUP_DATE";      // バックアップを最後取った日付


	//bool
	// GPGを使えと表示する時はtrue
	public const string PREF_KEY_NEED_GPGS = "PREF_KEY_NEED_GPGS";

	// カスタムフロートTTSスピードの補正値
	public const float PITCH_EIKO = 1.4f;
	/// <summary>前回起動した日</summary>
	public const string PRE_KEY_LAST_DAY = "PRE_KEY_LAST_DAY";				// 再起動した日
	public const string PK_CONNO = "PK_CONNO";
	/// <summary>ストーリーが保存日を持つキー</summary>
	public const string PRE_KEY_STORT_DAY    = "PRE_KEY_STORT_DAY";
	/// <summary>海外ユーザーかどうかをみるフラグ</summary>
	public const string PREF_KEY_ISFOREIGN = "PREF_KEY_ISFOREIGN";				
	#region チュートリアルのバトル
	public const int TUTORIAL_DECK_FIRST = 149;		//1コマ目：カリーヌ（食事中）
	public const int TUTORIAL_DECK_SECOND = 150;	//2コマ目：マイト・ベー（釣り中）
	public const int TUTORIAL_DECK_THIRD	= 311;	//3コマ目：ブルグント（狩り中）
	public const int TUTORIAL_DECK_FORTH	= 265;	//4コマ目：ショパン＆ビゼー大王（キバとつくし食事中）
	public const int TUTORIAL_DECK_FIFTH	= 180;	//5コマ目：豊川先生（ギター）
	#endregion

	/// <summary>広告が追加されたかのフラグ</summary>
	public const string PRE_KEY_ADDSETTING = "PRE_KEY_ADDSETTING";

	/// <summary>skipを挑戦するためのキーの始まり文言。数字が続く。</summary>
	public const string PRE_KEY_VIDEOSKIP_ = "PRE_KEY_VIDEOSKIP_";

	// selfCrossPromotionキーの使用終了。タイプ2を追加。
	public const string BANNERCASE2  	= "BANNERCASE2";
	public const string BANNERTIME   	= "BANNERTIME";	
	public const string BANNERCASE   	= "BANNERCASE";						// バナーを今起動している人の場合出ているキー

	// 観光案内ページ数を保存するpref
	public const string PRE_KEY_PONE_PAGE = "PRE_KEY_PONE_PAGE";

	// モバゲー以外の広告が出る仕組みを試験段階から
	public const string PREF_KEY_ISFILTER = "PREF_KEY_ISFILTER";

	public const string PHONI_SHARE_STAMP = "PHONI_SHARE_STAMP";

	public const string P_K_SERVER_NOTIFICATION_TIMESTAMP = "P_K_SERVER_NOTIFICATION_TIMESTAMP";

	public const string P_K_SERVER_BANNER_ID = "P_K_SERVER_BANNER_ID";

	public const string P_K_SERVER_POPUP_ID = "P_K_SERVER_POPUP_ID";

	public const string P_K_SERVER_NOTIFICATION_INFO = "P_K_SERVER_NOTIFICATION_INFO";

    public const string PHONETICSTAMP = "PHONETICSTAMP";

	public const string PRE_KEY_TOEIC_RC_DATE = "PRE_KEY_TOEIC_RC_DATE";

	public const string PRE_KEY_TUTORIAL_PROGRESS = "PRE_KEY_TUTORIAL_PROGRESS";

	public const string PRE_KEY_DONE_SLIDESHOW = "PRE_KEY_DONE_SLIDESHOW";

	public const string SNACK_TARGET = "SNACK_TARGET";

	public const string PRE_KEY_AP_UNLIMITD_TIME = "PRE_KEY_AP_UNLIMITD_TIME";

	public const string PRE_KEY_LUCKY_TIME = "PRE_KEY_LUCKY_TIME";

	public const string PRE_KEY_LIBRARY_NOWPAGE = "PRE_KEY_LIBRARY_NOWPAGE";											

	public const string PRE_KEY_LIBRARY_PROVINCE = "PRE_KEY_LIBRARY_PROVINCE";										

	public const string PREF_KEY_NOW_TARGET_CARD = "PREF_KEY_NOW_TARGET_CARD";										
	// bool 

	///<summary>起動時に StateStateを起動時DBに書き込んだかどうか</summary>
	public const string PRE_KEY_UPDATE_TODB_STATESTATE = "PRE_KEY_UPDATE_TODB_STATESTATE";				

	public const string PRE_KEY_CACHE_HELPER_ID  = "PRE_KEY_CACHE_HELPER_ID";

	///<summary>引き継ぎ引き受けを行うときに変更個所ができたら使用する。軽度の変更の場合はserverMaintenanceで対応</summary>
	public const string PRE_KEY_TRANSFER_FLAG = "PRE_KEY_TRANSFER_FLAG";

	///<summary>引き継ぎ引き受けを行うときに変更個所ができたら使用する。軽度の変更の場合はserverMaintenanceで対応</summary>
	public const string PRE_KEY_TRANSFER_USERID = "PRE_KEY_TRANSFER_USERID";

	///<summary>引き継ぎ引き受けを行うときに変更個所ができたら使用する。軽度の変更の場合はserverMaintenanceで対応</summary>
	public const string PRE_KEY_TRANSFER_PASSWORD = "PRE_KEY_TRANSFER_PASSWORD";

    ///<summary>キャッシュ系</summary>
    public const string PRE_KEY_TRANSFER_FROM_PASSWORD = "PRE_KEY_TRANSFER_FROM_PASSWORD";

	///<summary>日本語英語</summary>
	public const string CATEGORY_SETTING_JPEN = "CATEGORY_SETTING_JPEN";

	///<summary>英語日本語</summary>
	public const string CATEGORY_SETTING_ENJP = "CATEGORY_SETTING_ENJP";

	///<summary>同義語</summary>
	public const string CATEGORY_SETTING_SYNO = "CATEGORY_SETTING_SYNO";

	///<summary>対義語</summary>
	public const string CATEGORY_SETTING_ANTO = "CATEGORY_SETTING_ANTO";

	///<summary>英作</summary>
	public const string CATEGORY_SETTING_ENDE = "CATEGORY_SETTING_ENDE";

	///<summary>達成項目</summary>
	public const string PRE_KEY_ACHIEVEMENT_TOTAL_GET_AMOUNT = "PRE_KEY_ACHIEVEMENT_TOTAL_GET_AMOUNT";

	///<summary>ガチャ10連配達項目の達成数</summary>
	public const string PRE_KEY_ACHIEVEMENT_TOTAL_BULK_REACH_AMOUNT = "PRE_KEY_ACHIEVEMENT_TOTAL_BULK_REACH_AMOUNT";

	public const string PRE_KEY_ACHIEVEMENT_BATCHFLAG = "PRE_KEY_ACHIEVEMENT_BATCHFLAG";

	/// <summary>
	/// Daily, weekly and monthly deadlines each have their own key, so the three are stored
	/// independently of one another.
	/// </summary>
	public const string PRE_KEY_ACHIEVEMENT_DAYLYDEADLINE = "PRE_KEY_ACHIEVEMENT_DAYLYDEADLINE";

	public const string PRE_KEY_ACHIEVEMENT_WEEKLYDEADLINE = "PRE_KEY_ACHIEVEMENT_WEEKLYDEADLINE";

	public const string PRE_KEY_ACHIEVEMENT_MONTHLYDEADLINE = "PRE_KEY_ACHIEVEMENT_MONTHLYDEADLINE";

	// 祠の効果が上乗せされる値

	///<summary>祠の効果で友達がこの値だけ増える</summary>
	public const int SHRINE_EFFECT_ADDMAXFRIEND = 10;

	///<summary>祠の効果でカード所持数がこの値だけ増える</summary>
	public const int SHRINE_EFFECT_ADDMAXCARD = 50;

	///<summary>スタートダッシュプレゼントを受け取っているか</summary>
	public const string PRF_KEY_DONE_STARTDASH_PRESENT = "PRF_KEY_DONE_STARTDASH_PRESENT";

	public const string PRE_KEY_TOURNAMENT_CACHEDATE = "PRE_KEY_TOURNAMENT_CACHEDATE";

	/// <summary>
	/// These keys are separate from PRE_KEY_CACHE_HELPER_ID above; the stored strings differ, so
	/// the values do not overwrite one another.
	/// </summary>
	public const string PRF_KEY_HELPER_ID = "PRF_KEY_HELPER_ID";											
	public const string PRF_KEY_HELPER_CARDID = "PRF_KEY_HELPER_CARDID";

	public const string PRF_KEY_INSTALL_DAY = "PRF_KEY_INSTALL_DAY";										

	/// <summary>
	/// This is 5, the same as the fallback that GetDefDeckAmount returns when neither deck purchase
	/// flag is set.
	/// </summary>
	private const int DEF_DECK_AMOUNT = 5;

	// プレイヤープレフ＆内部キー
	/// <summary>現在のデッキID</summary>
	public const string PREF_KEY_NOW_DECKID = "PREF_KEY_NOW_DECKID";									

	/// <summary>コメントを見たか</summary>
	public const string PRE_KEY_USECOMMENT 						= "PRE_KEY_USECOMMENT";
	/// <summary>累計質問数</summary>
	public const string PRE_KEY_ANSWERAMOUNT						= "PRE_KEY_ANSWERAMOUNT";
	public const string PRE_KEY_TOURNAMENT_FAST					= "PRE_KEY_TOURNAMENT_FAST";
	public const string PRE_KEY_TOURNAMENT_LOWCOST				= "PRE_KEY_TOURNAMENT_LOWCOST";
	public const string PRE_KEY_FRIEND_CALL						= "PRE_KEY_FRIEND_CALL";
	public const string PRE_KEY_FRIEND_CALL_DATE					= "PRE_KEY_FRIEND_CALL_DATE";

	// 工場活版化のprefKey
	public const string PREF_KEY_FACTORY_CHARACTOR	= "PREF_KEY_FACTORY_CHARACTOR";
	/// <summary>
	/// The FOCTORY spelling is in both the names and the stored values; the values must stay
	/// exactly as written to reach saved factory data.
	/// </summary>
	public const string PRF_KEY_FOCTORY_AMOUNT		= "PRF_KEY_FOCTORY_AMOUNT";
	public const string PRF_KEY_FOCTORY_SUGAR_AMOUNT 	= "PRF_KEY_FOCTORY_SUGAR_AMOUNT";
	public const string PRF_KEY_FOCTORY_MAGIC_AMOUNT 	= "PRF_KEY_FOCTORY_MAGIC_AMOUNT";
	/// <summary>
	/// The name ends in MAX_LEVEL, but the stored value ends in MAX_AMOUNT; the stored value is
	/// what is read and written.
	/// </summary>
	public const string PRF_KEY_FOCTORY_SUGAR_MAX_LEVEL = "PRF_KEY_FOCTORY_SUGAR_MAX_AMOUNT";
	public const string PRF_KEY_FOCTORY_MAGIC_MAX_LEVEL = "PRF_KEY_FOCTORY_MAGIC_MAX_AMOUNT";
	/// <summary>
	/// The name ends in SNACK_LEVEL, but the value is stored as ..._SNACK_TYPE; the same rule as
	/// above applies.
	/// </summary>
	public const string PRF_KEY_FOCTORY_SNACK_LEVEL   	= "PRF_KEY_FOCTORY_SNACK_TYPE";
	public const string PRF_KEY_FOCTORY_RECOVERSPEED_LEVEL 	= "PRF_KEY_FOCTORY_RECOVERSPEED_LEVEL";
	public const string PRF_KEY_FOCTORY_SNACK_AMOUNT	= "PRF_KEY_FOCTORY_SNACK_AMOUNT";
	public const string PRF_KEY_FOCTORY_WAKU_LEVEL 		= "PRF_KEY_FOCTORY_WAKU_LEVEL";
	public const string PRF_KEY_FOCTORY_LATEST_RECOVER_TIME = "PRF_KEY_FOCTORY_LATEST_RECOVER_TIME";
	public const string PRF_KEY_FOCTORY_FIRST			    ="PRF_KEY_FOCTORY_FIRST";

	/// <summary>キャンペーンが開始した時間</summary>
	public const string PRF_KEY_CAMPAIGN_START_TIME			    ="PRF_KEY_CAMPAIGN_START_TIME";

	#endregion

	#region URL

	/// <summary>
	/// These are two distinct negative codes, -1 and -2, so a caller can tell the two outcomes
	/// apart. Any new code must avoid both values.
	/// </summary>
	public const int resultTimeOver = -1;
	public const int resultPass = -2;

	// タグプレイページ
	public const string URL_TG_RULE 	 = "http://info-portal.example/?p=5005";
	public const string URL_TG_LOG		 = "https://info-portal.example/%E9%81%8E%E5%8E%BB%E3%81%AE%E3%82%A4%E3%83%99%E3%83%B3%E3%83%88";

	/// <summary>
	/// The transfer endpoints share one base address and differ only in the final path segment.
	/// </summary>
	public const string URL_TRANSFER_RECIEVE = "https://game-api.example/TransferRecieve";
	public const string URL_TRANSFER_CONFIRM = "https://game-api.example/TransferConfirm";
	public const string URL_TRANSFER_CANCEL  = "https://game-api.example/TransferCancel";
	public const string URL_TRANSFER_STATE  = "https://game-api.example/TransferState";
	public const string URL_TRANSFER_REGISTER  = "https://game-api.example/TransferRegister";
	public const string URL_SERVER_NORIFICATION = "https://game-api.example/ServerNotification";
	public const string URL_DICTIONARY = "http://ejje.weblio.jp/content/";

	// クーポンの引数
	public const string PREF_KEY_COUPONLIST   	= "CouponList";
	/// <summary>
	/// The value ends with an underscore, unlike CouponList above, which makes it a separate stored
	/// key.
	/// </summary>
	public const string PREF_KEY_COUPONCODE_   	= "CouponCode_"; 

	// 現在の英語力のレベル
	public const string PREF_KEY_USERENGLISHLEVEL = "PREF_KEY_USERENGLISHLEVEL";

	public const string PRE_KEY_AREANEWFLAG		= "PRE_KEY_AREANEWFLAG";
	public const string PRE_KEY_PROVINCENEWFLAG	= "PRE_KEY_PROVINCENEWFLAG";
	public const string PRE_KEY_STAGENEWFLAG		= "PRE_KEY_STAGENEWFLAG";

	/// <summary>
	/// Both stored strings are short camel-case words rather than the PRE_KEY_ form of the constant
	/// names.
	/// </summary>
	public const string PRE_KEY_SETTING_CURRENT_TTS		= "CurrentToggleTts";
	public const string PRE_KEY_SETTING_SELECT_TTS		= "SelectToggleTts";

	public const string PRE_KEY_PRESENTSHOWFLAG = "PRE_KEY_PRESENTSHOWFLAG";

	/// <summary>ストーリーのページ数</summary>
	public const string PRE_KEY_STORYDAY	= "PRE_KEY_STORYDAY";

	public const string PRE_KEY_PHASE_PROVINCE = "PRE_KEY_PHASE_PROVINCE";

	public const string PRE_KEY_PHASE_STAGE = "PRE_KEY_PHASE_STAGE";


	/// <summary>検定を受けようと思った回数をカウントしたくて作った</summary>			
	public const string PREF_KEY_COUNT_RACE = "PREF_KEY_COUNTRACE";					

	public const string PREF_KEY_FLAG_RESTORE_PURCHASE = "PREF_KEY_FLAG_RESTORE_PURCHASE";

	/// <summary>
	/// The value is stored as WordLevelSetting. The grammar level key below follows the same
	/// pattern, with its own accuracy-count key.
	/// </summary>
	public const string PREF_KEY_LEVEL_SETTING_WORD = "WordLevelSetting";

	public const string PREF_KEY_WORD_ACCURACY_COUNT = "PREF_KEY_WORD_ACCURACY_COUNT";				

	public const string PREF_KEY_LEVEL_SETTING_GRAMMER = "GrammerLevelSetting";

	public const string PREF_KEY_GRAMMER_ACCURACY_COUNT = "PREF_KEY_GRAMMER_ACCURACY_COUNT";			

	public const int URASTAGE_NO = 30000;						// 裏ステージの番号

	/// <summary>
	/// The stored value has no underscore between COUNT and CHALLENGE, unlike the constant's name.
	/// </summary>
	public const string PREF_KEY_COUNT_CHALLENGE = "PREF_KEY_COUNTCHALLENGE";		// 強化合宿を受けようと思った回数をカウントしたくて作った

	public const string PREF_KEY_COUNT_OPEN_QUEST = "PREF_KEY_COUNT_OPEN_QUEST";				

	public const string PREF_SELECTING_TTS_ENGINE_PKG = "PREF_SELECTING_TTS_ENGINE_PKG";		// TTSエンジンのインストール誘導を出したのは何エンジンのやつ？	

	public const string PRE_KEY_USERNAME = "PRE_KEY_USERNAME";

	public const string PREF_KEY_TARGET_DAY = "PREF_KEY_TARGET_DAY";
	public const string PREF_KEY_TARGET_PROVINCE = "PREF_KEY_TARGET_PROVINCE";
	public const string PREF_KEY_TARGET_OPPONENTS = "PREF_KEY_TARGET_OPPONENTS";

	public const string PREF_KEY_GET_TURN_RANK_REWARD = "PREF_KEY_GET_TURN_RANK_REWARD";
	public const string PREF_KEY_GET_DECKCOST_RANK_REWARD = "PREF_KEY_GET_DECKCOST_RANK_REWARD";

	public const string PREF_KEY_REVIEW_TARGET_DAY = "PREF_KEY_REVIEW_TARGET_DAY";

	public const string PREF_KEY_GET_REVIEW_REWARD = "PREF_KEY_GET_REVIEW_REWARD";
	public const string PREF_KEY_REVIEW_SUCCESS_COUNT = "PREF_KEY_REVIEW_SUCCESS_COUNT";

	/// <summary>
	/// Unlike the other keys, the stored value carries the class name as a prefix.
	/// </summary>
	public const string autoIncrementKeyForTestCount = "MyConst.autoIncrementKeyForTestCount";

	public const string PREF_KEY_CATEGORY_PURCHASE = "CategoryPurChase";								

	/// <summary>売っているかの情報</summary>
	public const string PREF_KEY_CATEGORY_ENABLE = "CategoryEnable";								

	// SE		
	public const string soundButtonClick = "SfxButtonClick";										

	/// <summary>セッティングについて行ったことがあるかを示すフラグ</summary>				
	public const string PRE_KEY_DONE_LEVELSETTING = "PRE_KEY_DONE_LEVELSETTING";					
	#endregion

	#region Orientation

	/// <summary>
	/// prayId, prayName, prayDetail and priceLabel are parallel arrays of 11 entries each, and
	/// entry i of each describes the same shrine item. An item must be added, removed or moved in
	/// all four at once. These are mutable static arrays, not constants.
	/// </summary>
	public static string[] prayId   = new string[]
    {
		"delete_ad", "ap_twice", "progress_half", "deckcost_add25",
		"droprate_add50", "maxcard_add50", "maxfriend_add10", "deck_add5", "deck_add10",
		"ap_unlimited", "lottery_lucky",
    };
	/// <summary>
	/// Each name is padded with ideographic and ordinary spaces. ShrineSet trims that padding only
	/// when it appends an expiry date.
	/// </summary>
	public static string[] prayName = new string[]
    {
		"広告退散\u3000\u3000\u3000\u3000\u3000\u3000 ", "気力促進\u3000\u3000\u3000\u3000\u3000 \u3000", "進化節略\u3000\u3000\u3000\u3000\u3000\u3000 ", "編成扶助\u3000\u3000\u3000\u3000\u3000\u3000 ",
        "勧誘促進\u3000\u3000\u3000\u3000\u3000\u3000 ", "家内拡張\u3000\u3000\u3000\u3000\u3000\u3000 ", "交友拡大\u3000\u3000\u3000\u3000\u3000\u3000 ", "編成多様\u3000\u3000\u3000\u3000\u3000\u3000 ", "編成自在\u3000\u3000\u3000\u3000\u3000\u3000 ",
		"気力無限\u3000\u3000\u3000\u3000\u3000\u3000 ", "１等祈願\u3000\u3000\u3000\u3000\u3000\u3000 "
    };
	/// <summary>
	/// The deck texts (10 and 20) match the counts GetDefDeckAmount returns, and the friend (10)
	/// and card (50) texts match the SHRINE_EFFECT constants. Change them together.
	/// </summary>
	public static string[] prayDetail   = { 
		 "画面下の広告が削除されます。"
		,"やる気回復速度を2倍にします。"
		,"進化費用が常に1/2になります。"
		,"デッキコストを25増加します。"
		,"ドロップ率を常に1.5倍します。"
		,"ゆるキャラ上限が50増加します。"
		,"友達上限が10増加します。"
		,"デッキが10個まで選択できます。"
		,"デッキが20個まで選択できます。"
		,"31日間やる気が無限になります。"
		,"31日間福引の１等確率が２倍に。"
	};
	/// <summary>
	/// These prices are display strings only; nothing in this class computes with them.
	/// </summary>
	public static string[] priceLabel   = 
	{
		 "¥100"
		,"¥200"
		,"¥200"
		,"¥200"
		,"¥300"
		,"¥300"
		,"¥500"
		,"¥200"
		,"¥480"
		,"¥960"
		,"¥960"
	};

	/// <summary>
	/// Builds one ShrineSet per prayId index, in array order. Every item is listed except
	/// deck_add10, which appears only when the boughtShrineDeckAdd5 flag is set. Example: with that
	/// flag false the list has 10 entries (indices 0–7, 9 and 10); with it true it has all 11.
	/// </summary>
	public static List<ShrineSet> GetEnablePlayId(){
		var enableList = new List<ShrineSet>();
		for(int i = 0; i < prayId.Length; i++){
			if(prayId[i] == "deck_add10"){
				// デッキ20個はデッキ10個を買った人だけ
				if(GameFlagDao.GetInst().boughtShrineDeckAdd5){
					enableList.Add(new ShrineSet(i));
				}
			}else{
				enableList.Add(new ShrineSet(i));
			}
		}
		return enableList;
	}

	/// <summary>
	/// Display record for one shrine item, filled from the parallel arrays at one index. The index
	/// must be 0 to 10, or the array reads throw IndexOutOfRangeException.
	/// </summary>
	public class ShrineSet{
		public string itemId;
		public string itemName;
		public string itemDetail;

		/// <summary>
		/// itemId and itemDetail come straight from the arrays. itemName depends on both the
		/// purchase flag and the item id, so a flag set for one item never changes another item's
		/// name.
		/// </summary>
		public ShrineSet(int index){
			itemId   = MyConst.prayId[index];

			// 無限やる気と福引一等アップの時だけ視認出来るようにしたい
			if(	GameFlagDao.GetInst().boughtShrineApUnlimited  && MyConst.prayId[index] == "ap_unlimited"){
				// The stored time is read as a DateTime tick count, with "0" as the default. The
				// shown limit is that time plus 31 days, matching the 31-day text in prayDetail.
				// With nothing stored, the date shown is 31 days after the tick origin. A stored
				// value that is not a whole number makes long.Parse throw.
				var targetLong = long.Parse(IxdaLixPlayerPrefs.GetString(MyConst.PRE_KEY_AP_UNLIMITD_TIME,"0"));
				// Trim strips the padding (ideographic space U+3000 counts as white space) so the
				// ※ mark and the date follow the name directly. ToShortDateString formats the date
				// in the current culture.
				itemName = MyConst.prayName[index].Trim() + "※"+new System.DateTime(targetLong).AddDays(31).ToShortDateString() + "まで";
			}else if(GameFlagDao.GetInst().boughtShrineLetteryLucky && MyConst.prayId[index] == "lottery_lucky"){
				// This is the same scheme for the lottery item, using its own stored time key.
				var targetLong = long.Parse(IxdaLixPlayerPrefs.GetString(MyConst.PRE_KEY_LUCKY_TIME,"0"));
				itemName = MyConst.prayName[index].Trim() + "※"+new System.DateTime(targetLong).AddDays(31).ToShortDateString() + "まで";
			}else{
				// Without the matching flag, the padded name is kept unchanged.
				itemName = MyConst.prayName[index];
			}
			itemDetail = MyConst.prayDetail[index];
		}
	}

	/// <summary>チョコレイト・トーナメントの連勝記録を更新したとき与えるチョコレイト数</summary>
	public const int CHOCOLATE_TOURNAMENT_REWARD	= 1;

	/// <summary>チョコレイト数　福引の消費数</summary>
	public const int chocolateGachaPrice = 5;										// チョコレイトの消費数

	/// <summary>福引き回数と定価</summary>
	public const int lotteryPrice        = 5;										// 福引のチケット数

	public const int localGachaPrice     = 5;										// ワクワクチケットの消費数

	public const int AUTO_LEVELUP_AMOUNT = 5;

	public const int chocolateForweeklyStage = 3;

	/// <summary>月の合格に必要なチョコレイト数</summary>
	public const int chocolateForMonthlyStage = 3;

	public const int chocolateForAp = 1;

	public const int CHOCOLATE_FOR_STARTDASH = 5;

	/// <summary>
	/// This equals 10 × chocolateGachaPrice (5 × 10 = 50), so ten chocolate pulls cost the same as
	/// ten single pulls.
	/// </summary>
	public const int chocolateGacha10Price = 50;							// ガチャ10を引いた時のチョコレットの数

	/// <summary>
	/// Ten single ticket pulls cost 5 × 10 = 50 tickets, while TICKET_GACHA_10 sets the ten-pull
	/// price at 40.
	/// </summary>
	public const int TICKET_GACHA_1 = 5;									// ゲーム内チケットで1回ガチャ回す

	public const int TICKET_GACHA_10 = 40;									// ゲーム内チケットで10回ガチャ回す
	/// <summary>一回増大する量</summary>
	public const int chocolateForAddMaxCard = 1;					/// 一回増大する量

	public const int CONSUME_CHOCOLATE_TOURNAMENT_CHANGE = 1;		/// リセットに必要な数

	public const int HowManyAddMaxCard = 3;							/// 増加量

	/// <summary>クッキーガチャの値段</summary>
	public const int CookieGachaPrice = 5;

	/// <summary>通常ガチャ</summary>
	public const int CookieGachaPriceSuper = 30;

	public const int maxAttributeAmount = 7;

	/// <summary>ジャンルは五件まで</summary>
	public const int MAX_GENRE_AMOUNT = 5;							// ジャンルは五件まで

	/// <summary>やる気回復が進む間隔</summary>
	public const float intervalForGetAp = 5f;
	/// <summary>
	/// This is static rather than const, so it can change at run time. The float literal 1f is
	/// stored as the double 1.0.
	/// </summary>
	public static double intervalForRespownUnityAdsBtn_min = 1f;



	#region タイトル
	/// <summary>初期デッキその1</summary>
	public const int initialDeckFirst = 9999;		// 初期デッキ

	/// <summary>初期デッキその2</summary>
	public const int initialDeckSecond = 49;		// 初期デッキ

	/// <summary>初期デッキその3</summary>
	public const int initialDeckThird = 112;		// 初期デッキ

	/// <summary>初期デッキその4</summary>
	public const int initialDeckForth = 133;		// 初期デッキ

	/// <summary>初期デッキその5</summary>
	public const int initialDeckFifth = 146;		// 初期デッキ

	/// <summary>デフォルトの音楽の大きさ</summary>
	public const float DEF_BGM_RATIO = 0.1f;										// BGM
	/// <summary>デフォルトの効果音の大きさ</summary>
	public const float DEF_SFX_RATIO = 0.3f;

	/// <summary>やる気回復速度</summary>
	public const float AP_RECOVER_RATE = 0.05f;

	/// <summary>初期値---チョコレイト---</summary>
	public const int initialChocolate         = 0;  // ゲームの初期値保持パラメータ
	/// <summary>初期値---福引き券---</summary>
	public const int initialRottery           = 5;  // ゲームの初期値保持パラメータ
	/// <summary>初期値---ロール券---</summary>
	public const int initialCookie            = 5;  // ゲームの初期値保持パラメータ
	/// <summary>初期値---金---</summary>
	public const int initialGold              = 0;  // ゲームの初期値保持パラメータ
	/// <summary>初期値---カードの容量---</summary>
	public const int initialLimitCard         = 30; // ゲームの初期値保持パラメータ
	/// <summary>初期値---レベル---</summary>
	public const int initialLevel             = 1; // ゲームの初期値保持パラメータ
	/// <summary>初期値---EX---</summary>
	public const int initialEx             = 0; // ゲームの初期値保持パラメータ
	#endregion

	/// <summary>1達成時に獲得できるカードの最大値</summary>
	public const int maxGetCardAmountInOneStage = 7;					// 1達成時に獲得できるカードの最大値

	/// <summary>Unit written after an AP amount; like the other challenge confirms, the amount is shown alone.</summary>
	public const string apUnit = "";

	#region review
	public const int needQuestionAmountToGetReviewReward = 10;

	public const int goldForReview = 500;
	#endregion

	#region ads
	public const int needAdsAmountToGetAdsReward = 5;

	///<summary>見た回数</summary>
	public const string PREF_KEY_ADS_SHOW_COUNT = "PREF_KEY_ADS_SHOW_COUNT";

	///<summary>報酬を受け取ったか</summary>
	public const string PREF_KEY_GET_ADS_REWARD = "PREF_KEY_GET_ADS_REWARD";

	public const string PREF_KEY_ADS_TODAY = "PREF_KEY_ADS_TODAY";

	public const string PREF_KEY_ADS_LASTTIME = "PREF_KEY_ADS_LASTTIME";
	#endregion

	#region カード選択
	public const float allyAttackInterval = 0.5f;
	#endregion

	#region バトルフィールド
	public const float enemyAttackInterval = 0.5f;

	/// <summary>ゲームオーバーからクリアが表示されるまでの秒</summary>
	public const float intervalGameOver = 3f;

	#endregion


	#region serverAccess
	// その他

	public const string URL_TGE_ROOM = "https://game-api.example/TGEventRoom";

	/// <summary>ユーザーがアプリを利用しなくなったら通知を受けない設定になる</summary>
	public const string URL_CHANGE_ACTIVE = "https://game-api.example/ChangeActive";

	/// <summary>ユーザーがアプリを利用中か</summary>
	public const string URL_CHECK_ACTIVE = "https://game-api.example/CheckActive";

	/// <summary>アプリの設定</summary>
	public const string URL_CONFIGURATION	= "https://game-api.example/Configuration";

	/// <summary>ログインボーナスの取得</summary>
	public const string URL_LOGINBONUS	= "https://game-api.example/LoginBonus";

	/// <summary>プロモートバージョンアップ</summary>
	public const string URL_PROMOTE_VERSIONUP	= "https://game-api.example/PromoteVersionUp";

	/// <summary>テストを終了した時のRESTAPI</summary>
	public const string URL_TESTSTATE	= "https://game-api.example/SaveTestState";

	/// <summary>解答結果を送信したときのRESTAPI</summary>
	public const string URL_ANSWERRECORD	= "https://game-api.example/SaveAnswerRecord";

	// BREAKE古いのへのリンク/////////////////////////////////////

	/// <summary>AMAZON</summary>
	public const string URL_BREAKE_FPR_AMAZON	= "http://jump-hub.example/redirect/URLManager?code=englishstory_break_amazon";

	// NOTICE案内状 ///////////////////////////////////////////
	public const string URL_REVIEW = "http://jump-hub.example/redirect/URLManager?code=englishstory_review";

	/// <summary>FB</summary>
	public const string URL_FB = "http://jump-hub.example/redirect/URLManager?code=englishstory_fb";

	/// <summary>TW</summary>
	public const string URL_TW = "http://jump-hub.example/redirect/URLManager?code=englishstory_tw";

	/// <summary>LOBI</summary>
	public const string URL_LOBI_GROUP = "https://web.lobi.co/game/englishstory";

	/// <summary>STUDYPLUS</summary>
	public const string URL_STUDYPLUS_GROUP = "http://studyplus.jp/communities/%E3%83%81%E3%83%BC%E3%83%A0%E8%8B%B1%E8%AA%9E%E7%89%A9%E8%AA%9E%E2%98%86/25a19d1b-057f-44f2-9b2f-4e5e4f36b4c1";

	/// <summary>現在募集中一覧</summary>
	public const string URL_GALLERY = "http://info-portal.example/archives/4122";

	// 引き継ぎ-----------------------------------
	public const string URL_TRANSFER_ANDROID = "http://jump-hub.example/redirect/URLManager?code=englishstory_transfer_android";

	/// <summary>IOS</summary>
	public const string URL_TRANSFER_IOS = "http://jump-hub.example/redirect/URLManager?code=englishstory_transfer_iOS";
	//　引き継ぎ----------------------------------

	public const string URL_SERVER = "http://jump-hub.example/redirect/URLManager?code=";

	public const string URL_UPDATE_INFO = "http://jump-hub.example/redirect/URLManager?code=englishstory_updateInfo";

	public const string URL_FRIEND_GETRELATION	= "https://game-api.example/FriendGetRelation";
	public const string URL_FRIEND_DETAILREGISTER	= "https://game-api.example/FriendDetailRegister";
	public const string URL_FRIEND_ACCEPT	= "https://game-api.example/FriendRelationAccept";
	public const string URL_FRIEND_APPLY	= "https://game-api.example/FriendRelationApply";
	public const string URL_FRIEND_DNEY	= "https://game-api.example/FriendRelationDeny";
	public const string URL_FRIEND_CHEER	= "https://game-api.example/FriendRelationCheer";
	public const string URL_FRIEND_HELPER	= "https://game-api.example/FriendGetHelper";

	public const string BACKUP_LOAD		    	= "https://game-api.example/BackupLoad";
	/// <summary>セーブ</summary>
	public const string BACKUP_SAVE		    	= "https://game-api.example/BackupSave";
	/// <summary>セーブサクセスフル</summary>
	public const string BACKUP_SAVESUCCESS    	= "https://game-api.example/BackupSaveSuccess";
	/// <summary>削除</summary>
	public const string BACKUP_DELETE	    	= "https://game-api.example/BackupDelete";

	/// <summary>確認</summary>
	public const string URL_CONFIRM_DATE	    = "https://game-api.example/ConfirmDate";

	/// <summary>大会に参加した結果競合で何かあったら記録する</summary>
	public const string URL_REGISTER_TOURNAMENT_RECORD = "https://game-api.example/RegisterTournamentRecord";

	public const string URL_GET_TOURNAMENT_OPPONENTSLIST = "https://game-api.example/GetTournamentOpponentsList";

	public const string URL_TAGPLAY_GET_STAGE = "https://game-api.example/TagPlayGetStage";

	public const string URL_TGEVENT_TAGPLAY_GET_STAGE = "https://game-api.example/TGEventTop";

	public const string URL_TGEVENT_TAGPLAY_GET_CHECK = "https://game-api.example/TGEventCheck";

	public const string URL_TGEVENT_TAGPLAY_RANKING = "https://game-api.example/TGEventRanking";

	public const string URL_TGEVENT_TAGPLAY_RANKING_REGISTER = "https://game-api.example/TGEventRankingRegister";
	#endregion

	public const int  MAX_THREAD_SIZE = 7;

	#region 福引き当選余りをゲットした時の情報
	public const int BONUS_ALLCORRECT_COOKIE_AMOUNT  = 5;
	public const int BONUS_REVIEWCORRECT_COOKIE_AMOUNT  = 2;

	#endregion

	#region 解析するけん
	public const int DIMENSION_1_WORDLEVEL = 1;
	public const int DIMENSION_2_GRAMMERLEVEL = 2;
	public const int DIMENSION_3_SessionRepeat = 3;
	public const int DIMENSION_12_PlatForm = 12;
	#endregion

	#region story
	public const int DIMENSION_18_STORYSETTING = 18;

	public const string PREF_KEY_STORYSETTING = "StorySetting";

	/// <summary>
	/// The three story modes are the plain ints 0, 1 and 2, not an enum, so an int outside that
	/// range matches none of them.
	/// </summary>
	public const int STORYSETTING_ONETIME = 0;

	public const int STORYSETTING_ALWAYS = 1;

	public const int STORYSETTING_NEVER = 2;
	#endregion

	#region 非課金アイテム呼ぶ巻
	public const string PURCHASE_ID_PHONETIC 	= "phonetic_stage";
	public const string PURCHASE_ID_FIRST_BUY 	= "firstbuy";
	public const string PURCHASE_ID_TENGACHA_BUY 	= "tengachabuy";
	public const string PURCHASE_ID_LOGIN_CHOCO 	= "login_choco";
	public const string PURCHASE_ID_GACHA_CLEAR = "gacha_clear";
	public const string PURCHASE_ID_LOTTERY_TICKET = "lottery_ticket";

	public const string PURCHASE_ID_RK_PRONUNCIATION = "rk_pronunciation";
	/// <summary>
	/// The value toiec_word is spelled differently from the constant's name; the value is the id.
	/// </summary>
	public const string PURCHASE_ID_TOEIC_WORD = "toiec_word";

	public const string PURCHASE_ID_TICKET_HIGH = "ticket_high";
	public const string PURCHASE_ID_TICKET_MIDDLE = "ticket_middle";
	public const string PURCHASE_ID_TICKET_LOW = "ticket_low";
	#endregion
	#endregion

	#region reUse と　load


	/// <summary>
	/// Maps a zone tag to the prefab names pooled in that zone, each with a number (1 for every
	/// entry the static constructor adds). Only the tagExplore zone is registered here.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string,System.Collections.Generic.Dictionary<string,int>> 	pooledPrefabNameMap 	= new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, int> >();

	/// <summary>
	/// Names of prefabs listed for loading. The static constructor fills it with 48 entries: 11
	/// single effects, 30 damage effects and 7 more.
	/// </summary>
	public static System.Collections.Generic.List<string> 			loaledPrefabNameList	= new System.Collections.Generic.List<string>();

	/// <summary>
	/// Audio names are split into two lists: 20 temporary entries and 3 persistent ones, all added
	/// in the static constructor.
	/// </summary>
	public static System.Collections.Generic.List<string> 			temporaryPoolAudioList	= new System.Collections.Generic.List<string>();
	public static System.Collections.Generic.List<string> 			persistentPoolAudioList	= new System.Collections.Generic.List<string>();

	/// <summary>
	/// This is the key for the explore prefab map. Static field initializers run before the static
	/// constructor body, so the value is already set when the constructor reads it. Changing it
	/// later does not move the entry that is already registered.
	/// </summary>
	public static string tagExplore = "explore";												// サウンドを使用するゾーンの名前

	/// <summary>シーンタグの情報を持つ</summary>
	private static System.Collections.Generic.Dictionary<string,int> 				sceneTagMap;

	/// <summary>
	/// Runs once, on first access to a static field or method of MyConst. Reading const members
	/// does not trigger it.
	/// </summary>
	static MyConst(){
		// Clears the list first, so its count is exactly what the constructor adds below.
		loaledPrefabNameList.Clear();
		loaledPrefabNameList.Add("PartCard");
		loaledPrefabNameList.Add("ConfirmCharaSkillOverlap");
		loaledPrefabNameList.Add("EffectTagCharactorSkill");
		loaledPrefabNameList.Add("EffectTagCountDownSkill");
		loaledPrefabNameList.Add("EffectEncounter");
		loaledPrefabNameList.Add("EffectAllySelected");
		loaledPrefabNameList.Add("EffectAttack");
		loaledPrefabNameList.Add("EffectBulletFire");
		loaledPrefabNameList.Add("EffectBulletWater");
		loaledPrefabNameList.Add("EffectBulletWind");
		loaledPrefabNameList.Add("EffectDamageNo");
		// Adds three damage effects per level for levels 1 to 10. For example, i = 3 adds
		// EffectDamageFire_3, EffectDamageWater_3 and EffectDamageWind_3. That makes 30 entries,
		// each prefixed with the EffectDamage folder.
		for(int i = 1; i <= 10; i++){
			loaledPrefabNameList.Add("EffectDamage/EffectDamageFire_" + i);
			loaledPrefabNameList.Add("EffectDamage/EffectDamageWater_" + i);
			loaledPrefabNameList.Add("EffectDamage/EffectDamageWind_" + i);
		}
		loaledPrefabNameList.Add("EffectElementChargeFire2");
		loaledPrefabNameList.Add("EffectElementChargeWater2");
		loaledPrefabNameList.Add("EffectElementChargeWind2");
		loaledPrefabNameList.Add("EffectElementChargeFire");
		loaledPrefabNameList.Add("EffectElementChargeWater");
		loaledPrefabNameList.Add("EffectElementChargeWind");
		loaledPrefabNameList.Add("EffectDeath");

		// Dictionary.Add throws on a duplicate key, so each prefab name here must appear only
		// once. All 11 values are 1.
		var explorePrefabMap = new System.Collections.Generic.Dictionary<string,int>();
		explorePrefabMap.Add("EffectClear", 1);
		explorePrefabMap.Add("EffectCorrect", 1);
		explorePrefabMap.Add("EffectEncountBoss", 1);
		explorePrefabMap.Add("EffectEncounterEnemyBoss", 1);
		explorePrefabMap.Add("EffectEncounterNormalEnemy", 1);
		explorePrefabMap.Add("EffectGameover", 1);
		explorePrefabMap.Add("EffectsWrong", 1);
		explorePrefabMap.Add("EffectTimeUp", 1);
		explorePrefabMap.Add("EffectWin", 1);
		explorePrefabMap.Add("EffectCorrectSpeedy", 1);
		explorePrefabMap.Add("PartBattle", 1);
		// A second Add with the same tag would throw ArgumentException, so each zone can be
		// registered only once.
		pooledPrefabNameMap.Add(tagExplore, explorePrefabMap);

		temporaryPoolAudioList.Add("BgmExplore");
		temporaryPoolAudioList.Add("BgmBattle");
		temporaryPoolAudioList.Add("SfxSelected");
		temporaryPoolAudioList.Add("SfxWrong");
		temporaryPoolAudioList.Add("SfxCorrectSpeedy");
		temporaryPoolAudioList.Add("SfxCorrect");
		temporaryPoolAudioList.Add("SfxComing");
		temporaryPoolAudioList.Add("SfxAttackBefore");
		temporaryPoolAudioList.Add("SfxBullet");
		temporaryPoolAudioList.Add("SfxWin");
		temporaryPoolAudioList.Add("SfxPass");
		temporaryPoolAudioList.Add("SfxTimeOver");
		temporaryPoolAudioList.Add("SfxSkill");
		temporaryPoolAudioList.Add("SfxClear");
		temporaryPoolAudioList.Add("BgmAfterBattle");
		temporaryPoolAudioList.Add("BgmReviewBonus");
		temporaryPoolAudioList.Add("SfxLevelup");
		temporaryPoolAudioList.Add("SfxReviewBonusSuccess");
		temporaryPoolAudioList.Add("SfxNextBackpage");
		temporaryPoolAudioList.Add("SfxReviewBonusFail");

		// Uses the soundButtonClick constant, so the persistent entry stays the same string as
		// that sound's name.
		persistentPoolAudioList.Add("BgmQuest");
		persistentPoolAudioList.Add(soundButtonClick);
		persistentPoolAudioList.Add("BgmStory");
	}

	/// <summary>
	/// Checks the larger purchase first. With the 10 flag set, the result is 20 whatever the other
	/// flag is; with only the 5 flag it is 10; with neither it is 5.
	/// </summary>
	public static int GetDefDeckAmount(){
		if(GameFlagDao.GetInst().boughtShrineDeckAdd10)	return 20;
		if(GameFlagDao.GetInst().boughtShrineDeckAdd5)	return 10;
		return 5;
	}
	#endregion

	/// <summary>
	/// Any mark not listed, including an out-of-range int cast to EnumMark, returns "error".
	/// </summary>
	public static string GetMarkName( EnumMark mark ){
		switch ( mark ) {
		case EnumMark.All:
			return "すべて";
		case EnumMark.Review:
			return "復習中";
		case EnumMark.Master:
			return "覚えた";
		case EnumMark.Star:
			return "お気に入り";
		case EnumMark.UnMaster:
			return "覚えてない";
		default:
			return "error";
		}
	}

	/// <summary>
	/// Takes a plain int and compares it with the enum members cast to int, so a stored level
	/// number can be passed directly. An unmatched value returns "error".
	/// </summary>
	public static string GetTypeLongName( int level ){
		switch ( level ) {
		case ( int )EnumMyTypeLong.All:
			return "すべて";
		case ( int )EnumMyTypeLong.Elementary:	//小学校
			return "小学生レベル";
		case ( int )EnumMyTypeLong.Junior:		//中一
			return "中１レベル";
		case ( int )EnumMyTypeLong.Second:		//中2
			return "中２レベル";
		case ( int )EnumMyTypeLong.Third:		//中3
			return "中３レベル";
		case ( int )EnumMyTypeLong.High:			//高１
			return "高１レベル";
		case ( int )EnumMyTypeLong.High2:		//高2
			return "高２レベル";
		case ( int )EnumMyTypeLong.High3:		//高3
			return "高３レベル";
		case ( int )EnumMyTypeLong.Hard:			//難関
			return "難関大学レベル";
		default:
			return "error";
		}
	}

	/// <summary>
	/// Returns lowercase text for the two directions; any other value returns "error".
	/// </summary>
	public static string GetSortName( EnumSort sort ){
		switch ( sort ) {
		case EnumSort.Asc:
			return "asc";
		case EnumSort.Desc:
			return "desc";
		default:
			return "error";
		}
	}

	/// <summary>
	/// Picks the label wording by sort type, then by direction. The three count sorts share one
	/// case and the same labels; for example, (ShowCountSort, Desc) returns 多いのから. An unknown type
	/// or direction returns "error".
	/// </summary>
	public static string GetSortNameByType( EnumSortType sortType, EnumSort sort ){
		switch ( sortType ) {
		case EnumSortType.TimeSort:
			switch ( sort ) {
			case EnumSort.Asc:
				return "古いのから";
			case EnumSort.Desc:
				return "新しいのから";
			default:
				return "error";
			}
		case EnumSortType.ShowCountSort:
		case EnumSortType.CorrectCountSort:
		case EnumSortType.WrongCountSort:
			switch ( sort ) {
			case EnumSort.Asc:
				return "少ないのから";
			case EnumSort.Desc:
				return "多いのから";
			default:
				return "error";
			}
		case EnumSortType.ABCSort:
			switch ( sort ) {
			case EnumSort.Asc:
				return "昇順";
			case EnumSort.Desc:
				return "降順";
			default:
				return "error";
			}
		default:
			return "error";
		}
	}


	/// <summary>
	/// Treats time as a count of 100-millisecond units: multiplying by 1,000,000 turns it into
	/// DateTime ticks of 100 ns. Example: time = 36000 gives 36,000,000,000 ticks, one hour after
	/// the DateTime origin. Zero or a negative value returns "-". A value above the largest
	/// DateTime tick count divided by a million makes the constructor throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public static string GetTimeName( long time ){
		if ( time <= 0 ) return "-";
		System.DateTime dt = new System.DateTime( time * 1000000L );
		return dt.ToShortDateString() + " " + dt.ToShortTimeString();
	}

	/// <summary>
	/// Uses the same conversion and limits as GetTimeName, but returns only the culture-formatted
	/// date part.
	/// </summary>
	public static string GetShortDateName( long time ){
		if ( time <= 0 ) return "-";
		System.DateTime dt = new System.DateTime( time * 1000000L );
		return dt.ToShortDateString();
	}

	/// <summary>
	/// Chooses a store link from the OS string returned by GetOs; "other" shares the first link. An
	/// unknown string logs "error" through Unity's Debug.Log and returns string.Empty, so callers
	/// must handle an empty link.
	/// </summary>
	public static string GetMarket(){
		switch ( IxdaLixUtil.GetOs() ) {
		case "amazon":
			return "http://www.amazon.com/gp/mas/dl/android?p=com.ixdalix.englishstory";
		case "android":
			return "http://market.android.com/details?id=com.ixdalix.englishstory";
		case "ios":
			return "itms-apps://itunes.com/apps/englishstory";
		case "other":
			return "http://www.amazon.com/gp/mas/dl/android?p=com.ixdalix.englishstory";
		default:
			Debug.Log("error");
			return string.Empty;
		}
	}
}
