/*
 * Holds a border sprite and four part slots for the card library screen. ShowDetail passes the
 * chosen index on to the owning ScreenLibraryController.
 */
using UnityEngine;

public class PartLibraryBorderController : IxdaLixPartableBehaviour<ScreenLibraryController>
{
    private const int Max_Card_Per_Border = 4;

    public SpriteRenderer borderSpriteImage;
    public IxdaLixPart[] partLibraryItem = new IxdaLixPart[Max_Card_Per_Border];

    public void CardDisplay(Card card, int pos)
    {
    }

    public void PutCardIdSetTrue(int recordId)
    {
    }

    public void HideTeam()
    {
    }

    public void ShowTeam()
    {
    }

    public void ShowDetail(int index)
    {
        owner.ShowDetail(index);
    }
}
