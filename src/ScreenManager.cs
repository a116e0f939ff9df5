/*
 * Owns the full-screen view under the scene object named Screen, shown and released through the
 * prefab factory. Every show path tears down all screens, pop-ups and confirms before creating the
 * new screen and handing it to the optional callback. ShowScreen first runs a loader step for
 * certain screen names, while the other two variants wrap the same work in a loading effect or do
 * it at once. Save and Pop park and restore the first shown screen on a stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenManager : SingletonMonoBehaviour<ScreenManager>
{
    public delegate void OnShowFinish(GameObject screen);
    [HideInInspector]
    public GameObject screen;
    public List<GameObject> nowShownScreen = new List<GameObject>();
    public Stack<GameObject> nowCachePopUpQueue = new Stack<GameObject>();
    protected override void Awake()
    {
        base.Awake();
        screen = GameObject.Find("Screen");
    }
    public void Save()
    {
        if (nowShownScreen.Count == 0)
        {
            return;
        }
        // A null first entry is dropped without being cached, but the list is cleared regardless.
        if (nowShownScreen[0] != null)
        {
            nowShownScreen[0].SetActive(false);
            nowCachePopUpQueue.Push(nowShownScreen[0]);
        }
        nowShownScreen.Clear();
    }
    public void Clear()
    {
        for (int i = nowShownScreen.Count - 1; i >= 0; i--)
        {
            Dismiss(nowShownScreen[i]);
        }
        while (nowCachePopUpQueue.Count > 0)
        {
            Dismiss(nowCachePopUpQueue.Pop());
        }
        nowCachePopUpQueue.Clear();
        nowShownScreen.Clear();
    }
    public GameObject Pop()
    {
        // Reactivates the top cached screen and adds it to the list without dismissing what is
        // already shown; an empty stack returns null.
        if (nowCachePopUpQueue.Count != 0)
        {
            GameObject gameObject = nowCachePopUpQueue.Pop();
            nowShownScreen.Add(gameObject);
            gameObject.SetActive(true);
            return gameObject;
        }
        return null;
    }
    public List<GameObject> GetNowShownScreen()
    {
        // Returns the live list, so callers that modify it change the manager's state.
        return nowShownScreen;
    }
    public void DismissAllScreen()
    {
        foreach (GameObject current in nowShownScreen)
        {
            // Unity's null check also matches destroyed objects, so those entries are skipped
            // instead of being passed to the factory.
            if (current != null)
            {
                SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(current);
            }
        }
        nowShownScreen.Clear();
    }
    public bool isShown(string name)
    {
        for (int i = 0; i < nowShownScreen.Count; i++)
        {
            if (nowShownScreen[i] != null && nowShownScreen[i].name == name)
            {
                return true;
            }
        }
        return false;
    }
    public void Dismiss(GameObject gameObject, bool unLoadAll = true)
    {
        if (nowShownScreen.Contains(gameObject))
        {
            nowShownScreen.Remove(gameObject);
        }
        SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(gameObject);
    }
    public void ShowScreen(
        string prefabName,
        ScreenManager.OnShowFinish onShowFinish = null,
        bool needClear = false
    )
    {
        // The teardown and creation are held in a closure so the loader paths can run them after
        // StartLoad completes, while other screens run them immediately.
        DelegateList.OnFinish onFinish = delegate
        {
            DismissAllScreen();
            SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
            SingletonMonoBehaviour<ConfirmManager>.Instance.DismissAllConnfirm();
            GameObject gameObject = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(
                prefabName,
                screen
            );
            nowShownScreen.Add(gameObject);
            if (onShowFinish != null)
            {
                onShowFinish(gameObject);
            }
        };
        // These five screens load the temporary audio list, pool objects by the explore tag, load
        // the listed prefabs and initialise TTSManager before the screen is built.
        if (
            prefabName == "ScreenOpening2"
            || prefabName == "ScreenOpening"
            || prefabName == "ScreenTournamentExplore"
            || prefabName == "ScreenExplore"
            || prefabName == "ScreenTagPlayBattle"
        )
        {
            SingletonMonoBehaviour<LoadManager>.Instance.LoadAudioList(
                MyConst.temporaryPoolAudioList
            );
            SingletonMonoBehaviour<LoadManager>.Instance.PoolGameObjectByTag(MyConst.tagExplore);
            SingletonMonoBehaviour<LoadManager>.Instance.LoadPrefabs(MyConst.loaledPrefabNameList);
            SingletonMonoBehaviour<TTSManager>.Instance.Init();
            SingletonMonoBehaviour<LoadManager>.Instance.StartLoad(onFinish, true);
        }
        else if (prefabName == "ScreenQuest" && needClear)
        {
            SingletonMonoBehaviour<LoadManager>.Instance.ClearAllGamesObjects();
            SingletonMonoBehaviour<LoadManager>.Instance.ClearAllSprites();
            SingletonMonoBehaviour<EasySoundManager>.Instance.ClearTemporary();
            SingletonMonoBehaviour<LoadManager>.Instance.StartLoad(onFinish, true);
            SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
        }
        else
        {
            onFinish();
        }
    }
    public void ShowScreenWithLoading(
        string prefabName,
        ScreenManager.OnShowFinish onShowFinish = null
    )
    {
        Action action = delegate
        {
            DismissAllScreen();
            SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
            SingletonMonoBehaviour<ConfirmManager>.Instance.DismissAllConnfirm();
            GameObject gameObject = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(
                prefabName,
                screen
            );
            nowShownScreen.Add(gameObject);
            if (onShowFinish != null)
            {
                onShowFinish(gameObject);
            }
        };
        SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(action);
    }
    public GameObject ShowScreenWithoutLoad(string prefabName)
    {
        DismissAllScreen();
        SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
        SingletonMonoBehaviour<ConfirmManager>.Instance.DismissAllConnfirm();
        GameObject gameObject = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(
            prefabName,
            screen
        );
        nowShownScreen.Add(gameObject);
        return gameObject;
    }
    /// <summary>
    /// Must be started as a coroutine; it waits 0.2 seconds of scaled game time before calling
    /// onFinish, so a zero timeScale holds it back.
    /// </summary>
    public IEnumerator OpenLater(DelegateList.OnFinish onFinish)
    {
        yield return new WaitForSeconds(0.2f);
        onFinish();
    }
}
