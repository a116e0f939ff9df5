// Stand-in for the InfiniteScroll list component: state only (item size and the item-update event); Item is
// its list-entry component.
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
}

public class Item : MonoBehaviour
{
    public int index;

    public void UpdateItem(int count)
    {
        index = count;
    }
}
