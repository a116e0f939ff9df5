/*
 * Builds sets of download URLs or local storage paths describing what a screen needs: zip archives
 * not yet present on the device, and sprite files for stories, stages and the tutorial. Every
 * method is static and returns or fills a HashSet, so a path reached twice, such as a card that is
 * both in the deck and in an enemy group, appears once. LoadManager turns the story and stage sets
 * into sprite pool requests, and uses the stage sets again to release locks. The presence of a
 * file in storage is the sole test of whether an archive is already downloaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.XPath;

public class LoadContentBuilder: MonoBehaviour
{
    /// <summary>
    /// Picks a base URL by OS: android and amazon share one folder, ios and other share another,
    /// and any other value is logged and makes the method return null, not an empty set.
    /// </summary>
    public static HashSet<string> BuildUnDownloadZipSet()
    {
        string baseUrl = string.Empty;
        if (IxdaLixUtil.GetOs() == "android")
        {
            baseUrl = "http://assets.example/Ver5_1/android/Zip/";
        }
        else if (IxdaLixUtil.GetOs() == "amazon")
        {
            baseUrl = "http://assets.example/Ver5_1/android/Zip/";
        }
        else if (IxdaLixUtil.GetOs() == "ios")
        {
            baseUrl = "http://assets.example/Ver5_1/ios/Zip/";
        }
        else if (IxdaLixUtil.GetOs() == "other")
        {
            baseUrl = "http://assets.example/Ver5_1/ios/Zip/";
        }
        else
        {
            Debug.LogError("IxdaLixUtil.GetOs()" + IxdaLixUtil.GetOs());
            return null;
        }

        HashSet<string> urlSet = new HashSet<string>();
        // The scenebackend background file stands as the marker for the common archive: if it is
        // absent from storage, Common.zip is added.
        string common = IxdaLixUtil.GetStorageBasePath() + "/sprite/storyback/scenebackend";
        if (!IxdaLixUtil.HasFile(common))
        {
            urlSet.Add(baseUrl + "Common.zip");
        }

        // Each province number maps to one card id whose image marks that province's archive as
        // downloaded. For example province 3 maps to 61: if storage has no /sprite/card/card61,
        // baseUrl + "Province3.zip" is added, otherwise the province is skipped.
        Dictionary<int, int> provinceXml = new Dictionary<int, int>();
        provinceXml.Add(1, 21);
        provinceXml.Add(2, 41);
        provinceXml.Add(3, 61);
        provinceXml.Add(4, 77);
        provinceXml.Add(5, 93);
        provinceXml.Add(6, 109);
        provinceXml.Add(7, 130);
        provinceXml.Add(8, 149);
        provinceXml.Add(9, 150);
        provinceXml.Add(10, 151);
        provinceXml.Add(11, 161);
        provinceXml.Add(12, 181);
        provinceXml.Add(13, 221);
        provinceXml.Add(14, 201);
        provinceXml.Add(15, 222);
        provinceXml.Add(16, 254);
        provinceXml.Add(17, 242);
        provinceXml.Add(18, 274);
        provinceXml.Add(19, 295);
        provinceXml.Add(20, 323);
        provinceXml.Add(21, 349);
        provinceXml.Add(22, 370);
        provinceXml.Add(23, 390);
        provinceXml.Add(24, 414);
        provinceXml.Add(25, 434);
        provinceXml.Add(26, 454);
        provinceXml.Add(27, 478);
        provinceXml.Add(28, 509);
        provinceXml.Add(29, 533);
        provinceXml.Add(30, 538);
        provinceXml.Add(31, 558);
        provinceXml.Add(32, 585);
        provinceXml.Add(33, 605);
        provinceXml.Add(34, 626);
        provinceXml.Add(35, 632);
        provinceXml.Add(36, 656);
        provinceXml.Add(37, 676);
        provinceXml.Add(38, 697);
        provinceXml.Add(39, 717);
        provinceXml.Add(40, 738);
        provinceXml.Add(41, 746);
        provinceXml.Add(42, 770);
        provinceXml.Add(43, 790);
        provinceXml.Add(44, 797);
        provinceXml.Add(45, 817);
        provinceXml.Add(46, 837);
        provinceXml.Add(47, 857);
        provinceXml.Add(48, 880);
        provinceXml.Add(49, 900);
        provinceXml.Add(50, 960);
        foreach(int province in provinceXml.Keys)
        {
            string path = IxdaLixUtil.GetStorageBasePath() + "/sprite/card/card" + provinceXml[province];
            if (IxdaLixUtil.HasFile(path))
            {
                continue;
            }
            urlSet.Add(baseUrl + "Province" + province + ".zip");
        }

        return urlSet;
    }

    /// <summary>
    /// ストーリー画像のセットを取得（ストアリーを再生後に使われる画像）
    /// </summary>
    /// <returns></returns>
    public static HashSet<string> BuildSpriteSetByStory(int storyId) {
        // Delegates to SetStoryPathSet, so a storyId of 0 yields an empty set.
        HashSet<string> spriteNameSet = new HashSet<string>();

        SetStoryPathSet(storyId, spriteNameSet); 
        return spriteNameSet;
    }
    /// <summary>
    /// ステージ画像のセットを取得（ステージが再生される前に必要な画像）
    /// </summary>
    /// <returns></returns>
    public static HashSet<string> BuildSpriteSetByStageZako(Stage stage)
    {
        // Like BuildSpriteSetByStage but without the boss group and the stage background layers.
        HashSet<string> spriteNameSet = new HashSet<string>();

        string baseUrl = IxdaLixUtil.GetStorageBasePath();
        // The active deck id comes from prefs with 0 as default, and slots 1 to 5 are read from
        // that deck.
        int deckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);

        for (int i = 1; i <= 5; i++)
        {
            // A slot holding 0 is empty and skipped.
            int cardOnHandId = DeckInfoArrayDao.GetInst().Get(deckId, i);
            if (cardOnHandId != 0)
            {
                CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(cardOnHandId);
                if (cardOnHand != null)
                {
                    int cardId = cardOnHand.cardId;
                    // Own cards contribute only their icon, while enemies below contribute both
                    // icon and card image.
                    spriteNameSet.Add(baseUrl + "/sprite/icon/icon" + cardId);
                }
                else
                {
                    //デッキデータの不整合が起きてるので修正
                    DeckInfoArrayDao.GetInst().Set(deckId, i, 0);
                }
            }
        }

        //ザコ敵リスト
        List<EnemyGroup> zakoEnemyGroupList = EnemyBuilder.buildGroupList(stage.enemy, 1.0f, 1.0f, false);

        // Adds the icon and card image of every member of every non-boss enemy group.
        for (int i = 0; i < zakoEnemyGroupList.Count; i++)
        {
            for (int j = 0; j < zakoEnemyGroupList[i].Count(); j++)
            {
                spriteNameSet.Add(baseUrl + "/sprite/icon/icon" + zakoEnemyGroupList[i].Get(j).card.id);
                spriteNameSet.Add(baseUrl + "/sprite/card/card" + zakoEnemyGroupList[i].Get(j).card.id);
            }
        }

        return spriteNameSet;
    }


    /// <summary>
    /// ステージ画像のセットを取得（ステージが再生される前に必要な画像）
    /// </summary>
    /// <returns></returns>
    public static HashSet<string> BuildSpriteSetByStage(Stage stage)
    {
        // Collects deck icons, every enemy and boss icon and card image, and the stage's explore
        // background layers.
        HashSet<string> spriteNameSet = new HashSet<string>();

        string baseUrl = IxdaLixUtil.GetStorageBasePath();
        int deckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);
        
        for (int i = 1; i <= 5; i++)
        {
            int cardOnHandId = DeckInfoArrayDao.GetInst().Get(deckId, i);
            if (cardOnHandId != 0)
            {
                CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(cardOnHandId);
                if (cardOnHand != null)
                {
                    int cardId = cardOnHand.cardId;
                    spriteNameSet.Add(baseUrl + "/sprite/icon/icon" + cardId);
                }
                else
                {
                    //デッキデータの不整合が起きてるので修正
                    DeckInfoArrayDao.GetInst().Set(deckId, i, 0);
                }
            }
        }   

        //ボスデッキ
        EnemyGroup bossEnemyGroup = EnemyBuilder.buildGroup(stage.boss, 1.0f, 1.0f);
        //ザコ敵リスト
        List<EnemyGroup> zakoEnemyGroupList = EnemyBuilder.buildGroupList(stage.enemy, 1.0f, 1.0f, false);
        // Appending the boss group lets the one loop below add boss sprites exactly like the other
        // enemies.
        zakoEnemyGroupList.Add(bossEnemyGroup);

        for (int i = 0; i < zakoEnemyGroupList.Count; i++)
        {
            for (int j = 0; j < zakoEnemyGroupList[i].Count(); j++ )
            {
                spriteNameSet.Add(baseUrl + "/sprite/icon/icon" + zakoEnemyGroupList[i].Get(j).card.id);
                spriteNameSet.Add(baseUrl + "/sprite/card/card" + zakoEnemyGroupList[i].Get(j).card.id);
            }
        }

        // Each background layer name is lowercased under /sprite/explore/; a null or empty layer
        // adds nothing.
        if (!string.IsNullOrEmpty(stage.far)){
            spriteNameSet.Add(baseUrl + "/sprite/explore/" + stage.far.ToLower());
        }

        if (!string.IsNullOrEmpty(stage.middle))
        {
            spriteNameSet.Add(baseUrl + "/sprite/explore/" + stage.middle.ToLower());
        }

        if (!string.IsNullOrEmpty(stage.back))
        {
            spriteNameSet.Add(baseUrl + "/sprite/explore/" + stage.back.ToLower());
        }

        return spriteNameSet;
    }

    /// <summary>
    /// Adds into the caller's set instead of returning one; storyId 0 returns before the story
    /// lookup and adds nothing.
    /// </summary>
    public static void SetStoryPathSet(int storyId, HashSet<string> pathList) {
        string baseUrl = IxdaLixUtil.GetStorageBasePath();
        if (storyId == 0)
        {
            return;
        }
        List<Story> storyList = StoryDao.GetInst().Get(storyId);
        foreach (Story story in storyList)
        {
            if (story.shape != string.Empty && story.shape != null)
            {
                // The Card prefix test is case-sensitive and done before lowercasing, so a shape
                // named CardX becomes /sprite/card/cardx while any other shape goes under
                // /sprite/shape/.
                if (story.shape.StartsWith("Card"))
                {
                    pathList.Add(baseUrl + "/sprite/card/" + story.shape.ToLower());
                }
                else
                {
                    pathList.Add(baseUrl + "/sprite/shape/" + story.shape.ToLower());
                }
            }
            // A story line with a background also adds its storyback image; shape and background
            // are checked independently, so one line can add two paths.
            if (story.background != string.Empty && story.background != null)
            {
                pathList.Add(baseUrl + "/sprite/storyback/" + story.background.ToLower());
            }
        }
    }

    /// <summary>
    /// Returns the fixed tutorial set: card image and icon pairs for 9999, 49, 112, 133, 146 and
    /// 37, card images only for 3 and 4, plus every path from stories 1, 2 and 3.
    /// </summary>
    public static HashSet<string> GetPreLoadTutorial(){
        string baseUrl = IxdaLixUtil.GetStorageBasePath();
        HashSet<string> pathList = new HashSet<string> ();
		//使用カードとアイコン
		//やり直し用
		pathList.Add(baseUrl + "/sprite/card/card" + 9999);
		pathList.Add(baseUrl + "/sprite/icon/icon" + 9999);
		//使用カードとアイコン
		//生存確認用
		pathList.Add(baseUrl + "/sprite/card/card" + 49);
		pathList.Add(baseUrl + "/sprite/icon/icon" + 49);
		//使用カードとアイコン
		//集中治療用
		pathList.Add(baseUrl + "/sprite/card/card" + 112);
		pathList.Add(baseUrl + "/sprite/icon/icon" + 112);
		//使用カードとアイコン
		//拒否権用
		pathList.Add(baseUrl + "/sprite/card/card" + 133);
		pathList.Add(baseUrl + "/sprite/icon/icon" + 133);
		//使用カードとアイコン
		//フリーライド用
		pathList.Add(baseUrl + "/sprite/card/card" + 146);
		pathList.Add(baseUrl + "/sprite/icon/icon" + 146);
		//使用カード
		//軽率チャレンジャー アライグマ野郎 手術中の コックさん
		pathList.Add(baseUrl + "/sprite/card/card" + 3);
		pathList.Add(baseUrl + "/sprite/card/card" + 4);
		pathList.Add(baseUrl + "/sprite/card/card" + 37);
		pathList.Add(baseUrl + "/sprite/icon/icon" + 37);

		//ジムのストーリー
		foreach(string s in GetStoryPathList(1)){
			pathList.Add(s);
		}
		//ボスのストーリー３
		foreach(string s in GetStoryPathList(2)){
			pathList.Add(s);
		}
		//ボスのストーリー４
		foreach(string s in GetStoryPathList(3)){
			pathList.Add(s);
		}

		return pathList;
    }

    /// <summary>
    /// Same path rules as SetStoryPathSet but returns a new set, and it has no storyId 0 check, so
    /// every id goes to StoryDao.
    /// </summary>
    public static HashSet<string> GetStoryPathList(int storyId)
    {
        HashSet<string> pathList = new HashSet<string>();
        string baseUrl = IxdaLixUtil.GetStorageBasePath();
        List<Story> storyList = StoryDao.GetInst().Get(storyId);
        foreach (Story story in storyList)
        {
            if (story.shape != string.Empty && story.shape != null)
            {
                if (story.shape.StartsWith("Card"))
                {
                    pathList.Add(baseUrl + "/sprite/card/" + story.shape.ToLower());
                }
                else
                {
                    pathList.Add(baseUrl + "/sprite/shape/" + story.shape.ToLower());
                }
            }
            if (story.background != string.Empty && story.background != null)
            {
                pathList.Add(baseUrl + "/sprite/storyback/" + story.background.ToLower());
            }
        }
        return pathList;
    }
}
