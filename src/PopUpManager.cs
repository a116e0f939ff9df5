/*
 * Tracks the pop-up shown under the scene object named PopUp, creating and releasing instances
 * through the prefab factory and toggling a shared half blackout view. Every Show variant first
 * releases all shown pop-ups, adds the new instance to nowShownPopUp and may turn on the blackout.
 * They differ in animation and in whether creation waits behind a loading effect. Save and Pop
 * park and restore the first shown pop-up with its blackout state on two parallel stacks, and a
 * FIFO queue of callbacks lets callers defer a pop-up until none is shown.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopUpManager : SingletonMonoBehaviour<PopUpManager>
{
    [HideInInspector]
    public GameObject popUp;
    private BoxCollider boxCollider;
    [HideInInspector]
    public GameObject blackOutHaftView;
    public List<GameObject> nowShownPopUp = new List<GameObject>();
    private Queue<DelegateList.OnFinish> nextQueue = new Queue<DelegateList.OnFinish>();
    /// <summary>
    /// This stack and nowCacheBlackInfoQueue are pushed together in Save and popped together in
    /// Pop, so each blackout flag belongs to the pop-up at the same level; pushing to one alone
    /// would pair every later Pop with the wrong flag.
    /// </summary>
    public Stack<GameObject> nowCachePopUpQueue = new Stack<GameObject>();
    public Stack<bool> nowCacheBlackInfoQueue = new Stack<bool>();
    private void ShowBlackOutHalf()
    {
        // The blackout view is created on first use and reused afterwards. It sits at local z 2,
        // while pop-ups at depth 2 or more move to negative z, and its collider is re-enabled on
        // every call.
        if (blackOutHaftView == null)
        {
            blackOutHaftView = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(
                "PartBlackOutHalf",
                popUp
            );
        }
        blackOutHaftView.transform.localPosition = new Vector3(0f, 0f, 2f);
        blackOutHaftView.SetActive(true);
        blackOutHaftView.GetComponent<BoxCollider>().enabled = true;
    }
    public void Save()
    {
        if (nowShownPopUp.Count == 0)
        {
            return;
        }
        // Only the first shown pop-up is parked, and it is deactivated rather than released; the
        // list is emptied even if it held more entries.
        nowCachePopUpQueue.Push(nowShownPopUp[0]);
        if (blackOutHaftView == null)
        {
            nowCacheBlackInfoQueue.Push(false);
        }
        else
        {
            nowCacheBlackInfoQueue.Push(blackOutHaftView.activeSelf);
        }
        if (blackOutHaftView != null)
        {
            blackOutHaftView.SetActive(false);
        }
        nowShownPopUp[0].SetActive(false);
        nowShownPopUp.Clear();
    }
    public void Pop()
    {
        if (nowCachePopUpQueue.Count == 0)
        {
            return;
        }
        // A null entry is skipped, but its blackout flag is still popped so both stacks stay
        // aligned; the flag then shows or hides the blackout.
        GameObject gameObject = nowCachePopUpQueue.Pop();
        if (gameObject != null)
        {
            nowShownPopUp.Add(gameObject);
            gameObject.SetActive(true);
        }
        if (nowCacheBlackInfoQueue.Pop())
        {
            DisableClick();
        }
        else
        {
            EnableClick();
        }
    }
    public void Clear()
    {
        // Walks backwards because Dismiss removes each entry from nowShownPopUp. Cached pop-ups
        // are released too, since Save only deactivated them.
        for (int i = nowShownPopUp.Count - 1; i >= 0; i--)
        {
            Dismiss(nowShownPopUp[i]);
        }
        while (nowCachePopUpQueue.Count > 0)
        {
            Dismiss(nowCachePopUpQueue.Pop());
        }
        nowCachePopUpQueue.Clear();
        nowCacheBlackInfoQueue.Clear();
        nowShownPopUp.Clear();
    }
    public bool ShowQueuedPopUp()
    {
        // A queued callback runs only when no pop-up is shown, one per call, in the order queued;
        // the return value says whether one ran.
        if (nextQueue.Count != 0 && nowShownPopUp.Count == 0)
        {
            DelegateList.OnFinish onFinish = nextQueue.Dequeue();
            onFinish();
            return true;
        }
        return false;
    }
    public void PutQueuedPopUp(DelegateList.OnFinish onFinish)
    {
        nextQueue.Enqueue(onFinish);
    }
    protected override void Awake()
    {
        base.Awake();
        // Every Show call parents new pop-ups and the blackout under this object, so it is found
        // once here.
        popUp = GameObject.Find("PopUp");
    }
    public void DisableClick()
    {
        ShowBlackOutHalf();
    }
    public void EnableClick()
    {
        if (blackOutHaftView != null)
        {
            blackOutHaftView.SetActive(false);
        }
    }
    public GameObject ShowPopUp2(
        string prefabName,
        int depth = 1,
        bool playAnotherAnim = false,
        bool disableClick = true
    )
    {
        DismissAllPopUp();
        GameObject gameObject = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(
            prefabName,
            popUp
        );
        nowShownPopUp.Add(gameObject);
        // Depth 1 keeps the prefab's own z, and each extra level moves the pop-up 10 units toward
        // negative z, so depth 3 gives local z -20.
        if (depth >= 2)
        {
            gameObject.transform.SetLocalPositionZ(-10 * (depth - 1));
        }
        if (disableClick)
        {
            DisableClick();
        }

        // The default animation grows the pop-up from zero scale to full size over 1.1 seconds
        // while moving it from the origin; the other slides it in from local x -720 over 1.5
        // seconds.
        if (playAnotherAnim == false)
        {
            iTween.Init(gameObject);
            gameObject.transform.localScale = new Vector3(0, 0, base.transform.position.z);
            iTween.ScaleTo(
                gameObject,
                new Hashtable { { "x", 1 }, { "y", 1 }, { "z", 1 }, { "time", 1.1f } }
            );
            iTween.MoveFrom(gameObject, new Hashtable { { "x", 0 }, { "y", 0 }, { "time", 1.0f } });
        }
        else
        {
            iTween.Init(gameObject);
            iTween.MoveFrom(
                gameObject,
                new Hashtable
                {
                    { "x", -720f },
                    { "y", 0f },
                    { "time", 1.5f },
                    { "isLocal", true },
                }
            );
        }
        return gameObject;
    }
    public GameObject ShowPopUp(
        string prefabName,
        int depth = 1,
        bool playAnotherAnim = false,
        bool disableClick = true
    )
    {
        DismissAllPopUp();
        GameObject gameObject = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(
            prefabName,
            popUp
        );
        nowShownPopUp.Add(gameObject);
        if (depth >= 2)
        {
            gameObject.transform.SetLocalPositionZ(-10 * (depth - 1));
        }
        if (disableClick)
        {
            DisableClick();
        }
        return gameObject;
    }
    public void ShowPopUpWithLoading(
        string prefabName,
        int depth = 1,
        bool playAnotherAnim = false,
        bool disableClick = true
    )
    {
        // Creation runs inside the callback given to the loading effect, so nothing is shown until
        // that callback fires; ShowPopUpWithLoadingSoon does the same through the loading call
        // without animation.
        SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() =>
        {
            DismissAllPopUp();
            GameObject gameObject = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(
                prefabName,
                popUp
            );
            nowShownPopUp.Add(gameObject);
            if (depth >= 2)
            {
                gameObject.transform.SetLocalPositionZ(-10 * (depth - 1));
            }
            if (disableClick)
            {
                DisableClick();
            }
        });
    }
    public void ShowPopUpWithLoadingSoon(
        string prefabName,
        int depth = 1,
        bool playAnotherAnim = false,
        bool disableClick = true
    )
    {
        SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithoutAnim(() =>
        {
            DismissAllPopUp();
            GameObject gameObject = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(
                prefabName,
                popUp
            );
            nowShownPopUp.Add(gameObject);
            if (depth >= 2)
            {
                gameObject.transform.SetLocalPositionZ(-10 * (depth - 1));
            }
            if (disableClick)
            {
                DisableClick();
            }
        });
    }
    public GameObject ShowPopUpWithoutAnim(string prefabName, int depth = 1)
    {
        DismissAllPopUp();
        GameObject gameObject = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(
            prefabName,
            popUp
        );
        nowShownPopUp.Add(gameObject);
        if (depth >= 2)
        {
            gameObject.transform.SetLocalPositionZ(-10 * (depth - 1));
        }
        // Unlike ShowPopUp, this variant and ShowPopUpPostAnim always turn on the blackout.
        DisableClick();
        return gameObject;
    }
    public GameObject ShowPopUpPostAnim(string prefabName, int depth = 1)
    {
        DismissAllPopUp();
        GameObject gameObject = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(
            prefabName,
            popUp
        );
        nowShownPopUp.Add(gameObject);
        if (depth >= 2)
        {
            gameObject.transform.SetLocalPositionZ(-10 * (depth - 1));
        }
        DisableClick();
        iTween.Init(gameObject);
        // Starts flattened to a tenth of its height and bounces open to full scale over 1.1
        // seconds.
        gameObject.transform.localScale = new Vector3(1, 0.1f, base.transform.position.z);
        iTween.ScaleTo(
            gameObject,
            new Hashtable
            {
                { "x", 1 },
                { "y", 1 },
                { "z", 1 },
                { "easeType", "easeOutBounce" },
                { "time", 1.1f },
            }
        );
        return gameObject;
    }
    public bool isShownPopUp()
    {
        if (nowShownPopUp.Count == 0)
        {
            return false;
        }
        return true;
    }
    public bool isShown(string name)
    {
        for (int i = 0; i < nowShownPopUp.Count; i++)
        {
            if (nowShownPopUp[i] != null && nowShownPopUp[i].name == name)
            {
                return true;
            }
        }
        return false;
    }
    public void Dismiss(GameObject gameObject)
    {
        // The blackout is hidden on every call, even for an untracked object. Tweens are stopped
        // only for tracked pop-ups, yet the object is released to the factory either way.
        if (blackOutHaftView != null)
        {
            blackOutHaftView.SetActive(false);
        }
        if (nowShownPopUp.Contains(gameObject))
        {
            iTween.Stop(gameObject);
            nowShownPopUp.Remove(gameObject);
        }
        SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(gameObject);
    }
    public void DismissAllPopUp()
    {
        if (blackOutHaftView != null)
        {
            blackOutHaftView.SetActive(false);
        }
        // Entries are released without stopping their tweens, and the list is emptied after the
        // loop so it is not changed during iteration.
        foreach (GameObject current in nowShownPopUp)
        {
            SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(current);
        }
        nowShownPopUp.Clear();
    }
    /// <summary>
    /// Depths passed to ShowPopUp; BASE_UPDATE is the base depth 1 (the same pop-up is shown at
    /// depth 1 in the tag battle).
    /// </summary>
    public class Type
    {
        public const int BASE_UPDATE = 1;
    }
}
