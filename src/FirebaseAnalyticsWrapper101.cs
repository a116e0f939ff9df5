/*
 * Wraps the Firebase Analytics SDK in static methods. Each Event* helper turns typed arguments
 * into a Parameter list and passes it, with a predefined Firebase event name, to a LogEvent
 * overload. The LogEvent overloads call the SDK inside try/catch and write any exception to the
 * Unity log instead of throwing. Optional arguments use sentinels: null for strings, and
 * DEF_DOUBLE or DEF_LONG (both -1) for numbers. A parameter is added only when its argument
 * differs from its sentinel. The EventCustom* methods pass caller-chosen event names to the same
 * overloads, and the only shared state is the static isDebug flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class FirebaseAnalyticsWrapper101 : MonoBehaviour
{

	public static bool isDebug = false;

	/// <summary>
	/// -1f is a float literal that widens to exactly -1.0, so guards comparing a double with this
	/// constant match the default. A caller therefore cannot log a real value of -1 for any guarded
	/// parameter, because -1 is read as "not given".
	/// </summary>
	public const double DEF_DOUBLE = -1f;
	/// <summary>
	/// This is the default for long optional arguments, but the guards compare those arguments with
	/// DEF_DOUBLE. That still works because a long -1 converts to double -1.0 before the
	/// comparison.
	/// </summary>
	public const long DEF_LONG = -1;

	public static void SetDebug(bool isDebug_)
	{

		// The flag is static, so the setting applies to the whole process rather than to one
		// component instance.
		isDebug = isDebug_;

		if(isDebug) {
			
		}
	}

	// GAイベントの収集(statistics collection)の有効化／無効化
	public static void SetAnalyticsCollectionEnabled(bool enabled)
	{
		// Unlike the other SDK calls in this class, this one has no try/catch, so an exception
		// from the SDK reaches the caller.
		FirebaseAnalytics.SetAnalyticsCollectionEnabled(enabled);
	}

	// Analyticsユーザプロパティの設定
	public static void SetUserId(string userId){
                // A failure is written to the Unity console and swallowed, so the caller gets no
                // signal that the user ID was not set.
                try{
                    FirebaseAnalytics.SetUserId(userId);
                }
                catch(Exception e){
                    Debug.Log(e.ToString());
                }
	}

	// Analyticsユーザプロパティの設定
	public static void SetUserProperty(string name, string property){
                try{
                        FirebaseAnalytics.SetUserProperty(name, property);
                }
                catch(Exception e){
                    Debug.Log(e.ToString());
                }
	}
        
        public static void SetUserProperty(string name, int property){
                try{
                        // The int is sent as its string form, so 42 goes out as "42" through the
                        // string-valued SDK call.
                        FirebaseAnalytics.SetUserProperty(name, property.ToString());
                }
                catch(Exception e){
                    Debug.Log(e.ToString());
                }
	}
        
	/*============================*/
	/* パラメータの設定			  */
	/*============================*/

	public static void EventCustom(string eventName, Parameter[] param){
		// The array is passed on unchanged, so a null or empty array reaches the SDK as given,
		// inside LogEvent's try/catch.
		LogEvent(eventName, param);
	}
        
        public static void EventCustom(string eventName){
		// Logs the event with no parameters through the single-argument private LogEvent.
		LogEvent(eventName);
	}
        
        public static void EventCustomValue(string eventName, int value){
		// The int argument selects the LogEvent(string, string, int) overload, so the number is
		// sent under the SDK's value key. For example, EventCustomValue("stage_clear", 3) logs
		// stage_clear with value 3.
		LogEvent(eventName, FirebaseAnalytics.ParameterValue, value);
	}
        
        public static void EventCustomSet(string eventName, string paramName, string param){
		// Unlike EventCustomValue, which always uses the value key, these overloads let the caller
		// choose the parameter key.
		LogEvent(eventName, paramName, param);
	}
        
        public static void EventCustomSet(string eventName, string paramName, int param){
		LogEvent(eventName, paramName, param);
	}
        
        public static void EventCustomValue(string eventName, long value){
		// Works the same as the int overload, but the long or double overload keeps the value's
		// numeric type when it reaches the SDK.
		LogEvent(eventName, FirebaseAnalytics.ParameterValue, value);
	}
        
        public static void EventCustomValue(string eventName, double value){
		LogEvent(eventName, FirebaseAnalytics.ParameterValue, value);
	}

	public static void EventAddPaymentInfo(){
		LogEvent(FirebaseAnalytics.EventAddPaymentInfo);
	}

	public static void EventAddToCart(long quantity, string item_id, string item_name, string item_category, string item_location_id = null,
		double price = DEF_DOUBLE, string currency = null, double value = DEF_DOUBLE, string origin = null, string destination = null,
		string startDate = null, string endDate = null){
		
		// Parameters are appended in a fixed order: the four item fields always, then each
		// optional field only when it differs from its sentinel. For example, EventAddToCart(2,
		// "sku1", "Sword", "weapon", price: 1.5) yields five parameters: quantity 2, item id,
		// name, category and price 1.5.
		List<Parameter> paramList = new List<Parameter> ();
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterQuantity, quantity));//必須 int
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemId, item_id));//必須  string
		// This is added without a null check, unlike the guarded optional fields below it.
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemName, item_name)); //nullable string
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemCategory, item_category));//nullable string
		if(item_location_id != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemLocationId, item_location_id));//nullable
		// Only exactly -1 is skipped, so a price of 0 or any other negative number is still sent.
		if(price != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterPrice, price));
		if(currency != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterCurrency, currency));//nullable
		// Value is left out only when it equals DEF_DOUBLE.
		if(value != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterValue, value));
		if(origin != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterOrigin, origin));//nullable
		if(destination != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterDestination, destination));//nullable
		if(startDate != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterStartDate, startDate));//nullable
		if(endDate != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterEndDate, endDate));//nullable

            // ToArray copies the list into the array type that the parameter-array LogEvent
            // overload expects.
            LogEvent(FirebaseAnalytics.EventAddToCart, paramList.ToArray());
	}

	public static void EventAddToWishlist(long quantity, string item_id, string item_name, string item_category, string item_location_id = null,
            double price = DEF_DOUBLE, double currency = DEF_DOUBLE, double value = DEF_DOUBLE){
		
		// This follows the same pattern as EventAddToCart without the travel fields. It sends
		// quantity, id, name and category unconditionally, then location, price, currency and
		// value when given.
		List<Parameter> paramList = new List<Parameter> ();
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterQuantity, quantity));//必須 int
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemId, item_id));
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemName, item_name));
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemCategory, item_category));
		if(item_location_id != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemLocationId, item_location_id));
		if(price != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterPrice, price));
		// Here currency is a double, so it goes out as a numeric parameter under the currency key,
		// while EventAddToCart sends a string.
		if(currency != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterCurrency, currency));//nullable
		if(value != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterValue, value));

        LogEvent(FirebaseAnalytics.EventAddToWishlist, paramList.ToArray());
	}

	public static void EventAppOpen(){
		LogEvent(FirebaseAnalytics.EventAppOpen);
	}

	public static void EventBeginCheckout(double value = DEF_DOUBLE, double currency = DEF_DOUBLE, string transactionID = null, string startDate = null, string endDate = null,
											double numberOfNights = DEF_DOUBLE, double numberOfRooms = DEF_DOUBLE, double numberOfPassengers = DEF_DOUBLE, string origin = null,
											string destination = null, string travelClass = null){

		// Every argument is optional, so calling with none logs EventBeginCheckout with an empty
		// parameter array.
		List<Parameter> paramList = new List<Parameter> ();
		// Value is left out only when it equals DEF_DOUBLE.
		if(value != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterValue, value));//double
		if(currency != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterCurrency, currency));//必須
		if(transactionID != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterTransactionId, transactionID));//nullable string
		if(startDate != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterStartDate, startDate)); //nullable string
		if(endDate != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterEndDate, endDate));//nullable
		if(numberOfNights != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfNights, numberOfNights));//double
		if(numberOfRooms != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfRooms, numberOfRooms));//double
		if(numberOfPassengers != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfPassengers, numberOfPassengers));//double
		if(origin != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterOrigin, origin)); //nullable
		if(destination != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterDestination, destination)); //nullable
		if(travelClass != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterTravelClass, travelClass));//nullable

		LogEvent(FirebaseAnalytics.EventBeginCheckout, paramList.ToArray());
	}

	public static void EventEarnVirtualCurrency(string virtual_currency_name, double value){

		// Both parameters are always added, and value has no sentinel check, so -1 is sent as
		// given.
		List<Parameter> paramList = new List<Parameter> ();
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, virtual_currency_name));
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterValue, value));

		LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, paramList.ToArray());
	}

	public static void EventEcommercePurchase(string currency = null, double value = DEF_DOUBLE, string transactionID = null, double tax = DEF_DOUBLE, double shipping = DEF_DOUBLE, string coupon = null,
												string location = null, string startDate = null, string endDate = null, double numberOfNights = DEF_DOUBLE, double numberOfRooms = DEF_DOUBLE,
												double numberOfPassengers = DEF_DOUBLE, string origin = null, string destination = null, string travelClass = null){
		
		// All fifteen arguments are optional and checked in declaration order. For example,
		// EventEcommercePurchase("JPY", 120) yields only the currency and value parameters.
		List<Parameter> paramList = new List<Parameter> ();
		if(currency != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterCurrency, currency));//必須
		if(value != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterValue, value));//double
		if(transactionID != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterTransactionId, transactionID));
		if(tax != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterTax, tax));//double
		if(shipping != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterShipping, shipping));//double
		if(coupon != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterCoupon, coupon));//nullable
		if(location != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterLocation, location));//nullable
		if(startDate != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterStartDate, startDate));
		if(endDate != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterEndDate, endDate));
		if(numberOfNights != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfNights, numberOfNights));//double
		if(numberOfRooms != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfRooms, numberOfRooms));//double
		if(numberOfPassengers != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfPassengers, numberOfPassengers));//double
		if(origin != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterOrigin, origin));//nullable
		if(destination != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterDestination, destination));//nullable
		if(travelClass != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterTravelClass, travelClass));//nullable

        LogEvent(FirebaseAnalytics.EventEcommercePurchase, paramList.ToArray());
	}

	public static void EventGenerateLead(string currency = null, double value = DEF_DOUBLE){
		
		// With no arguments, the event is logged with an empty parameter array.
		List<Parameter> paramList = new List<Parameter> ();
		if(currency != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterCurrency, currency));//必須
		if(value != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterValue, value));//double

        LogEvent(FirebaseAnalytics.EventGenerateLead, paramList.ToArray());
	}

	public static void EventJoinGroup(string groupID){
		
		List<Parameter> paramList = new List<Parameter> ();
		// groupID is added without a null check.
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterGroupId, groupID));

        LogEvent(FirebaseAnalytics.EventJoinGroup, paramList.ToArray());
	}

	public static void EventLevelUp(long level, string character = null){
		
		List<Parameter> paramList = new List<Parameter> ();
		// Because level is a long, Parameter's long-valued constructor is used, and the level is
		// always sent.
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterLevel, level));//必須 オーバーロード
		if(character != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterCharacter, character));//文字列

        LogEvent(FirebaseAnalytics.EventLevelUp, paramList.ToArray());
	}

	public static void EventLogin(){
		LogEvent(FirebaseAnalytics.EventLogin);
	}

	public static void EventPostScore(long score, long level = DEF_LONG, string character = null){
		
		List<Parameter> paramList = new List<Parameter> ();
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterScore, score));//必須　オーバーロード
		// level is a long compared with DEF_DOUBLE, and the default DEF_LONG (-1) widens to -1.0
		// and matches. So EventPostScore(500) sends only the score, while EventPostScore(500, 3)
		// sends the score and level 3.
		if(level != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterLevel, level));//long
		if(character != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterCharacter, character));

        LogEvent(FirebaseAnalytics.EventPostScore, paramList.ToArray());
	}

	public static void EventPresentOffer(long quantity, string item_id, string item_name, string item_category, string item_location_id = null,
											double price = DEF_DOUBLE, double currency = DEF_DOUBLE, double value = DEF_DOUBLE){
		
		// This builds the same list as EventAddToWishlist: the item fields always, then location,
		// price, currency and value when they differ from their sentinels.
		List<Parameter> paramList = new List<Parameter> ();
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterQuantity, quantity)); //必須 int
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemId, item_id));
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemName, item_name));
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemCategory, item_category));
		if(item_location_id != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemLocationId, item_location_id));
		if(price != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterPrice, price));
		// As in EventAddToWishlist, currency is a double here and is sent as a number.
		if(currency != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterCurrency, currency));
		if(value != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterValue, value));

        LogEvent(FirebaseAnalytics.EventPresentOffer, paramList.ToArray());
	}

	public static void EventPurchaseRefund(double value = DEF_DOUBLE, double currency = DEF_DOUBLE, string transactionID = null){
		
		List<Parameter> paramList = new List<Parameter> ();
		// Currency is added before value here, so the parameter order differs from the argument
		// order.
		if(currency != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterCurrency, currency)); //必須
		if(value != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterValue, value));
		if(transactionID != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterTransactionId, transactionID));

        LogEvent(FirebaseAnalytics.EventPurchaseRefund, paramList.ToArray());
	}

	public static void EventSearch(string searchTerm, string startDate = null, string endDate = null, long numberOfNights = DEF_LONG, long numberOfRooms = DEF_LONG,
									long numberOfPassengers = DEF_LONG, string origin = null, string destination = null, string travelClass = null){
		
		List<Parameter> paramList = new List<Parameter> ();
		// The search term is always sent. Every other field is added only when it differs from its
		// default.
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterSearchTerm, searchTerm)); //必須
		if(startDate != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterStartDate, startDate));
		if(endDate != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterEndDate, endDate));
		// These counts are longs that default to DEF_LONG and are compared with DEF_DOUBLE.
		// Because -1 widens to -1.0, the default is skipped, while 0 is still sent.
		if(numberOfNights != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfNights, numberOfNights));//long
		if(numberOfRooms != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfRooms, numberOfRooms));
		if(numberOfPassengers != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfPassengers, numberOfPassengers));
		if(origin != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterOrigin, origin));
		if(destination != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterDestination, destination));
		if(travelClass != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterTravelClass, travelClass));//文字列

        LogEvent(FirebaseAnalytics.EventSearch, paramList.ToArray());
	}

	public static void EventSelectContent(string content_type, string item_id){

		List<Parameter> paramList = new List<Parameter> ();
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterContentType, content_type));
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemId, item_id));

        LogEvent(FirebaseAnalytics.EventSelectContent, paramList.ToArray());
	}

	public static void EventShare(string content_type, string item_id){

		// This builds the same two parameters as EventSelectContent; only the event name passed to
		// LogEvent differs.
		List<Parameter> paramList = new List<Parameter> ();
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterContentType, content_type));
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemId, item_id));

        LogEvent(FirebaseAnalytics.EventShare, paramList.ToArray());
	}

	public static void EventSignUp(string method){

		List<Parameter> paramList = new List<Parameter> ();
		// The method string is sent under the sign-up method key without a null check.
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterSignUpMethod, method));

        LogEvent(FirebaseAnalytics.EventSignUp, paramList.ToArray());
	}

	public static void EventSpendVirtualCurrency(string item_name, string virtual_currency_name, long value){
		
		List<Parameter> paramList = new List<Parameter> ();
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemName, item_name));
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, virtual_currency_name));
		// value is a long here, unlike the double in EventEarnVirtualCurrency, and it is always
		// sent, including -1.
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterValue, value));

        LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, paramList.ToArray());
	}

	public static void EventTutorialBegin(){
		LogEvent(FirebaseAnalytics.EventTutorialBegin);
	}

	public static void EventTutorialComplete(){
		LogEvent(FirebaseAnalytics.EventTutorialComplete);
	}

	public static void EventUnlockAchievement(string achievement_id){
		List<Parameter> paramList = new List<Parameter> ();
		// The achievement id is sent as the only parameter, without a null check.
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterAchievementId, achievement_id));

		LogEvent(FirebaseAnalytics.EventUnlockAchievement, paramList.ToArray());
	}

	public static void EventViewItem(string item_id, string item_name, string item_category, string item_location_id, double price = DEF_DOUBLE, double currency = DEF_DOUBLE,
										double value = DEF_DOUBLE, string startDate = null, string endDate = null, double flightNumber = DEF_DOUBLE, double numberOfNights = DEF_DOUBLE,
										double numberOfRooms = DEF_DOUBLE, double numberOfPassengers = DEF_DOUBLE, string origin = null, string destination = null,
										string search_term = null, string travelClass = null){
		// The four item fields are always added, including item_location_id, which the other item
		// events treat as optional and skip when null. The remaining fields follow the sentinel
		// rule, and flightNumber, being a double, is sent as a number.
		List<Parameter> paramList = new List<Parameter> ();
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemId, item_id));//必須
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemName, item_name));
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemCategory, item_category));
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemLocationId, item_location_id));//必須
		if(price != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterPrice, price));
		if(currency != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterCurrency, currency));
		if(value != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterValue, value));
		if(startDate != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterStartDate, startDate));
		if(endDate != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterEndDate, endDate));
		if(flightNumber != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterFlightNumber, flightNumber));//double
		if(numberOfNights != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfNights, numberOfNights));//double
		if(numberOfRooms != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfRooms, numberOfRooms));//double
		if(numberOfPassengers != DEF_DOUBLE) paramList.Add(new Parameter(FirebaseAnalytics.ParameterNumberOfPassengers, numberOfPassengers));//double
		if(origin != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterOrigin, origin));
		if(destination != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterDestination, destination));
		if(search_term != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterSearchTerm, search_term));
		if(travelClass != null) paramList.Add(new Parameter(FirebaseAnalytics.ParameterTravelClass, travelClass));//文字列

        LogEvent(FirebaseAnalytics.EventViewItem, paramList.ToArray());
	}

	public static void EventViewItemList(string item_category){
		
		List<Parameter> paramList = new List<Parameter> ();
		// category is the only parameter and is sent even when null.
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterItemCategory, item_category));

        LogEvent(FirebaseAnalytics.EventViewItemList, paramList.ToArray());
	}

	public static void EventViewSearchResults(string search_term){
		
		List<Parameter> paramList = new List<Parameter> ();
		// The search term is sent as the only parameter, without a null check.
		paramList.Add(new Parameter(FirebaseAnalytics.ParameterSearchTerm, search_term));

		LogEvent(FirebaseAnalytics.EventViewSearchResults, paramList.ToArray());
	}

	// このクラスで使用するメソッド一覧
	//=======================================================================

	private static void LogEvent(string name){//必須パラメ無し　送信
                // All the parameterless events in this class end here. An SDK exception is logged
                // to the console and dropped, so an analytics failure does not interrupt the
                // calling game code.
                try{
                FirebaseAnalytics.LogEvent(name);
                }
                catch(Exception e){
                    Debug.Log(e.ToString());
                }
	}
	
	private static void LogEvent(string eventName, Parameter[] param){//パラメータ送信
                // Every Event* helper that builds a parameter list ends here. The array is passed
                // as built, so the parameter order matches the order of the Add calls.
                try{
                FirebaseAnalytics.LogEvent(eventName, param);
                }
                catch(Exception e){
                    Debug.Log(e.ToString());
                }
	}
        
        //追加
        public static void LogEvent(string eventName, int value){//パラメータ送信
                // This is public, so outside code can log one int under the value key directly,
                // with the same log-and-swallow error handling.
                try{
                FirebaseAnalytics.LogEvent(eventName, FirebaseAnalytics.ParameterValue, value);
                }
                catch(Exception e){
                    Debug.Log(e.ToString());
                }
	}
	
	//追加
        public static void LogEvent(string eventName,string paramName, string param){//パラメータ送信
                // The public overloads from here down take a caller-chosen key. EventCustomSet and
                // EventCustomValue reach them through overload resolution on the value's type.
                try{
                FirebaseAnalytics.LogEvent(eventName, paramName, param);
                }
                catch(Exception e){
                    Debug.Log(e.ToString());
                }
	}
	
        //追加
        public static void LogEvent(string eventName, string paramName, int param){//パラメータ送信
                // The int key/value form is selected by EventCustomSet when its value is an int,
                // or by EventCustomValue(int) with the value key.
                try{
                FirebaseAnalytics.LogEvent(eventName, paramName, param);
                }
                catch(Exception e){
                    Debug.Log(e.ToString());
                }
	}
	
        //追加
        public static void LogEvent(string eventName, string paramName, long value){//パラメータ送信
                // The long form is reached from EventCustomValue(string, long).
                try{
                FirebaseAnalytics.LogEvent(eventName, paramName, value);
                }
                catch(Exception e){
                    Debug.Log(e.ToString());
                }
	}
       
        //追加
        public static void LogEvent(string eventName, string paramName, double value){//パラメータ送信
                // The double form is reached from EventCustomValue(string, double); a value of -1
                // is sent here, because no sentinel check is applied.
                try{
                FirebaseAnalytics.LogEvent(eventName, paramName, value);
                }
                catch(Exception e){
                    Debug.Log(e.ToString());
                }
	}
	
}
