/*
 * Bounded list for ranking rows: the content height is sized for max items, and only indices 0 to
 * max - 1 are shown and filled.
 */
using UnityEngine;
using UnityEngine.EventSystems;


[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLimited : UIBehaviour, IInfiniteScrollSetup
{

  /// <summary>
  /// Range limits only the Inspector; SetMax accepts any value.
  /// </summary>
  [Range(1, 999)]
  [SerializeField]
  private int max = 30;

  public void SetMax(int max)
  {
    this.max = max;
    // Reruns setup so the content height follows the new max.
    OnPostSetupItems();
  }

  public void OnPostSetupItems()
  {
    var scroll = GetComponent<InfiniteScroll>();
    scroll.onUpdateItem.AddListener(OnUpdateItem);

    GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;

    //Scrollview内のContent部分のRectTransform
    var content = GetComponent<RectTransform>();
    //サイズを一度変更するため変数に保持
    var tempSizeDelta = content.sizeDelta;
    //サイズをスクリプト側で直接指定
    tempSizeDelta.y = scroll.ItemScale * max;
    // Example: ItemScale 100 with max 30 gives a content height of 3000.
    content.sizeDelta = tempSizeDelta;
  }

  public void OnUpdateItem(int itemCount, GameObject obj)
  {
    // An index outside 0 to max - 1 hides the reused object instead of drawing a row.
    if (itemCount < 0 || itemCount >= max) {
      obj.SetActive(false);
    } else {
      obj.SetActive(true);
      PartTGEventRankingRecordController script = obj.GetComponentInChildren<PartTGEventRankingRecordController>();
      script.UpdateItem(itemCount);
    }
  }
}
