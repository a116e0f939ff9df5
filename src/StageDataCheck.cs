/*
 * Validates the stage master data when the component starts. Start runs sixteen independent checks
 * in a fixed order, and each one fetches the full list from StageDao itself, so an early return in
 * one check never skips the next. Most checks stop at the first bad row, log it with
 * Debug.LogError, and log a success line only when no row failed. The three sprite checks hand
 * each image name to SpriteFactoryFacade with a callback that logs when no sprite comes back, so
 * their errors come from the callbacks rather than from the check's own flow.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageDataCheck : MonoBehaviour
{
    private void Start()
    {
        CheckAreaProvince();
        CheckBeforeStory();
        CheckBeforeBoss();
        CheckAfterBoss();
        CheckNeedId();
        CheckTweetId();
        CheckEnemyAmount();
        CheckExp();
        CheckPresentTypeAndAmount();
        CheckGold();
        CheckBoss();
        CheckEnemy();
        CheckBack();
        CheckMiddle();
        CheckFar();
        CheckTurn();
    }

    private void CheckAreaProvince()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            int prov = all[i].province;

            // Province 0 means the stage has no province and is skipped.
            if (prov == 0)
            {
                continue;
            }

            // The int is cast to EnumProvince; null from the lookup means no province row exists
            // for that value, and the check stops there.
            Province province = ProvinceDao.GetInst().Get((EnumProvince)prov);

            if (province == null)
            {
                Debug.LogError("Stage province: " + prov + " is not on definition ");
                return;
            }
        }

        Debug.Log("Stage province is okay");
    }

    private void CheckTurn()
    {
        List<Stage> all = StageDao.GetInst().GetAll();
        for (int i = 0; i < all.Count; i++)
        {
            int turn = all[i].turn;

            // Turns 1 to 7 pass. Outside that range only stages 9999, 10000, 20000 and 149 are
            // exempt, so, for example, turn 8 on stage 5 fails.
            if (turn >= 1 && turn <= 7)
            {
                continue;
            }

            if (all[i].id == 9999 || all[i].id == 10000 || all[i].id == 20000 || all[i].id == 149)
            {
                continue;
            }

            Debug.LogError("Stage Turn: " + turn + " is not on defintion at id: " + all[i].id);
            return;
        }

        Debug.Log("Stage turn is okay");
    }

    private void CheckBeforeStory()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            int before = all[i].beforeStory;

            // Zero means no story; any other id must give a non-null list from StoryDao, or the
            // check logs and stops.
            if (before == 0)
            {
                continue;
            }

            List<Story> story = StoryDao.GetInst().Get(before);

            if (story == null)
            {
                Debug.LogError("Stage beforeStory No exist in story Table ID" + before + " id: " + all[i].id);
                return;
            }
        }
        
        Debug.Log("Stage beforeStory is ok");
    }

    private void CheckBeforeBoss()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            int beforeBoss = all[i].beforeboss;

            // Same rule as the before story: 0 is skipped, and a null story list logs and ends the
            // check.
            if (beforeBoss == 0)
            {
                continue;
            }

            List<Story> story = StoryDao.GetInst().Get(beforeBoss);

            if (story == null)
            {
                Debug.LogError("Stage beforeboss: " + beforeBoss + " doesn't exist in Story Table at id: " + all[i].id);
                return;
            }
        }
        Debug.Log("Stage beforeBoss is ok");
    }

    private void CheckAfterBoss()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            int afterBoss = all[i].afterboss;

            if (afterBoss == 0)
            {
                continue;
            }

            List<Story> story = StoryDao.GetInst().Get(afterBoss);

            if (story == null)
            {
                Debug.LogError("Stage afterBoss: " + afterBoss + " doesn't exist in Story Table at id " + all[i].id);
                return;
            }
        }
        Debug.Log("Stage afterBoss is ok");
    }

    private void CheckNeedId()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            int needId = all[i].needId;
            int stageId = all[i].id;

            // A stage may name itself or 0 as its need id. Otherwise only need ids 1001 to 1005
            // and 2001 to 2004 are accepted, so 1006 or 2005 fails and ends the scan.
            if (needId == stageId || needId == 0)
            {
                continue;
            }

            else if (needId >= 1001 && needId <= 1005)
            {
                continue;
            }

            else if (needId >= 2001 && needId <= 2004)
            {
                continue;
            }

            Debug.LogError("Stage needId " + needId + " doesn't exist at Stage id: " + stageId);
            return;
        }

        Debug.Log("Stage Needid is okay");
    }

    private void CheckBack()
    {
        List<Stage> stageList = StageDao.GetInst().GetAll();

        for (int i = 0; i < stageList.Count; i++)
        {
            // Stages 9999 and 10000 are skipped, so their back names are never loaded.
            if (stageList[i].id == 9999 || stageList[i].id == 10000)
            {
                continue;
            }

            // The callback reads id, which is declared inside the loop, so each callback reports
            // its own row even if it runs after the loop has ended.
            int id = stageList[i].id;
            SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Explore, stageList[i].back, delegate (Sprite sprite)
            {

                if (sprite != null)
                {
                    return;
                }

                Debug.LogError("Stage Back is null " + id);

            });

        }

        // This line does not depend on the callbacks, so it appears even when a callback has
        // logged, or later logs, a missing back.
        Debug.Log("Stage Back is okay!");
    }

    private void CheckMiddle()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            string middle = all[i].middle;
            int id = all[i].id;
            
            // The switch lists the stage ids whose middle image is skipped: 9999, 10000, 69, 70,
            // 71, 210 and 211. A continue inside a switch that sits in a for loop moves on to the
            // next row.
            switch (id)
            {
                case 9999:
                    continue;
                case 10000:
                    continue;
                case 69:
                    continue;
                case 70:
                    continue;
                case 71:
                    continue;
                case 210:
                    continue;
                case 211:
                    continue;
                default:
                    break;
            }
           
            // middle and id are loop locals, so each callback reports the name and stage id of its
            // own row.
            SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Explore, all[i].middle, delegate (Sprite sprite)
            {

                if (sprite != null)
                {
                    return;
                }

                Debug.LogError("Stage Middle: " + middle + " is not on definition at id: " + id);

            });

        }

        Debug.Log("Stage middle is okay!");
    }

    private void CheckFar()
    {
        List<Stage> stageList = StageDao.GetInst().GetAll();

        for (int i = 0; i < stageList.Count; i++)
        {
            string far = stageList[i].far;
            int id = stageList[i].id;

            if (stageList[i].id == 9999 || stageList[i].id == 10000)
            {
                continue;
            }

            // Because && binds tighter than ||, this skips stage 121 when its far name is empty,
            // and skips any stage whose far name is null.
            if (stageList[i].id == 121 && stageList[i].far == string.Empty || stageList[i].far == null)
            {
                continue;
            }

            // far and id were copied before the skip checks, so the callback logs this row's
            // values.
            SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Explore, stageList[i].far, delegate (Sprite sprite)
            {

                if (sprite != null)
                {
                    return;
                }

                Debug.LogError("Stage Far: " + far + " is not on definition at id: " + id);

            });

        }

        Debug.Log("Stage Far is okay!");
    }

    private void CheckTweetId()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            string tweetId = all[i].tweetId;

            // Every stage's tweet id is looked up, with no skip for empty values; a null list from
            // TweetDao is the only failure.
            List<Tweet> tweetList = TweetDao.GetInst().GetList(tweetId);

            if (tweetList == null)
            {
                Debug.LogError(" Stage TweetId is: " + tweetId + "is not on definition at id: " + all[i].id);
                return;
            }
        }

        Debug.Log("Stage Tweedid is okay");
    }

    private void CheckEnemyAmount()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            int enemyAmount = all[i].enemyAmount;

            // Unlike most checks here, a bad amount is logged but does not end the loop, so every
            // row outside 1 to 7 gets its own error and the success line is still logged.
            if (enemyAmount >= 1 && enemyAmount <= 7)
            {
                continue;
            }

            Debug.LogError("Stage enemyAmount: " + enemyAmount + " is not on definition at id: " + all[i].id);
        }
        
        Debug.Log("Stage enemyAmount is okay");
    }

    private void CheckBoss()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            // A null group from EnemyBuilder is taken as an undefined boss; any non-null group
            // passes.
            EnemyGroup boss = EnemyBuilder.buildGroup(all[i].boss, 1f, 1f);

            if (boss == null)
            {
                Debug.LogError("Stage boss: " + all[i].boss + " is not on definition at id: " + all[i].id);
                return;
            }
            
        }

        Debug.Log("Stage Boss is okay!");
    }

    private void CheckEnemy()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            // Only a null list from the builder fails; a non-null list passes whatever it
            // contains.
            List<EnemyGroup> enemy = EnemyBuilder.buildGroupList(all[i].enemy, 1f, 1f, false);

            if (enemy == null)
            {
                Debug.LogError("Stage enemy: " + all[i].enemy + "is not on definition at id: " + all[i].id);
                return;
            }
        }

        Debug.Log("Stage Enemy is okay!");
    }

    private void CheckGold()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            int gold = all[i].gold;

            // Zero is accepted on its own, so the full valid range is 0 to 15000; 15001 or a
            // negative value logs and ends the check.
            if (gold == 0)
            {
                continue;
            }

            if (gold >= 1 && gold <= 15000)
            {
                continue;
            }

            Debug.LogError("Stage Gold: " + gold + " is not on definition at id: " + all[i].id);
            return;
        }

        Debug.Log("Stage Gold is okay");
    }

    private void CheckExp()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            int exp = all[i].exp;

            // As with gold, 0 is allowed separately, making the valid range 0 to 1000; 1001 fails.
            if (exp == 0)
            {
                continue;
            }

            if (exp >= 1 && exp <= 1000)
            {
                continue;
            }
            else
            {
                Debug.LogError("Stage Exp: " + exp + " is not on definition at id: " + all[i].id);
                return;
            }
        }

        Debug.Log("Stage Exp is okay");
    }

    public void CheckPresentTypeAndAmount()
    {
        List<Stage> all = StageDao.GetInst().GetAll();

        for (int i = 0; i < all.Count; i++)
        {
            int type = all[i].presentType;
            int amount = all[i].presentAmount;
            // Type 0 needs amount 0, type 1 takes any amount, type 2 needs 1 to 10, type 3 needs
            // 100 to 100000, and type 4 needs a card id that CardDao finds; any other type fails.
            // These are the same rules ProvinceDataCheck applies to provinces.
            switch (type)
            {
                case 0:
                    if (amount != 0)
                    {
                        Debug.LogError("Stage presentType " + type + " presentAmount " + amount + " is wrong id:" + all[i].id);
                        return;
                    }
                    break;
                case 1:
                    break;
                case 2:
                    if (amount < 1 || amount > 10)
                    {
                        Debug.LogError("Stage presentType " + type + " presentAmount " + amount + " is wrong id:" + all[i].id);
                        return;
                    }
                    break;
                case 3:
                    if (amount < 100 || amount > 100000)
                    {
                        Debug.LogError("Stage presentType " + type + " presentAmount " + amount + " is wrong id:" + all[i].id);
                        return;
                    }
                    break;
                case 4:
                    if (CardDao.GetInst().Get(amount) == null)
                    {
                        Debug.LogError("Stage presentType " + type + " presentAmount " + amount + " is wrong id:" + all[i].id);
                        return;
                    }
                    break;
                default:
                    Debug.LogError("presentType " + type + " is not in definition! id;" + all[i].id);
                    return;
            }
        }

        // Logged only when the loop finished without returning.
        Debug.Log("Stage PresentTypeAndAmount is correct");
    }
}
