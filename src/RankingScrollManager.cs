/*
 * Logs each infinite-scroll setup callback to the Unity console without changing any items.
 */
using UnityEngine;

public class RankingScrollManager : IInfiniteScrollSetup
{


    void Start()
    {

    }

    public void OnPostSetupItems()
    {
        Debug.Log("OnPostSetupItems");
    }

    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        Debug.Log("itemCount" + itemCount);
        Debug.Log("obj" + obj.name);
    }

}
