/*
 * Gathers loading work into queues through the Add, Load and Pool methods, then drains them from
 * Update once StartLoad has shown the loading view and set isLoading. Each frame handles at most
 * one entry per queue, and no more than 7 downloads, zips and sprites together, are in flight at
 * once. When every queue and in-flight set is empty and the show animation has ended, Update runs
 * the finish callback, hides the view, and frees unused assets. A failed download is requeued
 * until 7 errors accumulate; then every download is dropped and either a fail confirm takes the
 * callback or the callback runs directly. Work queued before StartLoad waits, because Update does
 * nothing while isLoading is false.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class LoadManager : SingletonMonoBehaviour<LoadManager>
{
    /// <summary>
    /// プレハブ
    /// </summary>
    private Queue<PoolInfo> poolGameObjectsQueue = new Queue<PoolInfo>();
    /// <summary>
    /// プレハブ
    /// </summary>
    private Queue<string> loadPrefabQueue = new Queue<string>();
    /// <summary>
    /// プレハブ
    /// </summary>
    private Queue<string> lockPrefabQueue = new Queue<string>();
    /// <summary>
    /// ロードが必要な画像
    /// </summary>
    private Queue<string> poolSpriteQueue = new Queue<string>();
    /// <summary>
    /// DLが必要な画像
    /// </summary>
    private Queue<string> downloadSpriteQueue = new Queue<string>();
    /// <summary>
    /// DLが必要なファイル
    /// </summary>
    private Queue<string> downloadZipQueue = new Queue<string>();
    /// <summary>
    /// 保存が必要なレコード
    /// </summary>
    private Queue<DelegateList.OnFinish> saveRecordQueue = new Queue<DelegateList.OnFinish>();
    /// <summary>
    /// 音声が必要なレコード
    /// </summary>
    private Queue<string> poolAudioQueue = new Queue<string>();
    /// <summary>
    /// ネットワーク通信
    /// </summary>
    private Queue<FinishNetworkInfo> loadFinishNetwork = new Queue<FinishNetworkInfo>();

    /// <summary>
    /// ロード中の画像
    /// </summary>
    private Queue<string> loadingSpriteQueue = new Queue<string>();
    /// <summary>
    /// ダウンロード中の画像かファイル
    /// </summary>
    private HashSet<String> downloadingSpriteQueue = new HashSet<string>();
    /// <summary>
    /// 破棄中のゲームオブジェクト
    /// </summary>
    private Queue<GameObject> destroyGameObjectsQueue = new Queue<GameObject>();
    /// <summary>
    /// DL中のwwwオブジェクト
    /// </summary>
    private Queue<WWW> disposeWWWQueue = new Queue<WWW>();
    /// <summary>
    /// Bundle中のwwwオブジェクト
    /// </summary>
    private Queue<AssetBundle> unloadAssetBundleQueue = new Queue<AssetBundle>();
    /// <summary>
    /// 終わり次第開放しなくてはいけないリスト
    /// </summary>
    public List<string> lockedSpriteList = new List<string>();

    /// <summary>
    /// Update copies and nulls this before invoking it, so a StartLoad called from inside the
    /// callback can store a new callback without it being wiped.
    /// </summary>
    private DelegateList.OnFinish onFinish;
    /// <summary>
    /// Gates Update; set by StartLoad and cleared on completion or when downloads are abandoned.
    /// </summary>
    private bool isLoading;
    //ロード用バーUI
    public GameObject loadingView;
    /// <summary>
    /// Taken from the loading view in StartLoad; download callbacks report the remaining count to
    /// it.
    /// </summary>
    private EffectLoadingController loadingController;

    /// <summary>
    /// Parent for objects waiting in destroyGameObjectsQueue, so they leave their old hierarchy at
    /// once.
    /// </summary>
    public GameObject trash;

    /// <summary>
    /// Shared by sprite and zip failures; a success does not lower it, and only OnFailDownLoadAll
    /// resets it to 0.
    /// </summary>
    private int errorDownLoadNo;

    /// <summary>
    /// True from StartLoad until the loading view's show animation calls back; IsLoadingFinish
    /// reports false meanwhile, so the view never closes mid-animation.
    /// </summary>
    public bool isShowingAnim = false;

    /// <summary>
    /// Zip queue length captured in StartLoad and used as the denominator in GetPersent.
    /// </summary>
    private int zipMaxCount;

    /// <summary>
    /// Chooses in OnFailDownLoadAll between showing the fail confirm and calling onFinish directly.
    /// </summary>
    private bool needFailConfirm;

    /// <summary>
    /// プール情報
    /// </summary>
    public class PoolInfo
    {
        /// <summary>
        /// プレハブ名
        /// </summary>
        public string prefabName;

        /// <summary>
        /// サイズ
        /// </summary>
        public int size;

        public PoolInfo(string prefabName, int size)
        {
            this.prefabName = prefabName;
            this.size = size;
        }
    }

    /// <summary>
    /// Holds a network result with its callback so the callback runs later from Update, one per
    /// frame under the lock.
    /// </summary>
    public class FinishNetworkInfo
    {
        public bool success;

        public string result;

        public DelegateList.OnFinishNetwork onFinishNetwork;

        public FinishNetworkInfo(bool success, string result, DelegateList.OnFinishNetwork onFinishNetwork)
        {
            this.success = success;
            this.result = result;
            this.onFinishNetwork = onFinishNetwork;
        }

        public void Execute()
        {
            this.onFinishNetwork(this.success, this.result);
        }
    }

    /// <summary>
    /// A zip counts as done once Update dequeues it, e.g. zipMaxCount 4 with 1 left queued gives (4
    /// - 1) * 100 / 4 = 75; with no zips counted it reports 100.
    /// </summary>
    public float GetPersent()
    {
        //UI
        if (this.zipMaxCount == 0)
        {
            return 100.0f;
        }
        return (this.zipMaxCount - this.downloadZipQueue.Count) * 100.0f / this.zipMaxCount;
    }

    /// <summary>
    /// Drops only zips not yet started; ones already in flight still finish and report back.
    /// </summary>
    public void ClearZip()
    {
        this.downloadZipQueue.Clear();
    }

    void Start()
    {
        string baseUrl = IxdaLixUtil.GetStorageBasePath();
    }

    /// <summary>
    /// No duplicate check, so the same name queued twice is pooled twice.
    /// </summary>
    public void LoadAudioList(List<string> audioList)
    {
        foreach (string audioName in audioList)
        {
            this.poolAudioQueue.Enqueue(audioName);
        }
    }

    /// <summary>
    /// グレード画面への移動が発生した時に、一番重要度が高い遷移 
    /// </summary>
    /// <param name="saveRecord"></param>
    public void AddSaveRecordQueue(DelegateList.OnFinish saveRecord)
    {
        saveRecordQueue.Enqueue(saveRecord);
    }

    public void AddNetworkFinish(bool success, string result, DelegateList.OnFinishNetwork onFinishNetwork)
    {
        this.loadFinishNetwork.Enqueue(new FinishNetworkInfo(success, result, onFinishNetwork));
    }

    public void AddDisposeWWWQueue(WWW www)
    {
        this.disposeWWWQueue.Enqueue(www);
    }

    /// <summary>
    /// Duplicates are checked only against pending paths by a linear Queue scan, not against
    /// downloads already in flight.
    /// </summary>
    public void AddDownLoadSpriteQueue(string path)
    {
        if (!this.downloadSpriteQueue.Contains(path))
        {
            this.downloadSpriteQueue.Enqueue(path);
        }
    }

    public void AddDownLoadZipQueue(string url)
    {
        if (!this.downloadZipQueue.Contains(url))
        {
            this.downloadZipQueue.Enqueue(url);
        }
    }
    public void AddDownLoadZipQueues(HashSet<string> urlSet)
    {
        foreach (string url in urlSet)
        {
            this.AddDownLoadZipQueue(url);
        }
    }

    /// <summary>
    /// The object is deactivated and moved under trash right away, while the real Destroy waits for
    /// Update; an object already queued is ignored, and a MissingReferenceException from a
    /// destroyed object is logged, not thrown.
    /// </summary>
    public void AddDestroyGameObjectsQueue(GameObject unLoadGameObject)
    {
        try
        {
            lock (this)
            {
                if (!this.destroyGameObjectsQueue.Contains(unLoadGameObject))
                {
                    this.destroyGameObjectsQueue.Enqueue(unLoadGameObject);
                    unLoadGameObject.SetActive(false);
                    unLoadGameObject.transform.parent = this.trash.transform;
                }
            }
        }
        catch (MissingReferenceException e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// マルチスレッドだから、ローダースレッドに対して、操作する用にさせないと
    /// 例外が飛んでＵ９でない端末は落ちる
    /// </summary>
    /// <param name="assetBundle"></param>
    public void AddUnLoadAssetBundleQueue(AssetBundle assetBundle)
    {
        this.unloadAssetBundleQueue.Enqueue(assetBundle);
    }

    /// <summary>
    /// Unlike Update, which unloads one bundle per frame, this drains the whole queue at once;
    /// Unload(false) frees the bundle but keeps objects already loaded from it.
    /// </summary>
    public void UnloadAssetBundle()
    {
        while (this.unloadAssetBundleQueue.Count != 0)
        {
            AssetBundle ab = this.unloadAssetBundleQueue.Dequeue();
            if(ab != null)
            {
                ab.Unload(false);
            }
        }
    }

    /// <summary>
    /// すべての画像データをきれいに破棄
    /// </summary>
    /// <returns></returns>
    public void ClearAllSprites()
    {
        // Empties both sprite maps but leaves lockedSpriteList untouched.
        SpriteFactoryFacade.Instance.loadedSpriteMap.Clear();
        SpriteFactoryFacade.Instance.usingCardCountDic.Clear();
    }

    /// <summary>
    /// すべてのゲームオブジェクトを綺麗にしたりする用
    /// </summary>
    /// <returns></returns>
    public void ClearAllGamesObjects()
    {
        // Each queued child is moved under trash, leaving the pool transform, so the index loop
        // runs from the last child down to see every child.
        Transform poolTransfrom = PrefabFactoryFacade.Instance.pool.transform;
        for (int i = poolTransfrom.childCount - 1; i >= 0; i--)
        {
            this.AddDestroyGameObjectsQueue(poolTransfrom.GetChild(i).gameObject);
        }
        // Runs after the children are queued, since the loop above reads them from the pool
        // transform.
        PrefabFactoryFacade.Instance.Clear();
    }

    public void AddPoolGameObjectsQueue(string prefabName, int size)
    {
        PoolInfo info = new PoolInfo(prefabName, size);
        poolGameObjectsQueue.Enqueue(info);
    }

    public void AddLoadPrefabQueue(string prefabNam)
    {
        loadPrefabQueue.Enqueue(prefabNam);
    }
    public void AddLockPrefabQueue(string prefabNam)
    {
        lockPrefabQueue.Enqueue(prefabNam);
    }

    public void PoolGameObjects(Dictionary<string, int> loadGameObjectMap)
    {
        foreach (string prefabName in loadGameObjectMap.Keys)
        {
            this.AddPoolGameObjectsQueue(prefabName, loadGameObjectMap[prefabName]);
        }
    }

    /// <summary>
    /// ストーリー用の事前になぜか画像を全部ロードする処理
    /// </summary>
    /// <param name="storyId"></param>
    public void LoadSpritesByStory(int storyId)
    {
        // Loading is skipped for id 0, when StorySetting is 2, or when it is 0 and the story is
        // already done; any other setting, such as 1, loads even finished stories.
        if (storyId == 0)
        {
            return;
        }
        if (GameFlagDao.GetInst().GetInt("StorySetting", 0) == 2)
        {
            return;
        }

        if (GameFlagDao.GetInst().GetInt("StorySetting", 0) == 0 && StoryFlagDao.GetInst().isDone(storyId))
        {
            return;
        }

        HashSet<string> spriteNameSet = LoadContentBuilder.BuildSpriteSetByStory(storyId);
        this.PoolSprites(spriteNameSet, false);
    }
    /// <summary>
    /// ステージに事前にロードしなくてはいけない画像を全部ロードする処理
    /// </summary>
    /// <param name="stage"></param>
    public void LoadSpritesByStage(Stage stage, bool needlock = true)
    {
        // Stage sprites are locked by default, but the three story sets are pooled without locks.
        HashSet<string> spriteNameSet = LoadContentBuilder.BuildSpriteSetByStage(stage);
        this.PoolSprites(spriteNameSet, needlock);

        //ストーリーが必要な場所はそれ用に必要な画像をここに記述すれば良い
        LoadManager.Instance.LoadSpritesByStory(stage.beforeStory);
        LoadManager.Instance.LoadSpritesByStory(stage.afterboss);
        LoadManager.Instance.LoadSpritesByStory(stage.beforeboss);
    }
    public void LoadSpritesByStageForTag(Stage stage, bool needlock = true)
    {
        HashSet<string> spriteNameSet = LoadContentBuilder.BuildSpriteSetByStageZako(stage);
        this.PoolSprites(spriteNameSet, needlock);
    }
    /// <summary>
    /// ゲームオブジェクトを事前にロードしなくてはいけない画像を全部ロードする処理
    /// </summary>
    public void PoolGameObjectByTag(string tag)
    {
        // The Dictionary indexer throws KeyNotFoundException for a tag missing from
        // pooledPrefabNameMap.
        Dictionary<string, int> dict = MyConst.pooledPrefabNameMap[tag];
        this.PoolGameObjects(dict);
    }

    /// <summary>
    /// Rebuilds the set from the stage and current deck instead of recalling what was locked, and
    /// List.Remove drops one occurrence per path, so a sprite locked by two stage loads stays
    /// locked after one release.
    /// </summary>
    public void UnLockSpritesTag(Stage stage)
    {
        HashSet<string> spriteNameSet = LoadContentBuilder.BuildSpriteSetByStageZako(stage);
        foreach (string sprite in spriteNameSet)
        {
            if (this.lockedSpriteList.Contains(sprite))
            {
                this.lockedSpriteList.Remove(sprite);
            }
        }
    }
    /// <summary>
    /// 開放する用
    /// </summary>
    public void UnLockSpritesByStage(Stage stage)
    {
        HashSet<string> spriteNameSet = LoadContentBuilder.BuildSpriteSetByStage(stage);
        foreach (string sprite in spriteNameSet)
        {
            if (this.lockedSpriteList.Contains(sprite))
            {
                this.lockedSpriteList.Remove(sprite);
            }
        }
    }

    /// <summary>
    /// スプライトのセットする用
    /// </summary>
    public void PoolSprites(HashSet<string> loadSpriteSet, bool needlock = false)
    {
        // A sprite already loaded is not queued again by PoolSprite but is still added to
        // lockedSpriteList when needlock is set.
        foreach (string sprite in loadSpriteSet)
        {
            this.PoolSprite(sprite);
            if (needlock)
            {
                this.lockedSpriteList.Add(sprite);
            }
        }
    }

    public void LoadPrefabs(List<string> prefabNameList)
    {
        foreach (string prefabName in prefabNameList)
        {
            AddLoadPrefabQueue(prefabName);
        }
    }

    //プールキューに積む
    public void PoolSprite(string spritePath)
    {
        // Skips paths already pending or already present in loadedSpriteMap.
        if (!this.poolSpriteQueue.Contains(spritePath))
        {
            if (SpriteFactoryFacade.Instance.loadedSpriteMap.ContainsKey(spritePath))
            {
                return;
            }
            this.poolSpriteQueue.Enqueue(spritePath);
        }
    }

    /// <summary>
    /// 基本的にエンバックしたら黙って起動する
    /// </summary>
    public void StartLoad(DelegateList.OnFinish onFinish, bool needFailConfirm = true)
    {
        // With nothing pending and no animation running, the callback fires at once and no loading
        // view is shown.
        if (this.IsLoadingFinish())
        {
            //ロードが途中で終わっていた
            if (onFinish != null)
            {
                onFinish();
            }
            return;
        }

        this.needFailConfirm = needFailConfirm;
        this.onFinish = onFinish;

        this.isShowingAnim = true;
        this.loadingView = EffectManager.Instance.ShowLoadingWithAnim(
            () => { this.isShowingAnim = false; }
        );

        this.loadingController = this.loadingView.GetComponent<EffectLoadingController>();
        // The bar's maximum counts only downloads queued at this moment; pool, prefab and audio
        // work do not count toward it.
        this.loadingController.SetMax(this.downloadSpriteQueue.Count + this.downloadZipQueue.Count);
        this.zipMaxCount = this.downloadZipQueue.Count;
        this.isLoading = true;
    }

    void Update()
    {
        if (!this.isLoading)
        {
            return;
        }

        if (this.IsLoadingFinish())
        {
            this.isLoading = false;
            if (this.onFinish != null)
            {
                DelegateList.OnFinish func = this.onFinish;
                this.onFinish = null;
                func();
            }
            EffectManager.Instance.DismissLoading();
            // Runs after the callback, so the callback still sees assets that are about to be
            // freed.
            Resources.UnloadUnusedAssets();
            GC.Collect();
            //ロード終了
            return;
        }
        // At most one network callback per frame, under the same lock the download callbacks use.
        lock (this)
        {
            if (this.loadFinishNetwork.Count != 0)
            {
                FinishNetworkInfo info = this.loadFinishNetwork.Dequeue();
                info.Execute();
            }
        }
        lock (this)
        {
            if (this.destroyGameObjectsQueue.Count != 0)
            {
                GameObject tmp = destroyGameObjectsQueue.Dequeue();
                GameObject.Destroy(tmp);
            }
        }

        // Null entries are dequeued and skipped until one WWW is disposed, which ends the loop, so
        // at most one real dispose happens per frame; the bundle loop below follows the same rule.
        while (disposeWWWQueue.Count != 0)
        {
            WWW www = this.disposeWWWQueue.Dequeue();
            if (www != null)
            {
                www.Dispose();
                break;
            }
        }

        while (this.unloadAssetBundleQueue.Count != 0)
        {
            AssetBundle ab = this.unloadAssetBundleQueue.Dequeue();
            if(ab != null)
            {
                ab.Unload(false);
                break;
            }
        }

        //ダウンロードを開始
        if (this.downloadZipQueue.Count != 0 && this.downloadingSpriteQueue.Count < 7)
        {
            // The output path is the URL's last segment under the storage base, e.g. a URL ending
            // in /Zip/Province3.zip gives base + "/Province3.zip".
            string url = this.downloadZipQueue.Dequeue();
            string[] filenames = url.Split('/');
            string outputPath = IxdaLixUtil.GetStorageBasePath() + "/" + filenames[filenames.Length-1];

            // The output path is the in-flight key because OnDownLoadZipFinish gets that path back
            // to remove it.
            downloadingSpriteQueue.Add(outputPath);
   
            SpriteFactoryFacade.Instance.DownLoadZip(url, outputPath, OnDownLoadZipFinish);
        }

        if (this.saveRecordQueue.Count != 0)
        {
            // Save records, audio, prefab pools and sprite loads each advance by one entry per
            // frame.
            DelegateList.OnFinish onSave = saveRecordQueue.Dequeue();
            onSave();
        }

        if (this.poolAudioQueue.Count != 0)
        {
            string audioName = poolAudioQueue.Dequeue();
            //形式を気にしない読み込み方
            EasySoundManager.Instance.PoolTemporaryMap(audioName);
        }

        if (this.poolGameObjectsQueue.Count != 0)
        {
            PoolInfo info = poolGameObjectsQueue.Dequeue();
            PrefabFactoryFacade.Instance.Pool(info.prefabName, info.size);
        }

        
        if (this.poolSpriteQueue.Count != 0)
        {
            // A sprite already in loadingSpriteQueue is dropped here instead of being loaded
            // twice.
            string sprite = poolSpriteQueue.Dequeue();

            if (!this.loadingSpriteQueue.Contains(sprite))
            {
                this.loadingSpriteQueue.Enqueue(sprite);
                SpriteFactoryFacade.Instance.PreLoadCoroutine(sprite, OnLoadSpriteFinish);
            }
        }

        if (this.loadPrefabQueue.Count != 0)
        {
            string prefab = loadPrefabQueue.Dequeue();
            PrefabFactoryFacade.Instance.Load(prefab);
        }

        if (this.lockPrefabQueue.Count != 0)
        {
            string prefab = lockPrefabQueue.Dequeue();
            PrefabFactoryFacade.Instance.Lock(prefab);
        }

        //ダウンロードを開始
        if (this.downloadSpriteQueue.Count != 0 && this.downloadingSpriteQueue.Count < 7)
        {
            // The path itself is the in-flight key, matched in OnDownLoadSpriteFinish.
            string path = this.downloadSpriteQueue.Dequeue();
            downloadingSpriteQueue.Add(path);
            SpriteFactoryFacade.Instance.DownLoadSpriteCoroutine(path, OnDownLoadSpriteFinish);
        }
    }

    /// <summary>
    /// Dequeues one entry whichever sprite finished, so loadingSpriteQueue works as a count of
    /// loads still running rather than a list of names.
    /// </summary>
    private void OnLoadSpriteFinish(Sprite sprite)
    {
        this.loadingSpriteQueue.Dequeue();
    }

    private void OnDownLoadSpriteFinish(bool success, string path)
    {
        // The key is removed before OnFinishEachDownloadSprite counts what remains, so a finished
        // download is not counted as still running.
        if (this.downloadingSpriteQueue.Contains(path))
        {
            this.downloadingSpriteQueue.Remove(path);
        }

        this.OnFinishEachDownloadSprite(path);
    }

    private void OnDownLoadZipFinish(bool success, string path, string url)
    {
        if (this.downloadingSpriteQueue.Contains(path))
        {
            this.downloadingSpriteQueue.Remove(path);
        }

        this.OnFinishEachDownloadZip(path, url);

    }

    /// <summary>
    /// アニメーションも完了していないといけないので
    /// </summary>
    private bool IsLoadingFinish()
    {
        // Finished means the show animation has ended and all fourteen queues and sets checked
        // below are empty; lockedSpriteList is not checked.
        if (this.isShowingAnim)
        {
            return false;
        }
        if (this.loadFinishNetwork.Count != 0)
        {
            return false;
        }
        if (this.poolGameObjectsQueue.Count != 0)
        {
            return false;
        }
        if (this.poolSpriteQueue.Count != 0)
        {
            return false;
        }
        if (this.loadPrefabQueue.Count != 0)
        {
            return false;
        }
        if (this.lockPrefabQueue.Count != 0)
        {
            return false;
        }
        if (this.loadingSpriteQueue.Count != 0)
        {
            return false;
        }
        if (this.destroyGameObjectsQueue.Count != 0)
        {
            return false;
        }
        if (this.disposeWWWQueue.Count != 0)
        {
            return false;
        }
        if (this.unloadAssetBundleQueue.Count != 0)
        {
            return false;
        }
        if (this.downloadSpriteQueue.Count != 0)
        {
            return false;
        }
        if (this.downloadingSpriteQueue.Count != 0)
        {
            return false;
        }
        if (this.poolAudioQueue.Count != 0)
        {
            return false;
        }
        if (this.saveRecordQueue.Count != 0)
        {
            return false;
        }
        if (this.downloadZipQueue.Count != 0)
        {
            return false;
        }
        return true;
    }

    public void AddDownloadSpritesQueue(HashSet<string> unDownloadPathSet)
    {
        //まだダウンロードしていないなら、キューに登録する
        if (unDownloadPathSet.Count == 0)
        {
            return;
        }

        foreach (string path in unDownloadPathSet)
        {
            // Each path passes through AddDownLoadSpriteQueue, so paths already pending are not
            // queued twice.
            LoadManager.Instance.AddDownLoadSpriteQueue(path);
        }
    }

    private void OnFinishEachDownloadSprite(string path)
    {
        lock (this)
        {
            // Success is judged by whether the file now exists, not by the success flag the
            // download passed back.
            if (IxdaLixUtil.HasFile(path))
            {
                // Remaining equals pending plus in-flight downloads of both kinds.
                this.loadingController.SetLeftNow(this.downloadSpriteQueue.Count + this.downloadZipQueue.Count + this.downloadingSpriteQueue.Count);
            }
            else
            {
                // Failures arriving after loading has stopped are ignored and not retried.
                if (!this.isLoading)
                {
                    return;
                }
                this.errorDownLoadNo++;
                // The shared counter gives up at 7 failures in total, e.g. six earlier failures
                // plus this one stop all downloads instead of requeueing.
                if (this.errorDownLoadNo >= 7)
                {
                    this.isLoading = false;
                    OnFailDownLoadAll();
                }
                else
                {
                    UnityEngine.Debug.Log("sprite");
                    AddDownLoadSpriteQueue(path);
                }
            }
        }
    }

    private void OnFinishEachDownloadZip(string path, string url)
    {
        lock (this)
        {
            if (IxdaLixUtil.HasFile(path))
            {
                this.loadingController.SetLeftNow(this.downloadSpriteQueue.Count + this.downloadZipQueue.Count + this.downloadingSpriteQueue.Count);
            }
            else
            {
                if (!this.isLoading)
                {
                    return;
                }
                this.errorDownLoadNo++;
                // Computed after this download's key was removed and before any requeue, so if the
                // only zip fails, notFinish is 0, errorDownLoadNo is 1, and loading is abandoned
                // on the first failure.
                int notFinish = this.downloadSpriteQueue.Count + this.downloadZipQueue.Count + this.downloadingSpriteQueue.Count;
                if (this.errorDownLoadNo >= 7 || this.errorDownLoadNo >= notFinish)
                {
                    this.isLoading = false;
                    OnFailDownLoadAll();
                }
                else
                {
                    AddDownLoadZipQueue(url);
                }
            }
        }
    }

    /// <summary>
    /// Clears the error count and every pending and in-flight download, while pool, prefab and
    /// other queues keep their entries; isLoading is already false, so Update never calls onFinish
    /// itself.
    /// </summary>
    private void OnFailDownLoadAll()
    {
        lock (this)
        {
            this.errorDownLoadNo = 0;
            this.downloadZipQueue.Clear();
            this.downloadSpriteQueue.Clear();
            this.downloadingSpriteQueue.Clear();

            if (this.needFailConfirm)
            {
                GameObject failDownLoadAll = ConfirmManager.Instance.ShowConfirm("ConfirmFailDownLoadAll", true);
                failDownLoadAll.transform.SetLocalPositionZ(-300.0f);
                // The confirm receives onFinish instead of having it called here; in either branch
                // the loading view is dismissed.
                failDownLoadAll.GetComponent<ConfirmFailDownLoadAllController>().onFinish = onFinish;
            }
            else if (this.onFinish != null)
            {
                this.onFinish();
            }
            EffectManager.Instance.DismissLoading();
        }
    }
}
