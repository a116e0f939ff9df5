// Stand-in for the Unibill billing plug-in: a store product (id, localized price, receipt of the last purchase),
// the purchase event and the biller's ready state.
public class PurchasableItem
{
    public PurchasableItem(string id, decimal price)
    {
        Id = id;
        localizedPrice = price;
        localizedPriceString = "¥" + price.ToString("0");
        isoCurrencySymbol = "JPY";
    }

    public string Id { get; private set; }

    public decimal localizedPrice { get; private set; }

    public string localizedPriceString { get; private set; }

    public string isoCurrencySymbol { get; private set; }

    public string receipt { get; internal set; }
}

public class PurchaseEvent
{
    public PurchaseEvent(PurchasableItem purchasedItem)
    {
        PurchasedItem = purchasedItem;
    }

    public PurchasableItem PurchasedItem { get; private set; }
}

public enum UnibillState
{
    SUCCESS,
    SUCCESS_WITH_ERRORS,
    CRITICAL_ERROR,
}
