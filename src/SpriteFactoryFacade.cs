/*
 * Serves sprites from a cache keyed by full storage path, filled from asset bundle files that are
 * downloaded when missing, and serves built-in sprites from SpriteContainerManager. LoadSprite
 * answers from the cache, or else hands the caller a placeholder and starts PreLoadCoroutine.
 * PreLoadCoroutine queues callbacks per path so a path is fetched once, then goes through
 * DownLoadSpriteCoroutine and LoadStart, which caps concurrent decodes. LoadSpriteByByte and
 * LoadAssetBundle fill loadedSpriteMap before the queue is drained. Per-card usage counts decide
 * which card sprites UnLoadUnUseCard may evict, and a bundle file that fails to decode is deleted
 * so a later request downloads it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class SpriteFactoryFacade : SingletonMonoBehaviour<SpriteFactoryFacade>
{
    #region Params


    /// <summary>
    /// Keys are built as storage base path + type folder + lower-cased id, the same way LoadSprite
    /// and UseCard build them.
    /// </summary>
    public Dictionary<string, Sprite> loadedSpriteMap = new Dictionary<string, Sprite>();
    /// <summary>
    /// A key is present only while a load for that path is in flight; its queue holds every caller
    /// waiting for the result.
    /// </summary>
    public Dictionary<string, Queue<Action<Sprite>>> loadedSpriteQueueMap = new Dictionary<string, Queue<Action<Sprite>>>();
    /// <summary>
    /// Load actions waiting for a free decode slot; being a stack, the most recently deferred one
    /// runs first.
    /// </summary>
    private Stack<Action> loadinSpriteStack = new Stack<Action>();
    /// <summary>
    /// Paths whose bundle is currently being decoded; its Count is compared with LOADING_AMOUNT to
    /// decide whether a new load may start.
    /// </summary>
    private List<string> loadingCount = new List<string>();
    private const int LOADING_AMOUNT = 15;
    private List<string> lockPath = new List<string>();
    /// <summary>
    /// Card sprite path mapped to how many users currently hold it, kept by UseCard and UnUseCard.
    /// </summary>
    public Dictionary<string, int> usingCardCountDic = new Dictionary<string, int>();
    #endregion

    #region UnLoad
    /// <summary>
    /// Clearing the queue map means callbacks still waiting are never called, because onFinish in
    /// PreLoadCoroutine returns early when its key is gone. The two unload calls then free the
    /// memory the dropped references held.
    /// </summary>
    public void UnLoadAllSprite()
    {
        loadedSpriteMap.Clear();
        loadedSpriteQueueMap.Clear();
        loadinSpriteStack.Clear();
        SingletonMonoBehaviour<LoadManager>.Instance.UnloadAssetBundle();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Removes the cached sprite of every path that has a usage entry, whatever its count, then
    /// resets all counts.
    /// </summary>
    public void UnLoadAllCard()
    {
        foreach (string path in usingCardCountDic.Keys)
        {
            if (loadedSpriteMap.ContainsKey(path))
            {
                loadedSpriteMap.Remove(path);
            }
        }
        usingCardCountDic.Clear();
        SingletonMonoBehaviour<LoadManager>.Instance.UnloadAssetBundle();
        Resources.UnloadUnusedAssets();
    }

    public void UseCard(string id)
    {
        // Built the same way as the Card path in LoadSprite, so this count matches the cache key
        // of that sprite.
        string path = IxdaLixUtil.GetStorageBasePath() + AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Card) + id.ToLower();
        if (usingCardCountDic.ContainsKey(path))
        {
            usingCardCountDic[path]++;
        }
        else
        {
            usingCardCountDic.Add(path, 1);
        }
    }
    public void UnUseCard(string id)
    {
        string path = IxdaLixUtil.GetStorageBasePath() + AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Card) + id.ToLower();
        if (usingCardCountDic.ContainsKey(path))
        {
            usingCardCountDic[path]--;
        }
    }

    /// <summary>
    /// cacheより容量が大きい場合、使われていないカードは削除
    /// 削除数がdeleteに達したらそこで終了
    /// </summary>
    public void UnLoadUnUseCard(int cache, int delete)
    {
        // For example, with 120 tracked cards and cache 100, residual is 20. Only entries whose
        // count is 0 or below and whose sprite is cached are evicted, and the loop stops after
        // delete evictions, so delete 10 removes at most 10. With delete 0 or below, the loop
        // stops after the first eviction.
        int residual = usingCardCountDic.Count - cache;
        if (residual <= 0)
        {
            return;
        }
        int count = 0;
        // Keys are collected and removed after the loop, because a Dictionary cannot be changed
        // while its Keys are being enumerated.
        List<string> deleteKeys = new List<string>();
        foreach (string path in usingCardCountDic.Keys)
        {
            if (usingCardCountDic[path] <= 0 && loadedSpriteMap.ContainsKey(path))
            {
                loadedSpriteMap.Remove(path);
                residual--;
                deleteKeys.Add(path);
                count++;
                if (count >= delete)
                {
                    break;
                }
            }
        }
        foreach (string key in deleteKeys)
        {
            usingCardCountDic.Remove(key);
        }
        SingletonMonoBehaviour<LoadManager>.Instance.UnloadAssetBundle();
        Resources.UnloadUnusedAssets();
    }
    #endregion


    public void DownLoadZip(string url, string zipPath2, Action<bool, string, string> onLoadFinish)
    {
        var url_ = url;
        // Success is judged by whether the zip file exists, not by the success flag. The caller is
        // told true before extraction runs, and the zip is deleted whether extraction completes or
        // throws.
        Action<bool, string> finishOnLoad = delegate (bool success, string zipPath)
        {
            if (IxdaLixUtil.HasFile(zipPath))
            {
                onLoadFinish(true, zipPath, url_);
                try
                {
					ZipUtil.ExtractZipFile(zipPath, IxdaLixUtil.GetStorageBasePath());
                    File.Delete(zipPath);
                }
                catch (Exception)
                {
                    File.Delete(zipPath);
                }
            }
            else
            {
                onLoadFinish(false, zipPath, url_);
            }
        };

        SingletonMonoBehaviour<NetWorkManager>.Instance.LoadByteArrayFromUrl(url, zipPath2, 60.0f, finishOnLoad, true);
    }
    #region PreLoad

    public void PreLoadCoroutine(string spritePath, Action<Sprite> onLoadFinish)
    {
        // Runs once the load ends: each waiting callback receives the cached sprite, or null if
        // none was cached. Removing the key afterwards lets a later request start a new load.
        Action onFinish = delegate ()
        {
            if (!loadedSpriteQueueMap.ContainsKey(spritePath))
            {
                return;
            }
            if (loadedSpriteMap.ContainsKey(spritePath))
            {
                while (loadedSpriteQueueMap[spritePath].Count > 0)
                {
                    Action<Sprite> onLoadFinishStack = loadedSpriteQueueMap[spritePath].Dequeue();
                    onLoadFinishStack(loadedSpriteMap[spritePath]);
                }
            }
            else
            {
                while (loadedSpriteQueueMap[spritePath].Count > 0)
                {
                    Action<Sprite> onLoadFinishStack = loadedSpriteQueueMap[spritePath].Dequeue();
                    onLoadFinishStack(null);
                }
            }
            loadedSpriteQueueMap.Remove(spritePath);
        };

        //load中ならスタックしてダブルロードはさける
        if (loadedSpriteQueueMap.ContainsKey(spritePath))
        {
            loadedSpriteQueueMap[spritePath].Enqueue(onLoadFinish);
            return;
        }
        loadedSpriteQueueMap.Add(spritePath, new Queue<Action<Sprite>>());
        loadedSpriteQueueMap[spritePath].Enqueue(onLoadFinish);
        // Reached whether the file was just downloaded or already on disk; if the file is still
        // missing, for example when offline, every waiter receives null.
        DownLoadSpriteCoroutine(spritePath,delegate(bool success, string path)
        {
            if (loadedSpriteMap.ContainsKey(path))
            {
                onFinish();
                return;
            }
            if (!IxdaLixUtil.HasFile(spritePath))
            {
                onFinish();
                return;
            }
            LoadStart(path, onFinish);
        });
    }

    /// <summary>
    /// The action is pushed first and run at once only while fewer than LOADING_AMOUNT (15) bundles
    /// are being decoded. For example, with 15 paths in loadingCount a new load stays on the stack
    /// until a finishing load pops it.
    /// </summary>
    private void LoadStart(string path, Action onFinish)
    {
        Action onLoadFinish = delegate ()
        {
            onFinish();
            // Each finished load starts at most one deferred action, which keeps the number of
            // running decodes at the cap.
            if (loadinSpriteStack.Count > 0)
            {
                var action2 = loadinSpriteStack.Pop();
                action2();
            }
        };
        Action action = delegate ()
        {
            if (loadedSpriteMap.ContainsKey(path))
            {
                  onLoadFinish();
            }
            else
            {
                    // The file is read synchronously here; only bundle decoding runs as a
                    // coroutine.
                    var b = File.ReadAllBytes(path);
                    this.StartCoroutine(LoadSpriteByByte(path, b, onLoadFinish));
            }

        };
        loadinSpriteStack.Push(action);
        if (loadingCount.Count < LOADING_AMOUNT)
        {
            var a = loadinSpriteStack.Pop();
            a();
        }
    }
    #endregion

    #region DownLoad
    /// <summary>
    /// Downloads one path at a time: the next path is dequeued only from the finish callback of the
    /// previous one, and every path is reported whether its download succeeded or not.
    /// </summary>
    public void DownLoadSprite(Queue<string> loadTaskQueue, Action<string> onDownLoadFinished)
    {
        if (loadTaskQueue.Count == 0)
        {
            return;
        }
        var spritePath = loadTaskQueue.Dequeue();

        Action<bool, string> finishOnLoad = delegate (bool success, string path)
        {
            onDownLoadFinished(path);
            DownLoadSprite(loadTaskQueue, onDownLoadFinished);
        };

        DownLoadSpriteCoroutine(spritePath, finishOnLoad);
    }

    /// <summary>
    /// The false flag passed when the file already exists means nothing was downloaded, not
    /// failure, so callers check the file instead of the flag.
    /// </summary>
    public void DownLoadSpriteCoroutine(string spritePath, Action<bool, string> onFinishDownloadByteArray)
    {
		if (IxdaLixUtil.HasFile(spritePath))
        {
            onFinishDownloadByteArray(false, spritePath);
            return;
        }
		if (!IxdaLixUtil.IsOnline())
        {
            onFinishDownloadByteArray(false, spritePath);
            return;
        }

        SingletonMonoBehaviour<NetWorkManager>.Instance.LoadByteArrayFromUrl(GetUrl(spritePath), spritePath, 7.0f, onFinishDownloadByteArray, false);
    }
    #endregion
    #region Load
    /// <summary>
    /// Ids starting with "Card" are forced to the Card type before the path is built. On a cache
    /// miss the caller first gets a placeholder from the loading container. Then PreLoadCoroutine
    /// calls the same callback again with the real sprite or null, so callers must accept two
    /// calls. Types without a case below get no placeholder.
    /// </summary>
    public void LoadSprite(EnumSpriteType spriteType, string id, Action<Sprite> onLoadFinish)
    {
        if (id.StartsWith("Card"))
        {
            spriteType = EnumSpriteType.Card;
        }
        string path = IxdaLixUtil.GetStorageBasePath() + AttributeResourcesPass.GetResourcesPass(spriteType) + id.ToLower();

        if (loadedSpriteMap.ContainsKey(path))
        {
            onLoadFinish(loadedSpriteMap[path]);
            return;
        }
        switch (spriteType)
        {
            case EnumSpriteType.Shape:
                // This check uses lower-case "card", because ids starting with "Card" have already
                // been switched to the Card type.
                if (id.StartsWith("card") || id == "SceneHideo1" || id == "SceneEiko1" || id == "SceneOkoshin1")
                {
                    onLoadFinish(SingletonMonoBehaviour<SpriteContainerManager>.Instance.loading.Get(1));
                }
                else
                {
                    onLoadFinish(SingletonMonoBehaviour<SpriteContainerManager>.Instance.loading.Get(0));
                }
                break;
            case EnumSpriteType.Card:
				onLoadFinish(SingletonMonoBehaviour<SpriteContainerManager>.Instance.loading.Get(1));
                break;
			case EnumSpriteType.Fase:
				onLoadFinish(SingletonMonoBehaviour<SpriteContainerManager>.Instance.loading.Get(2));
				break;
			case EnumSpriteType.StoryBack:
				onLoadFinish(SingletonMonoBehaviour<SpriteContainerManager>.Instance.loading.Get(3));
				break;
			case EnumSpriteType.HelpContent:
				onLoadFinish(SingletonMonoBehaviour<SpriteContainerManager>.Instance.loading.Get(4));
				break;
            case EnumSpriteType.Icon:
                onLoadFinish(SingletonMonoBehaviour<SpriteContainerManager>.Instance.loading.Get(5));
                break;
            case EnumSpriteType.Gacha:
                onLoadFinish(SingletonMonoBehaviour<SpriteContainerManager>.Instance.loading.Get(6));
                break;
            case EnumSpriteType.Fukubiki:
                onLoadFinish(SingletonMonoBehaviour<SpriteContainerManager>.Instance.loading.Get(6));
                break;
        }
        PreLoadCoroutine(path, onLoadFinish);

    }

    IEnumerator LoadSpriteByByte(string spritePath, byte[] byteArray, Action onLoadFinish)
    {
        // The cache is checked again after the wait, because Dictionary.Add in LoadAssetBundle
        // would throw for a path already added meanwhile.
        if (loadedSpriteMap.ContainsKey(spritePath))
        {
            onLoadFinish();
            yield break;
        }
        loadingCount.Add(spritePath);
        var request = GetRequest(byteArray);
        if (request == null)
        {
            File.Delete(spritePath);
            onLoadFinish();
            yield break;
        }
        while (!request.isDone)
        {
            yield return null;
        }
        if (loadedSpriteMap.ContainsKey(spritePath))
        {
            onLoadFinish();
            yield break;
        }
        LoadAssetBundle(request, spritePath, onLoadFinish);
    }

    /// <summary>
    /// Turns any exception from LoadFromMemoryAsync into null, which the caller treats as a broken
    /// file.
    /// </summary>
    private AssetBundleCreateRequest GetRequest(byte[] byteArray)
    {
        try
        {
            return AssetBundle.LoadFromMemoryAsync(byteArray);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// The first asset name in the bundle is loaded as the sprite. Unload(false) frees the bundle
    /// but keeps the loaded sprite. Any exception, including a bundle with no assets, deletes the
    /// file and finishes with nothing cached, so waiters receive null.
    /// </summary>
    private void LoadAssetBundle(AssetBundleCreateRequest request, string spritePath, Action onLoadFinish)
    {
        try
        {
            AssetBundle assetBundle = request.assetBundle;
            loadingCount.Remove(spritePath);
            //アセットバンドルが正しく取得できていない
            if (assetBundle == null)
            {
                File.Delete(spritePath);
                onLoadFinish();
                return;
            }
            else
            {
                var sprite = assetBundle.LoadAsset<Sprite>(assetBundle.GetAllAssetNames()[0]);
                loadedSpriteMap.Add(spritePath, sprite);
                onLoadFinish();
                assetBundle.Unload(false);
            }
        }
        catch (Exception)
        {
            File.Delete(spritePath);
            onLoadFinish();
        }
    }

    /// <summary>
    /// Most types read id as a 1-based index, so "3" gives Get(2), and int.Parse throws for a
    /// non-numeric id. Unknown names and types fall through to the error log and return null.
    /// </summary>
    public Sprite GetSpriteFromContainer(EnumSpriteType spriteType, string id)
    {
        switch (spriteType)
        {
            case EnumSpriteType.Attribute:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.attribute.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardBack1:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardBack1.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardBack2:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardBack2.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardBack3:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardBack3.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardBack4:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardBack4.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardBack5:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardBack5.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardBack6:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardBack6.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardBack7:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardBack7.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardCount:
                // Counts 0 to 10 index cardCount directly, and anything above 10 uses index 10.
                // Negative counts use cardMinusCount: -1 gives Get(0), -5 gives Get(4), and
                // anything below -5 becomes -6 and gives Get(5).
                int n = int.Parse(id);
                if (n >= 0)
                {
                    if (n > 10)
                    {
                        n = 10;//ない
                    }
                    return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardCount.Get(n);
                }
                else
                {
                    if (n < -5)
                    {
                        n = -6;//ない
                    }
                    return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardMinusCount.Get(-n - 1);
                }
            case EnumSpriteType.CardFrame1:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardFrame1.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardFrame2:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardFrame2.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardFrame3:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardFrame3.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardFrame4:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardFrame4.Get(int.Parse(id) - 1);
            case EnumSpriteType.CardFrame5:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.cardFrame5.Get(int.Parse(id) - 1);
            case EnumSpriteType.GenreBack:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.genreBack.Get(int.Parse(id) - 1);
            case EnumSpriteType.IconBack:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.iconBack.Get(int.Parse(id) - 1);
            case EnumSpriteType.IconFrame:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.iconFrame.Get(int.Parse(id) - 1);
            case EnumSpriteType.IconRare:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.iconRare1.Get(int.Parse(id) - 1);
            case EnumSpriteType.GachaRare:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.gachaRare.Get(int.Parse(id) - 1);
            case EnumSpriteType.ResultMack:
                switch (id)
                {
                    case "NotYet":
                        return SingletonMonoBehaviour<SpriteContainerManager>.Instance.resultMack.Get(0);
                    case "DoubleCircle":
                        return SingletonMonoBehaviour<SpriteContainerManager>.Instance.resultMack.Get(1);
                    case "Circle":
                        return SingletonMonoBehaviour<SpriteContainerManager>.Instance.resultMack.Get(2);
                    case "Miss":
                        return SingletonMonoBehaviour<SpriteContainerManager>.Instance.resultMack.Get(3);
                    case "Pass":
                        return SingletonMonoBehaviour<SpriteContainerManager>.Instance.resultMack.Get(4);
                    case "TimeOver":
                        return SingletonMonoBehaviour<SpriteContainerManager>.Instance.resultMack.Get(5);
                    default:
                        Debug.LogError("id is not defined in result mark container:" + id);
                        break;
                }
                break;
            case EnumSpriteType.SelectionNo:
                return SingletonMonoBehaviour<SpriteContainerManager>.Instance.selectionNo.Get(int.Parse(id) - 1);
            case EnumSpriteType.Other:
                switch (id)
                {
                    case "Money":
                        return SingletonMonoBehaviour<SpriteContainerManager>.Instance.other.Get(0);
                    case "Cookie":
                        return SingletonMonoBehaviour<SpriteContainerManager>.Instance.other.Get(1);
                    case "Card":
                        return SingletonMonoBehaviour<SpriteContainerManager>.Instance.other.Get(2);
					case "PopUpShopIcon01":
						return SingletonMonoBehaviour<SpriteContainerManager>.Instance.other.Get(3);
					case "PopUpShopIcon02":
						return SingletonMonoBehaviour<SpriteContainerManager>.Instance.other.Get(4);
					case "PopUpShopIcon03":
						return SingletonMonoBehaviour<SpriteContainerManager>.Instance.other.Get(5);
					case "PopUpShopIcon04":
						return SingletonMonoBehaviour<SpriteContainerManager>.Instance.other.Get(6);
					case "PopUpShopIcon05":
						return SingletonMonoBehaviour<SpriteContainerManager>.Instance.other.Get(7);
					case "PopUpShopIcon06":
						return SingletonMonoBehaviour<SpriteContainerManager>.Instance.other.Get(8);
					case "PopUpShrineIcon":
						return SingletonMonoBehaviour<SpriteContainerManager>.Instance.other.Get(9);
                    default:
                        Debug.LogError("id is not defined in result mark container:" + id);
                        break;
                }
                break;
            default:
                break;
        }
        Debug.LogError("fail load Sprite:" + spriteType.ToString() + id);
        return null;
    }

    #endregion
    public static string GetUrl(string path)
    {
        if (path == null)
        {
            Debug.Log("spriteType" + path);
        }
        // The storage base path and its slash are stripped, the rest is lower-cased and split into
        // three segments. For example, "<base>/a/b/c" gives a, b and c, which are appended to a
        // platform folder.
        var splits = path.Replace(IxdaLixUtil.GetStorageBasePath() + "/", string.Empty).ToLower().Split('/');
        if (splits.Length != 3)
        {
            Debug.LogError("names.Length should be 3 but" + splits.Length + "directoryAndFileName:" + path.Replace(IxdaLixUtil.GetStorageBasePath() + "/", string.Empty).ToLower());
        }
        // Android and amazon builds resolve to the same location, as do ios and other; any other
        // OS value returns null.
        if (IxdaLixUtil.GetOs() == "android")
        {
            return "http://assets.example/Ver5_1/android/" + splits[0] + "/" + splits[1] + "/" + splits[2];
        }
        else if (IxdaLixUtil.GetOs() == "amazon")
        {
            return "http://assets.example/Ver5_1/android/" + splits[0] + "/" + splits[1] + "/" + splits[2];
        }
        else if (IxdaLixUtil.GetOs() == "ios")
        {
            return "http://assets.example/Ver5_1/ios/" + splits[0] + "/" + splits[1] + "/" + splits[2];
        }
        else if (IxdaLixUtil.GetOs() == "other")
        {
            return "http://assets.example/Ver5_1/ios/" + splits[0] + "/" + splits[1] + "/" + splits[2];
        }
        Debug.LogError("IxdaLixUtil.GetOs()" + IxdaLixUtil.GetOs());
        return null;
    }
}
