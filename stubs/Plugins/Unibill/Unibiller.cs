// Stand-in for the Unibill billing plug-in: the store answers at once; every purchase is cancelled (unpaid)
// unless a test sets TestPurchaseSucceeds to the product id; restoring restores nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Purchase counts live only in memory here and start at 0 on each run, unlike Unibill, which keeps
/// its transaction record across runs.
/// </summary>
public static class Unibiller
{
    // Test hook: the product id whose purchase completes (null: every purchase is cancelled). Only a test sets it.
    public static string TestPurchaseSucceeds;

    // The products the game asks for, with prices in yen.
    static readonly PurchasableItem[] items =
    {
        new PurchasableItem("chocolate1", 100), new PurchasableItem("chocolate6", 300),
        new PurchasableItem("chocolate12", 500), new PurchasableItem("chocolate30", 1000),
        new PurchasableItem("chocolate60", 1500), new PurchasableItem("chocolate85", 1800),
        new PurchasableItem("firstbuy", 120), new PurchasableItem("tengachabuy", 1000),
        new PurchasableItem("login_choco", 120), new PurchasableItem("lottery_ticket", 100),
        new PurchasableItem("gacha_clear", 100), new PurchasableItem("phonetic_stage", 360),
        new PurchasableItem("ticket_low", 120), new PurchasableItem("ticket_middle", 1200),
        new PurchasableItem("ticket_high", 4800), new PurchasableItem("rk_pronunciation", 300),
        new PurchasableItem("toiec_word", 960), new PurchasableItem("delete_ad", 100),
        new PurchasableItem("ap_twice", 200), new PurchasableItem("progress_half", 200),
        new PurchasableItem("deckcost_add25", 200), new PurchasableItem("droprate_add50", 300),
        new PurchasableItem("maxcard_add50", 300), new PurchasableItem("maxfriend_add10", 500),
        new PurchasableItem("deck_add5", 200), new PurchasableItem("deck_add10", 480),
        new PurchasableItem("ap_unlimited", 960), new PurchasableItem("lottery_lucky", 960),
    };

    // Completed purchases in this process, by product id.
    static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

    static int orderNumber;

    public static event Action<UnibillState> onBillerReady;

    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

    public static event Action<PurchasableItem> onPurchaseCancelled;

    public static event Action<PurchasableItem> onPurchaseFailed;

    public static event Action<bool> onTransactionsRestored;

    public static PurchasableItem[] AllPurchasableItems
    {
        get { return (PurchasableItem[])items.Clone(); }
    }

    public static void Initialise()
    {
        if (onBillerReady != null)
        {
            onBillerReady(UnibillState.SUCCESS);
        }
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        return Array.Find(items, item => item.Id == id);
    }

    public static int GetPurchaseCount(string id)
    {
        int count;
        purchaseCounts.TryGetValue(id, out count);
        return count;
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        return GetPurchaseCount(item.Id);
    }

    public static void initiatePurchase(string purchasableId, string developerPayload)
    {
        PurchasableItem item = GetPurchasableItemById(purchasableId);
        if (item == null)
        {
            Debug.Log("[Billing] unknown product " + purchasableId);
            if (onPurchaseFailed != null)
            {
                onPurchaseFailed(null);
            }
            return;
        }
        if (purchasableId != TestPurchaseSucceeds)
        {
            Debug.Log("[Billing] purchase cancelled: " + purchasableId);
            if (onPurchaseCancelled != null)
            {
                onPurchaseCancelled(item);
            }
            return;
        }
        orderNumber++;
        purchaseCounts[purchasableId] = GetPurchaseCount(purchasableId) + 1;
        // The receipt is made up here from a local order number and the signature "local", whereas
        // Unibill hands over the receipt the store returns.
        item.receipt = "{\"json\":\"{\\\"orderId\\\":\\\"local-" + orderNumber + "\\\",\\\"productId\\\":\\\"" + purchasableId
            + "\\\"}\",\"signature\":\"local\"}";
        Debug.Log("[Billing] purchased: " + purchasableId);
        if (onPurchaseCompleteEvent != null)
        {
            onPurchaseCompleteEvent(new PurchaseEvent(item));
        }
    }

    public static void restoreTransactions()
    {
        if (onTransactionsRestored != null)
        {
            onTransactionsRestored(true);
        }
    }
}
