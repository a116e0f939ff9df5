/*
 * A paged popup that lists card shop entries for one currency, chocolate or cookie. A fixed set of
 * record slots (anchorRecord) is refilled from CardShopDao's list for each page. Start opens on
 * page 1 with cookies, the type buttons switch the currency, and the next and back buttons wrap
 * around at the ends. Back closes the popup through the PopUpManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// カードショップのアイコン一覧
/// </summary>
public class PopUpCardShopController : MonoBehaviour, IBackable
{
    public IxdaLixPart[] anchorRecord;

    public GameObject labelSpriteTypeTextChocolate;
    public GameObject labelSpriteTypeImageChocolate;
    public GameObject labelSpriteTypeTextCookie;
    public GameObject labelSpriteTypeImageCookie;


    private List<CardShop> list;


    /// <summary>
    /// ページ選択用テキスト
    /// </summary>
    public TextMesh maxPageTextView;
    public TextMesh nowPageTextView;

    public GameObject nextButtonView;
    public GameObject backButtonView;


    /// <summary>
    /// Page numbers are 1-based.
    /// </summary>
    private int nowPage = 1;
    private EnumPresentType type;

    private void Start()
    {
        this.nowPage = 1;
        this.type = EnumPresentType.Cookie;
        this.UpdateList();
    }


    /// <summary>
    /// クリックボタンスプライト　チョコボタン
    /// </summary>
    public void LabelSpriteTypeImageChocolate()
    {
        // UpdateList shows the chocolate image only while the type is Chocolate, so pressing it
        // switches to the other currency, Cookie.
        this.type = EnumPresentType.Cookie;
        this.UpdateList();
    }

    /// <summary>
    /// クリックボタンスプライト　クッキーボタン
    /// </summary>
    public void LabelSpriteTypeImageCookie()
    {
        // Like the chocolate button, the cookie image is visible only while the type is Cookie, so
        // pressing it switches to Chocolate.
        this.type = EnumPresentType.Chocolate;
        this.UpdateList();
    }

    public void ButtonBack()
    {
        // The list is fetched again so that the page count reflects the current data before the
        // page is moved.
        this.list = CardShopDao.GetInst().GetAll(this.type);
        // Rounds the page count up: 7 entries with 3 slots give 6 / 3 + 1 = 3 pages, and an empty
        // list gives -1 / 3 + 1 = 1, because integer division truncates toward zero.
        var maxPage = (this.list.Count - 1) / this.anchorRecord.Length + 1;
        if (this.nowPage <= 1)
        {
            // Going back from page 1 wraps to the last page.
            this.nowPage = maxPage;
        }
        else
        {
            this.nowPage--;
        }

        this.UpdateList();
        SoundManagerFacede.Instance.PlayEffect("SfxNextBackpage");
    }

    public void ButtonNext()
    {
        this.list = CardShopDao.GetInst().GetAll(this.type);
        var maxPage = (this.list.Count - 1) / this.anchorRecord.Length + 1;
        if (this.nowPage >= maxPage)
        {
            // Going forward from the last page wraps to page 1.
            this.nowPage = 1;
        }
        else
        {
            this.nowPage++;
        }

        this.UpdateList();
        SoundManagerFacede.Instance.PlayEffect("SfxNextBackpage");
    }

    private void UpdateList()
    {
        // nowPage is kept when the type changes, so only the slots are refilled; slots past the
        // end of the list are hidden.
        this.list = CardShopDao.GetInst().GetAll(this.type);

        var maxPage = (this.list.Count - 1) / this.anchorRecord.Length + 1;
        this.maxPageTextView.text =  maxPage + string.Empty;
        this.nowPageTextView.text = this.nowPage + string.Empty;

        for (var i = 0; i < this.anchorRecord.Length; i++)
        {
            var target = this.anchorRecord[i].part;
            // Index into the list, for example page 2 with 3 slots puts slot 1 at index 4.
            var no     = i + (this.nowPage - 1) * this.anchorRecord.Length;

            if (no >= this.list.Count)
            {
                target.SetActive(false);
                continue;
            }

            target.SetActive(true);
            target.GetComponent<PartCardShopRecordController>().Show(list[no], this.type);
        }

        // Only the current type's label and image are shown, and the visible image is the button
        // that switches to the other type.
        switch (this.type)
        {
            case EnumPresentType.Chocolate:
                labelSpriteTypeTextChocolate.SetActive(true);
                labelSpriteTypeImageChocolate.SetActive(true);
                labelSpriteTypeTextCookie.SetActive(false);
                labelSpriteTypeImageCookie.SetActive(false);
                break;
            case EnumPresentType.Cookie:
                labelSpriteTypeTextChocolate.SetActive(false);
                labelSpriteTypeImageChocolate.SetActive(false);
                labelSpriteTypeTextCookie.SetActive(true);
                labelSpriteTypeImageCookie.SetActive(true);
                break;
            default:
                Debug.LogError("type shouldn't be " + type.ToString());
                break;
        }
    }

    /// <summary>
    /// Dismisses this popup, then pops the PopUpManager.
    /// </summary>
    public void Back()
    {
        PopUpManager.Instance.Dismiss(this.gameObject);
        PopUpManager.Instance.Pop();
    }
}
