/*
 * Keeps the player's level, experience, action points, currencies and limits in one lazily created
 * instance that reads its saved values from IxdaLixPlayerPrefs on first access. Each mutator
 * changes a member, then calls Commit with that member's name to write the matching key and,
 * unless told otherwise, tell every registered observer. Batch updates such as Init, LevelUp and
 * Clear commit silently and call NotifyUpdate once at the end. Level-derived caps come from
 * PlayerLevelDao for the current level, and earning or spending a currency also reports an
 * analytics event.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserInfoDao
{
	public const string CLASS_NAME = "UserInfoDao";

	/// <summary>
	/// Implemented by anything that must refresh when these values change; Notify receives the
	/// changed instance, which the display components here ignore in favor of GetInst.
	/// </summary>
	public interface Observer{
		void Notify (UserInfoDao userInfo);
	}
	public int lv;
	/// <summary>
	/// Clamps into 0..maxEx, so 150 with maxEx 100 stores 100 and -3 stores 0. ObtainEx and LevelUp
	/// write nowEx directly, so the stored value can exceed maxEx, and isLevelUp depends on that.
	/// </summary>
	public int NowEx{ get
		{
			return nowEx;
		}
		set{
			if(value < 0)
			{
				nowEx = 0;
			}else if(value > maxEx){
				nowEx = maxEx;
			}else{
				nowEx = value;
			}
		}
	}
	public int nowEx;
	public int maxEx;
	/// <summary>
	/// Currency setters are private, so outside code changes balances only through the Obtain,
	/// Consume and SetGold methods, which also persist the change.
	/// </summary>
	public int gold{get;private set;}
	public int chocolate {
		get;
		private set;
	}
	public int cookie {
		get;
		private set;
	}
	public int lotteryTicket {
		get;
		private set;
	}

	public int maxAp;
	/// <summary>
	/// Same clamp as NowEx but against maxAp; AddAp, SetAp and ConsumeAp write nowAp directly and
	/// do their own bounds checks.
	/// </summary>
	public int NowAp{ get
		{
			return nowAp;
		}
		set{
			if(value < 0)
			{
				nowAp = 0;
			}else if(value > maxAp){
				nowAp = maxAp;
			}else{
				nowAp = value;
			}
		}
	}
	public int nowAp;

	/// <summary>
	/// Static, so registrations survive ClearInst and a freshly loaded instance notifies the same
	/// observers.
	/// </summary>
	private static List<Observer> observerList = new List<Observer>(); 
	public string userId;
	public int password;

	/// <summary>
	/// Realtime seconds set by StartStage; ConsumeAp replaces a non-positive value with the current
	/// time, so a call before any StartStage grants no recovery.
	/// </summary>
	private float startTime;

	public int deckCost;
	public int limitCard;
	public int limitFriend;

	/// <summary>
	/// Level-based friend allowance from PlayerLevelDao plus the extra stored in limitFriend; the
	/// level is read from the singleton, not from this instance.
	/// </summary>
	public int GetFriendLimit(){
		return PlayerLevelDao.GetInst().GetFr (GetInst().lv) + limitFriend;
	}
	public void ObtainEx(int ex){
		// Adds to the field rather than NowEx, so experience can pile up past maxEx until LevelUp
		// consumes it.
		nowEx += ex;
		Commit ("nowEx");
	}
	public void UpdateDeckCost(){
		deckCost = PlayerLevelDao.GetInst ().GetDc (lv);
		Commit ("deckCost");
	}
	/// <summary>
	/// Fills zero-valued members with starting values (cookie 5, limitCard 30, lv 1), rederives
	/// deck cost, AP cap and EX cap for the level and refills nowAp to the cap. A nonzero stored
	/// value is kept, so a player holding 12 cookies keeps 12.
	/// </summary>
	public void Init()
	{
		if(chocolate == 0){
			chocolate = 0;
		}
		if(cookie == 0){
			cookie = 5;
		}
		if(gold == 0){
			gold = 0;
		}
		if(limitCard == 0){
			limitCard = 30;
		}
		if(limitFriend == 0){
			limitFriend = 0;
		}
		if(lv == 0){
			lv = 1;
		}
		deckCost = PlayerLevelDao.GetInst ().GetDc (lv);
		maxAp = PlayerLevelDao.GetInst ().GetAp(lv);
		nowAp = maxAp;
		maxEx = PlayerLevelDao.GetInst ().GetEx(lv);
		// Each write is silent; the single NotifyUpdate below refreshes observers once all ten
		// keys are stored.
		Commit ("chocolate",true);
		Commit ("cookie",true);
		Commit ("gold",true);
		Commit ("limitCard",true);
		Commit ("limitFriend",true);
		Commit ("lv",true);
		Commit ("deckCost",true);
		Commit ("maxAp",true);
		Commit ("nowAp",true);
		Commit ("maxEx",true);
		NotifyUpdate ();
	}


	/// <summary>
	/// True when the balance covers the amount, equality included: 3 chocolate covers a cost of 3.
	/// The three methods below follow the same rule.
	/// </summary>
	public bool HasEnoughChocolate(int amount)
	{
		if(chocolate >= amount){
			return true;
		}
		return false;
	}
	public bool HasEnoughLotteryTicket(int amount)
	{
		if(lotteryTicket >= amount){
			return true;
		}
		return false;
	}
	public bool HasEnoughGold(int amount)
	{
		if(gold >= amount){
			return true;
		}
		return false;
	}
	public bool HasEnoughCookie(int amount)
	{
		if(cookie >= amount){
			return true;
		}
		return false;
	}

	/// <summary>
	/// The amount is added as given, so a negative value lowers the balance; Commit persists and
	/// notifies before the analytics event is sent.
	/// </summary>
	public void ObtainChocolate(int amount){
		chocolate += amount;
		Commit ("chocolate");
		FirebaseAnalyticsWrapper101.EventEarnVirtualCurrency ("chocolate",amount);
	}
	public void ObtainLotteryTicket(int amount){
		lotteryTicket += amount;
		Commit ("lotteryTicket");
		FirebaseAnalyticsWrapper101.EventEarnVirtualCurrency ("lottery",amount);
	}
	/// <summary>
	/// When the balance is short it only logs and leaves everything unchanged; otherwise it
	/// deducts, persists, notifies and reports the spend under itemName.
	/// </summary>
	public bool ConsumeChocolate(int amount,string itemName){
		if(chocolate < amount){
			Debug.Log ("don't have enough chocolate now:" + chocolate + " need:" + amount);
			return false;
		}
		chocolate -= amount;
		Commit ("chocolate");
		FirebaseAnalyticsWrapper101.EventSpendVirtualCurrency (itemName,"chocolate",amount);
		return false;
	}
	public bool ConsumeLotteryTicket(int amount,string itemName){
		if(lotteryTicket < amount){
			Debug.Log ("don't have enough lotteryTicket now:" + lotteryTicket + " need:" + amount);
			return false;
		}
		lotteryTicket -= amount;
		Commit ("lotteryTicket");
		FirebaseAnalyticsWrapper101.EventSpendVirtualCurrency (itemName,"lottery",amount);
		return false;
	}
	public void ObtainCookie(int amount){
		cookie += amount;
		Commit ("cookie");
		FirebaseAnalyticsWrapper101.EventEarnVirtualCurrency ("cookie",amount);
	}
	public bool ConsumeCookie(int amount,string itemName){
		if(cookie < amount){
			Debug.Log ("don't have enough cookie now:" + cookie + " need:" + amount);
			return false;
		}
		cookie -= amount;
		Commit ("cookie");
		FirebaseAnalyticsWrapper101.EventSpendVirtualCurrency (itemName,"cookie",amount);
		return false;
	}
	public void AddLimitCard(int amount){
		limitCard += amount;
		Commit ("limitCard");
	}
	public void AddLimitFriend(int amount){
		limitFriend += amount;
		Commit ("limitFriend");
	}
	public void ObtainGold(int amount){
		gold += amount;
		Commit("gold");
		FirebaseAnalyticsWrapper101.EventEarnVirtualCurrency ("gold",amount);
	}
	/// <summary>
	/// Overwrites the balance and persists it without an analytics event, unlike ObtainGold.
	/// </summary>
	public void SetGold(int amount){
		gold = amount;
		Commit("gold");
	}
	public bool ConsumeGold(int amount,string itemName){
		if(gold < amount){
			Debug.Log ("don't have enough cookie now:" + gold + " need:" + amount);
			return false;
		}
		gold -= amount;
		Commit("gold");
		FirebaseAnalyticsWrapper101.EventSpendVirtualCurrency (itemName,"gold",amount);
		return false;
	}

	/// <summary>
	/// Creates and loads the shared instance on first call; after ClearInst the next call reloads
	/// everything from storage.
	/// </summary>
	public static UserInfoDao GetInst()
	{
		if(inst == null){
			inst = new UserInfoDao ();
			inst.Load ();
		}
		return inst;
	}

	/// <summary>
	/// Moves currency values from the PlayerPrefs model into IxdaLixPlayerPrefs keys, then deletes
	/// those keys by field name. Only non-zero values are copied, so a zero balance is never
	/// written.
	/// </summary>
	public static void OldToNew(){
		UserInfoDao old = IxdaLixUtil.LoadModelFromPlayerPrefs<UserInfoDao> (new UserInfoDao ());
		if (old.gold != 0) {
			IxdaLixPlayerPrefs.SetInt ("UserInfoDaogold", old.gold);
		}
		if (old.chocolate != 0) {
			IxdaLixPlayerPrefs.SetInt ("UserInfoDaochocolate", old.chocolate);
		}
		if (old.cookie != 0) {
			IxdaLixPlayerPrefs.SetInt ("UserInfoDaocookie", old.cookie);
		}
		if (old.lotteryTicket != 0) {
			IxdaLixPlayerPrefs.SetInt ("UserInfoDaolotteryTicket", old.lotteryTicket);
		}

		// Reflects over public and non-public instance fields and deletes the key made of
		// CLASS_NAME plus each field name that contains one of the four currency words.
		FieldInfo[] fields = old.GetType ().GetFields (BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

		foreach( FieldInfo fi in fields ) {
			if(fi.Name.Contains("gold")){
				IxdaLixPlayerPrefs.DeleteKey (CLASS_NAME + fi.Name);
			}
			if(fi.Name.Contains("chocolate")){
				IxdaLixPlayerPrefs.DeleteKey (CLASS_NAME + fi.Name);
			}
			if(fi.Name.Contains("cookie")){
				IxdaLixPlayerPrefs.DeleteKey (CLASS_NAME + fi.Name);
			}
			if(fi.Name.Contains("lotteryTicket")){
				IxdaLixPlayerPrefs.DeleteKey (CLASS_NAME + fi.Name);
			}
		}
		Present present = new Present ();
		// The present count is read from the key named by Present's full type name, and flags 0
		// through that count inclusive are deleted, so a count of 3 removes four keys.
		int presentCount = IxdaLixPlayerPrefs.GetInt (present.GetType ().FullName, 0);
		for (int i = 0; i <= presentCount; i++) {
			IxdaLixPlayerPrefs.DeleteKey ("PRE_KEY_PRESENTSHOWFLAG" + i);
		}
	}

	/// <summary>
	/// Reads each value from its CLASS_NAME-prefixed key; lv defaults to 1, userId to empty and
	/// every other member to 0. startTime is not loaded.
	/// </summary>
	void Load()
	{
		lv = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "lv",1);
		nowEx = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "nowEx",0);
		maxEx = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "maxEx",0);
		gold = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "gold",0);
		chocolate = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "chocolate",0);
		cookie = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "cookie",0);
		lotteryTicket = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "lotteryTicket",0);
		maxAp = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "maxAp",0);
		nowAp = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "nowAp",0);
		userId = IxdaLixPlayerPrefs.GetString (CLASS_NAME + "userId",string.Empty);
		password = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "password",0);
		deckCost = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "deckCost",0);
		limitCard = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "limitCard",0);
		limitFriend = IxdaLixPlayerPrefs.GetInt (CLASS_NAME + "limitFriend",0);
	}

	/// <summary>
	/// Drops only the cached instance; saved keys and the static observer list stay as they are.
	/// </summary>
	public void ClearInst()
	{
		inst = null;
	}

	public void StartStage()
	{
		startTime = Time.realtimeSinceStartup;
	}



	static UserInfoDao inst;
	static Dictionary<string, int> valueMap;
	public UserInfoDao ()
	{
	}
	/// <summary>
	/// False from level 999 on; otherwise true once nowEx reaches maxEx, e.g. 100 of 100.
	/// </summary>
	public bool isLevelUp()
	{
		if (lv >=  999) {
			return false;
		}
		if (nowEx >= maxEx) {
			return true;
		}
		return false;
	}
	public bool LevelUp()
	{
		if (!isLevelUp ()) {
			Debug.LogError ("u cant level up. dont have enough ex");
			return false;
		}
		// Carries the surplus: nowEx 130 with maxEx 100 becomes 30 at the next level. One level
		// per call; if the surplus still reaches the new maxEx, isLevelUp stays true and the
		// caller can call again.
		nowEx -= maxEx;
		lv++;
		maxEx = PlayerLevelDao.GetInst().GetEx(lv);
		maxAp = PlayerLevelDao.GetInst().GetAp(lv);
		// Reports the AP restored by the refill, computed before nowAp is raised: a new maxAp of
		// 60 with nowAp 45 reports 15.
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Ap("ByLevelUp",lv.ToString(),maxAp - nowAp);
		nowAp = maxAp;
		deckCost = PlayerLevelDao.GetInst ().GetDc (lv);
		Commit ("nowEx",true);
		Commit ("lv",true);
		Commit ("maxEx",true);
		Commit ("maxAp",true);
		Commit ("nowAp",true);
		Commit ("deckCost",true);
		NotifyUpdate ();
		FirebaseAnalyticsWrapper101.EventLevelUp (lv,null);
		return true;
	}
	/// <summary>
	/// Only the upper bound is enforced here; a negative amount is stored as given.
	/// </summary>
	public void SetAp(int amount){
		nowAp = amount;
		if (nowAp > maxAp) {
			nowAp = maxAp;
		}
		Commit ("nowAp");
	}
	public void AddAp(int amount){
		if (amount < 0) {
			Debug.LogError ("amount < 0:" + amount);
			return;
		}
		nowAp += amount;
		if (nowAp > maxAp) {
			nowAp = maxAp;
		}
		Commit ("nowAp");
	}
	/// <summary>
	/// Returns at once, with no write or notification, when unlimited AP is owned.
	/// </summary>
	public void ConsumeAp(int amount){
		if (GameFlagDao.GetInst ().boughtShrineApUnlimited) {
			return;
		}
		if (startTime <= 0f) {
			startTime = Time.realtimeSinceStartup;
		}
		float elpsed = Time.realtimeSinceStartup - startTime;
		float recoverSpan; 
		if (GameFlagDao.GetInst ().boughtShrineApTwice) {
			recoverSpan = 2.5f;
		}else{
			recoverSpan = 5;
		}
		// Recovery earned since the stage started: whole recovery spans elapsed times 5% of maxAp,
		// at least 1. With a 5-minute span, 700 s and maxAp 60, 700/300 truncates to 2 and 2 times
		// 3 gives 6.
		int gotAp = (int)(elpsed / (recoverSpan * 60)) * (int)Mathf.Max(maxAp * 0.05f,1);
		// Only the part of the cost not covered by recovery is taken: a cost of 10 minus 6 takes
		// 4, while recovery above the cost takes nothing and adds nothing.
		nowAp = nowAp - Mathf.Max (0,amount - gotAp);
		if(nowAp < 0){
			nowAp = 0;
		}
		Commit ("nowAp");
	}
	/// <summary>
	/// Resets level progress to level 1 with refilled AP; currencies and limits are left untouched.
	/// </summary>
	public void Clear(){
		nowEx = 0;
		lv = 1;
		maxEx = PlayerLevelDao.GetInst().GetEx(lv);
		maxAp = PlayerLevelDao.GetInst().GetAp(lv);
		nowAp = maxAp;
		deckCost = PlayerLevelDao.GetInst ().GetDc (lv);
		Commit ("nowEx",true);
		Commit ("lv",true);
		Commit ("maxEx",true);
		Commit ("maxAp",true);
		Commit ("nowAp",true);
		Commit ("deckCost",true);
		NotifyUpdate ();
	}

	/// <summary>
	/// Writes the one key matching fieldName; a name missing from the switch writes nothing but
	/// still notifies unless noNeedNotify is true. Pass true when committing several members and
	/// call NotifyUpdate once afterwards.
	/// </summary>
	public void Commit(string fieldName,bool noNeedNotify = false)
	{
		switch(fieldName){
		case "lv":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName,lv);
			break;
		case "nowEx":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName,nowEx);
			break;
		case "maxEx":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName,maxEx);
			break;
		case "gold":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName,gold);
			break;
		case "chocolate":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName,chocolate);
			break;
		case "cookie":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName,cookie);
			break;
		case "lotteryTicket":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName,lotteryTicket);
			break;
		case "maxAp":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName,maxAp);
			break;
		case "nowAp":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName,nowAp);
			break;
		case "userId":
			IxdaLixPlayerPrefs.SetString (CLASS_NAME + fieldName,userId);
			break;
		case "password":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName, password);
			break;
		case "deckCost":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName, deckCost);
			break;
		case "limitCard":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName, limitCard);
			break;
		case "limitFriend":
			IxdaLixPlayerPrefs.SetInt (CLASS_NAME + fieldName, limitFriend);
			break;
		}
		if (!noNeedNotify) {
			NotifyUpdate ();
		}
	}
		


	/// <summary>
	/// Walks the static list in registration order; an observer must not add or remove observers
	/// from inside Notify, because changing a List during foreach throws.
	/// </summary>
	public void NotifyUpdate(){
		foreach(Observer observer in observerList){
			observer.Notify (this);
		}
	}
	/// <summary>
	/// Duplicates are allowed: registering twice calls Notify twice, and each removeObserver call
	/// drops one entry.
	/// </summary>
	public void addObserver(Observer observer){
		observerList.Add (observer);
	}
	public void removeObserver(Observer observer){
		observerList.Remove (observer);
	}

}
