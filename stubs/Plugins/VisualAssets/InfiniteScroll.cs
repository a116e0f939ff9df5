// Stand-in for the InfiniteScroll list component: item size and the item-update event. At start it tells its
// setup components (OnPostSetupItems) and then updates each item, its children in order (nothing scrolls);
// Item is its list-entry component.
using System;
using UnityEngine;
using UnityEngine.Events;

public class InfiniteScroll : MonoBehaviour
{
    [Serializable]
    public class OnItemPositionChange : UnityEvent<int, GameObject>
    {
    }

    public float itemScale;

    public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

    public float ItemScale
    {
        get { return itemScale; }
    }

    void Start()
    {
        SendMessage("OnPostSetupItems", SendMessageOptions.DontRequireReceiver);
        for (int i = 0; i < transform.childCount; i++)
        {
            onUpdateItem.Invoke(i, transform.GetChild(i).gameObject);
        }
    }
}

public class Item : MonoBehaviour
{
    public int index;

    public void UpdateItem(int count)
    {
        index = count;
    }
}
