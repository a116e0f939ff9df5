// Stand-in for Firebase Analytics: events and user properties are logged ("[Analytics] Firebase ..."); nothing
// is sent. Event and parameter names are the member names in snake case.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string text;

        public Parameter(string parameterName, string parameterValue)
        {
            text = parameterName + "=" + parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            text = parameterName + "=" + parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            text = parameterName + "=" + parameterValue;
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventAddPaymentInfo = "add_payment_info";
        public const string EventAddToCart = "add_to_cart";
        public const string EventAddToWishlist = "add_to_wishlist";
        public const string EventAppOpen = "app_open";
        public const string EventBeginCheckout = "begin_checkout";
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string EventGenerateLead = "generate_lead";
        public const string EventJoinGroup = "join_group";
        public const string EventLevelUp = "level_up";
        public const string EventLogin = "login";
        public const string EventPostScore = "post_score";
        public const string EventPresentOffer = "present_offer";
        public const string EventPurchaseRefund = "purchase_refund";
        public const string EventSearch = "search";
        public const string EventSelectContent = "select_content";
        public const string EventShare = "share";
        public const string EventSignUp = "sign_up";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string EventUnlockAchievement = "unlock_achievement";
        public const string EventViewItem = "view_item";
        public const string EventViewItemList = "view_item_list";
        public const string EventViewSearchResults = "view_search_results";
        public const string ParameterAchievementId = "achievement_id";
        public const string ParameterCharacter = "character";
        public const string ParameterContentType = "content_type";
        public const string ParameterCoupon = "coupon";
        public const string ParameterCurrency = "currency";
        public const string ParameterDestination = "destination";
        public const string ParameterEndDate = "end_date";
        public const string ParameterFlightNumber = "flight_number";
        public const string ParameterGroupId = "group_id";
        public const string ParameterItemCategory = "item_category";
        public const string ParameterItemId = "item_id";
        public const string ParameterItemLocationId = "item_location_id";
        public const string ParameterItemName = "item_name";
        public const string ParameterLevel = "level";
        public const string ParameterLocation = "location";
        public const string ParameterNumberOfNights = "number_of_nights";
        public const string ParameterNumberOfPassengers = "number_of_passengers";
        public const string ParameterNumberOfRooms = "number_of_rooms";
        public const string ParameterOrigin = "origin";
        public const string ParameterPrice = "price";
        public const string ParameterQuantity = "quantity";
        public const string ParameterScore = "score";
        public const string ParameterSearchTerm = "search_term";
        public const string ParameterShipping = "shipping";
        public const string ParameterSignUpMethod = "sign_up_method";
        public const string ParameterStartDate = "start_date";
        public const string ParameterTax = "tax";
        public const string ParameterTransactionId = "transaction_id";
        public const string ParameterTravelClass = "travel_class";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        /// <summary>
        /// Only the setting is logged, and later LogEvent calls still log after collection is
        /// disabled, unlike Firebase, where disabled collection records no events.
        /// </summary>
        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Debug.Log("[Analytics] Firebase collection " + (enabled ? "enabled" : "disabled"));
        }

        public static void SetUserId(string userId)
        {
            Debug.Log("[Analytics] Firebase user id " + userId);
        }

        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("[Analytics] Firebase user property " + name + "=" + property);
        }

        public static void LogEvent(string name)
        {
            Debug.Log("[Analytics] Firebase event " + name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var texts = new List<string>();
            foreach (Parameter parameter in parameters)
            {
                texts.Add(parameter.ToString());
            }
            Debug.Log("[Analytics] Firebase event " + name + " " + string.Join(" ", texts));
        }
    }
}
