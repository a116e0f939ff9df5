/*
 * Sets the parent ScrollRect to unrestricted movement and records that setup has run; OnUpdateItem
 * forwards to Item only while isSetuped is still false.
 */
using UnityEngine.EventSystems;
using UnityEngine;


[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLoop : UIBehaviour, IInfiniteScrollSetup
{
  bool isSetuped = false;

  public void OnPostSetupItems()
  {
    GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
    isSetuped = true;
  }

  public void OnUpdateItem(int itemCount, GameObject obj)
  {
    if (isSetuped) {
      return;
    }
    var script = obj.GetComponentInChildren<Item>();
    script.UpdateItem(itemCount);
  }
}
