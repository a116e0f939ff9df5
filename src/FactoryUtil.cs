/// <summary>
/// Saves, per 1-based slot index, the id of a chosen card in player prefs; loading returns null
/// when the stored id (default -1) matches no card.
/// </summary>
public class FactoryUtil
{
    public static CardOnHand GetSelectedCardOnHandId(int index)
    {
        int id = IxdaLixPlayerPrefs.GetInt("PREF_KEY_FACTORY_CHARACTOR" + index, -1);
        CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(id);
        if (cardOnHand == null)
        {
            return null;
        }
        return cardOnHand;
    }

    public static void Set(int index, int cardOnHandId)
    {
        IxdaLixPlayerPrefs.SetInt("PREF_KEY_FACTORY_CHARACTOR" + index, cardOnHandId);
    }
}
