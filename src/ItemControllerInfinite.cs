/*
 * Connects InfiniteScroll to Item scripts: after setup, each item update passes its index to the
 * Item under the reused object, and the parent ScrollRect moves without bounds.
 */
using UnityEngine.EventSystems;
using UnityEngine;


[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerInfinite : UIBehaviour, IInfiniteScrollSetup
{
  public void OnPostSetupItems()
  {
    var scroll = GetComponent<InfiniteScroll>();
    scroll.onUpdateItem.AddListener(OnUpdateItem);

    GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
  }

  public void OnUpdateItem(int itemCount, GameObject obj)
  {
    var script = obj.GetComponentInChildren<Item>();
    script.UpdateItem(itemCount);
  }
}
