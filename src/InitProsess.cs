/*
 * Runs the game's startup sequence from Start on each launch. It applies sound mute and volume
 * settings and Photon send rates, makes sure database tables and columns exist, and runs one-time
 * data migrations. Each migration is guarded by a persisted boolean key or a GameFlagDao flag,
 * which is set so the step is skipped on later launches. A larger block of card fixes, sprite file
 * deletions and table upkeep runs only in three cases: the per-build flag is unset, first-run
 * initialisation has not completed, or a debug build found the static database changed. Init seeds
 * a new player's starting deck and settings, and the remaining methods handle columns, experience
 * values, the card record table and tutorial asset copying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// ゲーム開始時に実行されるクラス
/// </summary>
/// <remarks>
/// 初回のみならず、ゲーム開始時には 必ず実行される
/// </remarks>
public class InitProsess : SingletonMonoBehaviour<InitProsess>
{
    /// <summary>
    /// The steps run one after another in a single call. Each one-time step reads its flag before
    /// doing work, so on a repeat launch only the unguarded steps, such as volume loading and the
    /// achievement reopen, do anything.
    /// </summary>
    private void Start()
    {
        /// 低パフォーマンス端末の設定を有効化 
        PerformanceManager.ChangeLowPerformance();

        // The return value is discarded; the call is made only to touch the PurchaseManager
        // instance at startup.
        PurchaseManager.GetInst(null);

        // Both rates are in calls per second, so Photon sends and serializes one batch per second.
        PhotonNetwork.sendRate = 1;
        PhotonNetwork.sendRateOnSerialize = 1;

        //入り口の部分でBGM/SEのミュート状態を反映させる
        SingletonMonoBehaviour<EasySoundManager>.Instance.MuteBgm(!GameFlagDao.GetInst().GetFlag("CurrentToggleBGM", true));
        // The stored toggles mean "sound on" and default to true, so they are negated: a missing
        // key leaves BGM and SFX unmuted.
        SingletonMonoBehaviour<EasySoundManager>.Instance.MuteSfx(!GameFlagDao.GetInst().GetFlag("CurrentToggleSFX", true));

        //ここでfirebaseを有効にしときます
        FirebaseAnalyticsWrapper101.SetAnalyticsCollectionEnabled(true);

        //デバッグビルド時はすぐ上書きして情報が手軽に取得できるようにする
        bool isNeedToPull = false;

        // Debug builds keep a copy of the static database named DbCopy in persistentDataPath. When
        // the copy is missing or differs, it is overwritten and isNeedToPull forces the large
        // update block below to run.
        if (SingletonMonoBehaviour<AnalyticsFacade>.Instance.isDebug)
        {

            string basePath = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.GetDataBasePath();
            string backupPath = Path.Combine(Application.persistentDataPath, "DbCopy");

            // An exception from comparing or copying is caught and ignored. If File.Copy is what
            // throws, isNeedToPull has already been set to true.
            try
            {
                // FileCompare returns false when the backup does not exist yet, so the first debug
                // launch always copies.
                if (!FileCompare(basePath, backupPath))
                {
                    isNeedToPull = true;
                    File.Copy(basePath, backupPath, true);
                }
            }
            catch (System.Exception e)
            {
            }
        }

        // StageState must exist before the prefs-to-table stage migration further down writes rows
        // into it.
        if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<StageState>())
        {
            StageState.CreateTabel();
        }
        if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<TipsState>())
        {
            TipsState.CreateTabel();
        }
        if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<ReportModel>())
        {
            ReportModel.CreateTabel();
        }

        //大規模データ分は上書きしてあるので初期化していて、そのあとセーブデータを上書きすると壊れてしまう
        if (!IxdaLixUtil.GetBool("PK_INIT_PREF"))
        {
            // The conversion only matters for a player who already owns cards. A fresh install has
            // zero cards and only gets the flag set.
            if (CardOnHandDao.GetInst().GetAmount() > 0)
            {
                try
                {
                    string datas = IxdaLixUtil.GetAllPrefsOld();
                    IxdaLixPlayerPrefs.SavePrefs(datas);
                    UserInfoDao.GetInst().ClearInst();
                    GameFlagDao.GetInst().ClearInst();
                }
                catch (System.Exception e)
                {
                }
            }
            // The flag is set even if the conversion above threw, so a failed conversion is not
            // retried on the next launch.
            IxdaLixUtil.SetBool("PK_INIT_PREF", true);
        }
        if (!IxdaLixUtil.GetBool("PK_INIT_PREF_2_"))
        {
            // As with the first conversion, a player with no cards only gets the flag set.
            if (CardOnHandDao.GetInst().GetAmount() > 0)
            {
                // After the old data is saved into the new form, the cached DAO instances are
                // cleared and the old keys are deleted. DeckInfoDao.Batch then runs on the
                // converted data.
                IxdaLixPlayerPrefs.SaveOldToNew();
                UserInfoDao.GetInst().ClearInst();
                GameFlagDao.GetInst().ClearInst();
                AreaStateDao.GetInst().ClearInst();
                IxdaLixPlayerPrefs.Clear();
                IxdaLixPlayerPrefs.DeleteAllOld();
                DeckInfoDao.Batch();
            }
            IxdaLixUtil.SetBool("PK_INIT_PREF_2_", true);
        }

        // Deck 0, slot 1 is checked as a sample. For example, if it holds id 42 and no CardOnHand
        // has id 42, Get yields null and DeckInfoDao.Batch runs.
        int firstDeckFirstId = DeckInfoArrayDao.GetInst().Get(0, 1);
        CardOnHand card = CardOnHandDao.GetInst().Get(firstDeckFirstId);
        //保存しようと思ったらカードIDがおかしかった
        if (card == null)
        {
            DeckInfoDao.Batch();
        }

        // When the keys are absent, the defaults are 0.1 for BGM and 0.3 for SFX.
        SingletonMonoBehaviour<EasySoundManager>.Instance.SetVolumeBgm(IxdaLixPlayerPrefs.GetFloat("CurrentBGMVol", 0.1f));
        SingletonMonoBehaviour<EasySoundManager>.Instance.SetVolumeSfx(IxdaLixPlayerPrefs.GetFloat("CurrentSFXVol", 0.3f));

        //moveから。新・旧を含めて初期化していないのに、セーブデータを上書きすると壊れる
        if (!IxdaLixUtil.GetBool("PK_OLDTONEW", false))
        {
            // Only existing players, meaning those with at least one card, have user info to
            // convert. The flag is set either way.
            if (CardOnHandDao.GetInst().GetAmount() > 0)
            {
                UserInfoDao.OldToNew();
            }
            IxdaLixUtil.SetBool("PK_OLDTONEW", true);
        }

        // The flag is set before the work starts, so an exception partway through is not retried.
        // This step copies stage clear and stamp booleans from prefs into StageState rows.
        if (!IxdaLixUtil.GetBool("PRE_KEY_UPDATE_TODB_STATESTATE", false))
        {
            IxdaLixUtil.SetBool("PRE_KEY_UPDATE_TODB_STATESTATE", true);
            // The id list holds every id in the static Stage table, plus one extra id per province
            // returned by GetHasUra. For example, a province with id 3 adds MyConst.URASTAGE_NO +
            // 3.
            List<int> stageList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteSelectInt("Select id From Stage");
            List<Province> nankyokuseiProvinceList = ProvinceDao.GetInst().GetHasUra();
            foreach (Province p in nankyokuseiProvinceList)
            {
                stageList.Add(MyConst.URASTAGE_NO + p.id);
            }

            // The four lookups use keys built from the EnumTag.Stage name, with suffixes Stamp1,
            // Stamp2 and Stamp3 for the stamps, and each is keyed by stage id.
            Dictionary<int, bool> clearDictionary = IxdaLixUtil.LoadIntBoolDictionaryToPlayerPrefs(EnumTag.Stage.ToString(), stageList);
            Dictionary<int, bool> stampOneDictionary = IxdaLixUtil.LoadIntBoolDictionaryToPlayerPrefs(EnumTag.Stage.ToString() + "Stamp1", stageList);
            Dictionary<int, bool> stampTowDictionary = IxdaLixUtil.LoadIntBoolDictionaryToPlayerPrefs(EnumTag.Stage.ToString() + "Stamp2", stageList);
            Dictionary<int, bool> stampThreeDictionary = IxdaLixUtil.LoadIntBoolDictionaryToPlayerPrefs(EnumTag.Stage.ToString() + "Stamp3", stageList);

            List<StageState> stageStateList = new List<StageState>();
            // A row is built only for ids present in the clear dictionary, and isClear is always
            // set to true whatever bool was stored. Each stamp is copied only when its dictionary
            // has the id; otherwise StageState's own default is kept.
            foreach (int id in clearDictionary.Keys)
            {
                StageState stageState = new StageState();
                stageState.stageId = id;
                stageState.isClear = true;
                if (stampOneDictionary.ContainsKey(id))
                {
                    stageState.stamp1 = stampOneDictionary[id];
                }
                if (stampTowDictionary.ContainsKey(id))
                {
                    stageState.stamp2 = stampTowDictionary[id];
                }
                if (stampThreeDictionary.ContainsKey(id))
                {
                    stageState.stamp3 = stampThreeDictionary[id];
                }
                stageStateList.Add(stageState);
            }
            // If StageState already has rows, each state goes through Put one at a time. Otherwise
            // the whole list is inserted in one InsertAll call.
            int sqlCount = SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountDynamicRecord<StageState>(string.Empty);
            if (sqlCount != 0)
            {
                foreach (StageState stageState in stageStateList)
                {
                    SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(stageState);
                }
            }
            else
            {
                SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.InsertAll(stageStateList);
            }
        }

        // The per-build key is the version name followed by doneInitTest, so it is unset on the
        // first launch of each build. That key is only set near the end of this block, so an
        // exception before that point brings the whole block back on the next launch.
        if (!GameFlagDao.GetInst().GetFlag(EasyBundleInfoUtil.GetVersionName() + "doneInitTest", false) || !GameFlagDao.GetInst().doneInit || isNeedToPull)
        {
            //アップデート期間中の連打対策
            int ticket = IxdaLixPlayerPrefs.GetInt("PK_TGE_NOWTICKET", 0);
            // A negative stored ticket count is reset to zero. A zero or positive count is left
            // alone.
            if (ticket < 0)
            {
                IxdaLixPlayerPrefs.SetInt("PK_TGE_NOWTICKET", 0);
            }

            //200ビルド用routine
            foreach (int id in CardOnHandDao.GetInst().GetAllNotInCard())
            {
                // 何もしない。
            }

            //160ビルド:overlimit → exedLimitに更新
            List<CardOnHand> cardOnHandList = CardOnHandDao.GetInst().GetOverLimitAll();
            // Each over-limit card's level is capped at lvMax times GetExceedLimitRate, truncated
            // to int. For example, with lvMax 40 and rate 2 the cap is 80: level 85 becomes 80,
            // and level 80 is rewritten to the same value because the test is >=.
            foreach (CardOnHand cardOnHand in cardOnHandList)
            {
                Card cardMaster = CardDao.GetInst().Get(cardOnHand.cardId);
                if (cardOnHand.level >= (cardMaster.lvMax * cardOnHand.GetExceedLimitRate()))
                {
                    cardOnHand.level = (int)(cardMaster.lvMax * cardOnHand.GetExceedLimitRate());
                    CardOnHandDao.GetInst().Update(cardOnHand);
                }
            }
            // "CategoryEnable" + 1 forms the key CategoryEnable1. Defaults are written only when
            // that key is absent, so a player's existing category choices are kept.
            if (!IxdaLixPlayerPrefs.HasKey("CategoryEnable" + 1))
            {
                GameFlagDao.GetInst().SetFlag("CategoryEnable" + 1, true);
                GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_ENJP", true);
                GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_JPEN", true);
                GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_ANTO", false);
                GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_ENDE", false);
                GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_SYNO", false);
            }

            if (!IxdaLixPlayerPrefs.HasKey("CategoryEnable" + 2))
            {
                GameFlagDao.GetInst().SetFlag("CategoryEnable" + 2, true);
            }


            // The default of true is written only when no AutoLevelSetting key exists yet.
            if (!IxdaLixPlayerPrefs.HasKey("AutoLevelSetting"))
            {
                GameFlagDao.GetInst().SetFlag("AutoLevelSetting", true);
            }

            // The Sprite directory under the storage base path is deleted recursively, together
            // with everything in it, and the committed flag keeps this from repeating.
            if (!GameFlagDao.GetInst().doneDeleteAssetBundleFor5_1)
            {
                if (Directory.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "Sprite")))
                {
                    Directory.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "Sprite"), true);
                }

                GameFlagDao.GetInst().doneDeleteAssetBundleFor5_1 = true;
                GameFlagDao.GetInst().Commit("doneDeleteAssetBundleFor5_1");
            }

            //10.4アップデート前からあるカードがひどいので削除する
            if (!IxdaLixUtil.GetBool("deleteChubuN2", false))
            {
                // The flag is set before the deletions. Each file is deleted only if it exists, so
                // missing files cause no error.
                IxdaLixUtil.SetBool("deleteChubuN2", true);

                if (File.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon747")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon747"));
                }
                if (File.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon748")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon748"));
                }
                if (File.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card747")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card747"));
                }
                if (File.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card748")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card748"));
                }
            }
            if (!IxdaLixUtil.GetBool("deleteVer218", false))
            {
                // Same pattern as above: the flag is set first, then each listed icon, card and
                // gacha file is removed only if present.
                IxdaLixUtil.SetBool("deleteVer218", true);

                if (File.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon153")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon153"));
                }
                if (File.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon154")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon154"));
                }
                if (File.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon155")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon155"));
                }

                if (File.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card153")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card153"));
                }
                if (File.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card154")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card154"));
                }
                if (File.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card155")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card155"));
                }

                if (File.Exists(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/gacha/gacha1001")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/gacha/gacha1001"));
                }
            }

            //実績項目を追加する
            if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<AchievementState>())
            {
                // Both achievement tables are created only when missing, so existing achievement
                // rows are kept.
                AchievementState.CreateTabel();
            }

            if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<AchievementListState>())
            {
                AchievementListState.CreateTabel();
            }

            //所持数制限をオーバーしたカードを、凸を解放として対応する場合(~10.1)、レアリティが変わるカードを回収する
            UpdateCardOnHandDB();
            // Both column checks run on every pass of this block. Each one adds its column only
            // when it is missing.
            UpdateCardOnHandDB2();

            //PathStr置換
            SetUpBaseDirectory();

            //アップデートの度に必要なテーブル
            if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<QuestionState>())
            {
                QuestionState.CreateTabel();
            }
            // TestState is dropped on every pass of this block. IF EXISTS makes the drop a no-op
            // when the table is already gone.
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(string.Format("DROP TABLE IF EXISTS TestState"));


            if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<SegmentState>())
            {
                SegmentState.CreateTabel();
            }
            if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<SegmentIndex>())
            {
                SegmentIndex.CreateTabel();
            }
            if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<QuestionIndex>())
            {
                QuestionIndex.CreateTabel();
            }
            // Both index tables are refreshed on every pass, including right after they were
            // created above.
            SegmentIndex.UpdateTable();
            QuestionIndex.UpdateTable();

            // Setting the per-build flag here means the steps after it are not covered by it; each
            // of them relies on its own existence check or flag. The VACUUM that follows rebuilds
            // the dynamic database file to reclaim space freed by dropped tables and updated rows.
            GameFlagDao.GetInst().SetFlag(EasyBundleInfoUtil.GetVersionName() + "doneInitTest", true);

            //この処理は消さない。
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("vacuum");

            //友達テーブル追加（ver10.5）
            if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<FriendDetailModel>())
            {
                FriendDetailModel.CreateTabel();
            }

            // untilLimit カラム追加（ver.25以降からの仕様）
            if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.HasColumn<FriendDetailModel>("untilLimit"))
            {
                // Existing friend rows get no value in the new untilLimit column, because no
                // default is given.
                FriendDetailModel.AddUntilLimitColumn();
            }

            //フレンドリレーションテーブル追加ver10.5
            if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<FriendRelationModel>())
            {
                FriendRelationModel.CreateTabel();
            }

            if (!GameFlagDao.GetInst().doneExBatch)
            {
                // ExBatch must run before ExBatch2. ExBatch2 only handles experience values that
                // ExBatch has already converted to the amount within the current level.
                ExBatch();
            }

            if (!GameFlagDao.GetInst().doneExBatch2)
            {
                ExBatch2();
            }

            if (!GameFlagDao.GetInst().doneCardGedRecordTable)
            {
                // CheckTableExist sets doneCardGedRecordTable only when it creates the table. If
                // the table already exists, this call repeats on later passes of the block.
                CheckTableExist();
            }

            // ver.12.0追加素材削除
            if (EasyBundleInfoUtil.GetVersionName() == "120")
            {
                // These deletions are guarded only by the version name being "120". They therefore
                // repeat on every pass of this block in that build, and each file is deleted only
                // if present.
                if (File.Exists(
                    Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon514")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon514"));
                }
                if (File.Exists(
                    Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon515")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/icon/icon515"));
                }
                if (File.Exists(
                    Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card514")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card514"));
                }
                if (File.Exists(
                    Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card515")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card515"));
                }
                if (File.Exists(
                    Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card637")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card637"));
                }
                if (File.Exists(
                    Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card638")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card638"));
                }
                if (File.Exists(
                    Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card636")))
                {
                    File.Delete(Path.Combine(IxdaLixUtil.GetStorageBasePath(), "sprite/card/card636"));
                }
            }

            //沖縄が未クリアで、station297がクリアの場合は、沖縄も沖縄南極星もクリアにする
            if (!AreaStateDao.GetInst().isClear(8) && StageStateDao.GetInst().IsClear(297))
            {
                // Reached when area 8 is not clear but stage 297 is. The Nankyokusei province is
                // cleared only if province 58 is not already clear, and the Okinawa area is
                // cleared in every case.
                if (!ProvinceStateDao.GetInst().isClear(58))
                {
                    ProvinceStateDao.GetInst().ClearProvince(ProvinceDao.GetInst().Get(EnumProvince.Nankyokusei));
                }
                AreaStateDao.GetInst().ClearArea(AreaDao.GetInst().Get(EnumArea.Okinawa));
            }

            // The query returns at most one id, the highest in CardOnHand. An empty table gives an
            // empty list and skips the update.
            List<int> idList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt("Select id from CardOnHand Order By id desc Limit 1");
            if (idList.Count > 0)
            {
                int newMaxId = idList[0];
                // The stored counter uses the full type name of CardOnHand as its key. It is only
                // ever raised: for example, with a highest row id of 120 and a stored value of
                // 100, 120 is stored, because the post-increment passes the value before
                // incrementing.
                int playerPrefsMaxId = IxdaLixPlayerPrefs.GetInt(new CardOnHand().GetType().FullName, 0);
                if (newMaxId > playerPrefsMaxId)
                {
                    IxdaLixPlayerPrefs.SetInt(new CardOnHand().GetType().FullName, newMaxId++);
                }
            }
        }



        // Unlike the same checks inside the update block, these run on every launch. A missing
        // index table is created and filled immediately.
        if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<SegmentIndex>())
        {
            SegmentIndex.CreateTabel();
            SegmentIndex.UpdateTable();
        }
        if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<QuestionIndex>())
        {
            QuestionIndex.CreateTabel();
            QuestionIndex.UpdateTable();
        }

        //実績項目を追加する
        if (!IxdaLixUtil.GetBool("InitAchievement", false))
        {
            // ClosePhaseAchievement runs once per install. OpenClosedPhaseAchievement below runs
            // on every launch.
            IxdaLixUtil.SetBool("InitAchievement", true);
            AchievementUtil.ClosePhaseAchievement();
        }
        AchievementUtil.OpenClosedPhaseAchievement();

        if (!GameFlagDao.GetInst().doneInit)
        {
            // For a new player, doneInit is false, so the update block above has already run
            // before Init seeds the starting data.
            Init();
        }

        //ver24から追加
        if (!GameFlagDao.GetInst().GetFlag(EnumFlag.PRE_KEY_STORYDAY.ToString(), false))
        {
            // The flag is only ever set to true here; nothing else in this method reads it.
            GameFlagDao.GetInst().SetFlag(EnumFlag.PRE_KEY_STORYDAY.ToString(), true);
        }

        // A full garbage collection runs after startup, when the temporary lists and dictionaries
        // built above are no longer referenced.
        System.GC.Collect();


    }

    /// <summary>
    /// カードオンハンドテーブルに「exceedLimit」カラムが存在するかチェックし、存在していない場合、カラムを追加する
    /// </summary>
    private void UpdateCardOnHandDB()
    {
        // The column check keeps the ALTER from running again once an earlier launch has added the
        // column. Existing rows get no value in the new column, because no default is given.
        if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.HasColumn<CardOnHand>("exceedLimit"))
        {
            string sql = "ALTER TABLE \"CardOnHand\" " +
                    "ADD COLUMN \"exceedLimit\" NUMERIC";

            SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(sql);
        }
    }

    /// <summary>
    /// カードオンハンドテーブルに「locked」カラムが存在するかチェックし、存在していない場合、カラムを追加する
    /// </summary>
    private void UpdateCardOnHandDB2()
    {
        // Same pattern as exceedLimit: the column is added only when missing and carries no
        // default value.
        if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.HasColumn<CardOnHand>("locked"))
        {
            string sql = "ALTER TABLE \"CardOnHand\" " +
                    "ADD COLUMN \"locked\" NUMERIC";

            SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(sql);
        }
    }

    /// <summary>
    /// expのバッチ
    /// card.ex = card.exNeedNexLv - card.exNow
    /// </summary>
    private void ExBatch()
    {
        // Converts each card's experience from a running total into the amount earned within its
        // current level. Cards with ex 0 are skipped.
        List<CardOnHand> cardOnHandList = CardOnHandDao.GetInst().GetAll();

        foreach (CardOnHand cardOnHand in cardOnHandList)
        {
            if (cardOnHand.ex == 0)
            {
                continue;
            }

            int num = 0;
            // The loop sums the experience needed for levels 1 through the card's level. For
            // example, at level 3 with GetEx values of 10, 20 and 30, the sum is 60.
            for (int i = 1; i <= cardOnHand.level; i++)
            {
                num += CardLevelDao.GetInst().GetEx(i);
            }

            // When ex is below the sum it is left unchanged, but it still goes through the range
            // check below. In the example above, ex 75 becomes 15.
            if (cardOnHand.ex >= num)
            {
                cardOnHand.ex = (cardOnHand.ex - num);
                CardOnHandDao.GetInst().Update(cardOnHand);
            }

            // A result is valid only from 0 up to, but not including, GetEx(level + 1). Continuing
            // the example, with GetEx(4) = 40, the value 15 is kept, while 55 would be logged and
            // reset to 0.
            if (cardOnHand.ex < 0 || CardLevelDao.GetInst().GetEx(cardOnHand.level + 1) <= cardOnHand.ex)
            {
                Debug.LogError("cardOnHand.ex should be within 0~" + CardLevelDao.GetInst().GetEx(cardOnHand.level + 1) + " but :" + cardOnHand.ex);
                cardOnHand.ex = 0;
                CardOnHandDao.GetInst().Update(cardOnHand);
            }
        }

        // The flag is committed only after every card has been processed. An exception partway
        // through therefore leaves it unset, and the batch reruns from the start on a later
        // launch.
        GameFlagDao.GetInst().doneExBatch = true;
        GameFlagDao.GetInst().Commit("doneExBatch");
    }

    /// <summary>
    /// ExBatchで正規化しているが、expNowが魔法の呪文を間違っていた人がいるので対応
    /// </summary>
    private void ExBatch2()
    {
        List<CardOnHand> cardOnHandList = CardOnHandDao.GetInst().GetAll();

        foreach (CardOnHand cardOnHand in cardOnHandList)
        {
            // A card passes when ex is below GetEx(level). Otherwise it moves up exactly one level
            // with ex reset to 0: for example, level 3 with GetEx(3) = 30 and ex 35 becomes level
            // 4 with ex 0.
            if (cardOnHand.ex < CardLevelDao.GetInst().GetEx(cardOnHand.level))
            {
                // 問題なし
                continue;
            }

            cardOnHand.ex = 0;
            cardOnHand.level = cardOnHand.level + 1;

            CardOnHandDao.GetInst().Update(cardOnHand);
        }

        // Like ExBatch, the flag is committed only after every card is updated, so the batch runs
        // once.
        GameFlagDao.GetInst().doneExBatch2 = true;
        GameFlagDao.GetInst().Commit("doneExBatch2");
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {
        // The start day is stored as DateTime.Now.Ticks, which counts 100-nanosecond intervals in
        // local time, written as a string.
        IxdaLixPlayerPrefs.SetString("PRE_KEY_STORT_DAY", System.DateTime.Now.Ticks.ToString());

        // needTutorial is set before the tutorial-begin analytics event is sent, and then
        // committed.
        GameFlagDao.GetInst().needTutorial = true;
        FirebaseAnalyticsWrapper101.EventTutorialBegin();
        GameFlagDao.GetInst().Commit("needTutorial");

        // -1 is stored as the last day.
        IxdaLixPlayerPrefs.SetInt("PRE_KEY_LAST_DAY", -1);

        //初期化
        UserInfoDao.GetInst().Init();
        // Each starter card is created as a new owned card, and its returned id goes into deck 0,
        // slots 1 to 5. Slot 1 is the one Start checks on every launch.
        int exId = SetInitCard(MyConst.initialDeckFirst);
        int slimeId = SetInitCard(MyConst.initialDeckSecond);
        int armorMetalId = SetInitCard(MyConst.initialDeckThird);
        int skeltonId = SetInitCard(MyConst.initialDeckForth);
        int zombieId = SetInitCard(MyConst.initialDeckFifth);
        DeckInfoArrayDao.GetInst().Set(0, 1, exId);
        DeckInfoArrayDao.GetInst().Set(0, 2, slimeId);
        DeckInfoArrayDao.GetInst().Set(0, 3, armorMetalId);
        DeckInfoArrayDao.GetInst().Set(0, 4, skeltonId);
        DeckInfoArrayDao.GetInst().Set(0, 5, zombieId);

        // doneInit is committed only after the deck is filled. An exception while seeding cards
        // therefore leaves doneInit false, and Init runs again on the next launch.
        GameFlagDao.GetInst().doneInit = true;
        GameFlagDao.GetInst().Commit("doneInit");

        //プレイヤープレフスで、カードオブジェクトを保持するgetsetでつかないと初期化されない
        IxdaLixUtil.InitAutoIncrementNo("InitCount");
        IxdaLixUtil.InitAutoIncrementNo("InitCount2");

        //追加フラグ
        if (!IxdaLixPlayerPrefs.HasKey("SettingNotification1"))
        {
            // The notification defaults are written only when their key is absent: 1 is on, 2 and
            // 3 are off, and 4 is 0.
            GameFlagDao.GetInst().SetFlag("SettingNotification1", true);
        }
        if (!IxdaLixPlayerPrefs.HasKey("SettingNotification2"))
        {
            GameFlagDao.GetInst().SetFlag("SettingNotification2", false);
        }
        if (!IxdaLixPlayerPrefs.HasKey("SettingNotification3"))
        {
            GameFlagDao.GetInst().SetFlag("SettingNotification3", false);
        }
        if (!IxdaLixPlayerPrefs.HasKey("SettingNotification4"))
        {
            GameFlagDao.GetInst().SetInt("SettingNotification4", 0);
        }

        // The story speech and language settings are overwritten with normal and Japanese,
        // whatever was stored before.
        GameFlagDao.GetInst().SetInt("StorySpeakSetting", (int)StorySpeakSetting.normal);
        GameFlagDao.GetInst().SetInt("StoryLanguageSetting", (int)StoryLanguageSetting.Japanese);

        //最初の一回目だけコンバーター実績出す
        GameFlagDao.GetInst().SetFlag(EnumTag.PRE_KEY_PHASE_STAGE.ToString() + 15, true);
        // Each key is the PRE_KEY_PHASE_STAGE name followed by a number, for example that name
        // followed by 25.
        GameFlagDao.GetInst().SetFlag(EnumTag.PRE_KEY_PHASE_STAGE.ToString() + 25, true);
        GameFlagDao.GetInst().SetFlag(EnumTag.PRE_KEY_PHASE_STAGE.ToString() + 20, true);

    }
    /// <summary>
    /// Creates the storage base directory, then one directory per listed sprite type, trimming any
    /// trailing slash from each path first. Start calls it on each pass of its update block, after
    /// the sprite file deletions.
    /// </summary>
    public void SetUpBaseDirectory()
    {
        //ver 8.1 再起動させないと見つからないバグ対応
        IxdaLixUtil.CreateBaseDirectory();

        IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Card).TrimEnd('/'));
        IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Icon).TrimEnd('/'));
        IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Shape).TrimEnd('/'));
        IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.StoryBack).TrimEnd('/'));
        IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Explore).TrimEnd('/'));
        IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Fase).TrimEnd('/'));
        IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.HelpContent).TrimEnd('/'));
        IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Gacha).TrimEnd('/'));
        IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Fukubiki).TrimEnd('/'));
    }

    /// <summary>
    /// ゲームをスタートした時、自分の手札にカードを追加する
    /// </summary>
    /// <param name="cardId"></param>
    private int SetInitCard(int cardId)
    {
        // Passes the card id with 1 and 0 to GetNewCard and returns the result, which Init stores
        // as a deck slot value.
        return CardOnHandDao.GetInst().GetNewCard(cardId, 1, 0);
    }

    /// <summary>
    /// カード入手情報のテーブルの存在をチェック
    /// </summary>
    public void CheckTableExist()
    {
        // When the table already exists, this returns without setting doneCardGedRecordTable.
        if (SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<GetCardRecord>())
        {
            return;
        }
        else
        {
            string sql = "CREATE TABLE \"GetCardRecord\" " +
                "(\"cardId\" INTEGER PRIMARY KEY  NOT NULL," +
                " \"shownNew\" BOOL)";

            // After the table is created, InserRecord is called once per owned card, so a cardId
            // held by two cards is passed twice.
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(sql);

            List<CardOnHand> allCards = CardOnHandDao.GetInst().GetAll();
            foreach (CardOnHand card in allCards)
            {
                GetCardRecordDao.GetInst().InserRecord(card.cardId);
            }

            // The flag is committed only after every record call completes.
            GameFlagDao.GetInst().doneCardGedRecordTable = true;
            GameFlagDao.GetInst().Commit("doneCardGedRecordTable");

            return;
        }
    }

    /// <summary>
    /// チュートリアルで使用される素材のPreLoad
    /// </summary>
    public static void PreLoadTutorial()
    {
        // On Android, streaming assets sit inside the compressed package and cannot be read with
        // File APIs. The copy therefore runs as a WWW coroutine and finishes after this method
        // returns.
        HashSet<string> tutorialPreLoadList = LoadContentBuilder.GetPreLoadTutorial();

        //android対応
        if (Application.platform == RuntimePlatform.Android)
        {
            SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.StartCoroutine(Copy(tutorialPreLoadList));
        }
        else
        {
            foreach (string innerFilePath in tutorialPreLoadList)
            {
                // The source path is the streaming assets ios folder plus the target path with the
                // storage base path removed. For example, base/sprite/card/card1 is copied from
                // the ios folder's sprite/card/card1, overwriting any existing file.
                string effectBeforeFilePath = Path.Combine(IxdaLixUtil.GetStreamingAssetsPath(), "ios") + innerFilePath.Replace(IxdaLixUtil.GetStorageBasePath(), string.Empty);
                string effectNewFilePath = innerFilePath;
                File.Copy(effectBeforeFilePath, effectNewFilePath, true);
            }
        }
    }

    /// <summary>
    /// android対応でストレージデータパスから取得する
    /// </summary>
    /// <param name="pathList"></param>
    /// <returns></returns>
    static IEnumerator Copy(HashSet<string> pathList)
    {
        // Files are fetched one at a time, and each yield waits for its download to finish before
        // writing.
        string basePath = IxdaLixUtil.GetStorageBasePath();

        foreach (var path in pathList)
        {
            // The base path plus "/" is stripped before combining with the android folder. For
            // example, base/sprite/icon/icon1 becomes android/sprite/icon/icon1.
            string effectBeforeFilePath = Path.Combine(Path.Combine(IxdaLixUtil.GetStreamingAssetsPath(), "android"), path.Replace(basePath + "/", string.Empty));
            string effectNewFilePath = path;

            WWW effectWWW = new WWW(effectBeforeFilePath);
            yield return effectWWW;

            // The downloaded bytes overwrite any existing file at the target path.
            File.WriteAllBytes(effectNewFilePath, effectWWW.bytes);
            effectWWW.Dispose();
        }
    }

    /// <summary> ２つのファイルが同一かどうか調べる </summary>
    /// <param name="file1"> ファイルパス１ </param>
    /// <param name="file2"> ファイルパス２ </param>
    /// <returns>true：等しい / false：異なる</returns>
    private bool FileCompare(string file1, string file2)
    {
        /* ２つのファイルが同じかどうかを調べるだけなので、ＦｉｌｅＩｎｆｏクラスを使わず、直接ファイルを開いて調べる方法 */
        if (file1 == file2) return true;

        // ファイルが存在しているか確認
        if (!File.Exists(file1)) return false;
        // A missing file on either side means not equal. In Start, a missing DbCopy therefore
        // triggers a fresh copy.
        if (!File.Exists(file2)) return false;

        // 2つのファイルを開く
        FileStream fs1 = new FileStream(file1, FileMode.Open);
        // Both files are opened before the try block, so a failure to open either one reaches the
        // caller. Start's own try block catches it.
        FileStream fs2 = new FileStream(file2, FileMode.Open);

        int a, b;       // 比較用
        // flg stays false unless the byte loop reaches the end of both files together.
        bool flg = false;

        try  // ファイル比較する
        {
            // Files of different length are reported as different without reading any bytes.
            if (fs1.Length == fs2.Length)  // ファイルサイズを調べている
            {
                // 1byteずつ比較する
                do
                {
                    // ReadByte returns -1 at end of file. The loop stops at the first differing
                    // byte, or when both streams reach the end, where a and b are both -1.
                    a = fs1.ReadByte();
                    b = fs2.ReadByte();
                } while ((a == b) && (a != -1));

                // 比較して最後まで行ったか調べる
                if (a == b) flg = true;
                // file1 = file2 で a -1
                // file1 > file2 で a > b で終了
                // file1 < file2 で a < b で終了
            }
        }
        catch { }
        finally { fs1.Close(); fs2.Close(); }

        // A read error is caught and leaves flg false, so the files count as different.
        return flg;
    }
}
