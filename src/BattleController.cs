/*
 * Connects the two halves of a battle: the war group that shows allies and enemies, and the quiz
 * group that produces answers. Init must run first, since it stores the stage used in analytics
 * labels and registers the enemy group with SkillManager. Quiz results go from the quiz group to
 * the war group and then to the owner. Clear, game over and continue choices are also passed on to
 * the owner.
 */
using UnityEngine;

public class BattleController : IxdaLixPartableBehaviour<IRecieveBattleResult>, IRecieveQuizeResult, IWarResultRecievable
{
    public GroupWarController warGroup;

    public GroupQuizeController quizeGroup;

    private Stage stage;

    public GameObject effectSkill;

    public void OnPoolInit()
    {
        this.warGroup.OnPoolInit();
        this.quizeGroup.OnPoolInit();
    }

    public void Init(EnemyGroup enemyGroup, AllyGroup allyGroup, int exploreCount, bool isFirstBattle, Stage stage, bool selectableAlly = false)
    {
        this.stage = stage;
        SkillManager.SetEnemyGroup(enemyGroup);
        this.warGroup.Init(enemyGroup, allyGroup, selectableAlly);
        this.quizeGroup.GenreInit(exploreCount, isFirstBattle);
    }

    public void PlayerSkill()
    {
        // When the skill animation flag is set, the effect is skipped and genres are shuffled at
        // once. Otherwise clicks stay disabled until the effect's callback re-enables them and
        // shuffles.
        if (GameFlagDao.GetInst().GetFlag("SkillAnimationSetting", false))
        {
            this.quizeGroup.GenreShuffle();
            return;
        }
        SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
        SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("EffectPlayerSkill", delegate
        {
            SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
            this.quizeGroup.GenreShuffle();
        });
    }

    public void SelectAttribute(EnumAttribute attribute)
    {
        this.warGroup.GenreSelect(attribute);
        this.owner.SelectAttribute();
    }

    public void OnRecieveResult(EnumQuizeResult result)
    {
        this.warGroup.OnResult(result);
        this.owner.OnRecieveResult(result);
    }

    public void Clear()
    {
        // The battle object is released to the prefab factory before the owner is told of the win
        // and the cards received.
        SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(base.gameObject);
        this.owner.Win(this.warGroup.GetRecievedCard());
    }

    public void GameOver()
    {
        // Builds the stage label from id and name: stage id 3 named Forest gives 1_Stage_3_Forest.
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.StageDetail("1_Stage_" + this.stage.id + "_" + this.stage.name, "Die");
        GameObject gameObject = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmContinue", true);
        gameObject.GetComponent<ConfirmContinueController>().onYes = new DelegateList.OnYes(this.YesContinue);
        gameObject.GetComponent<ConfirmContinueController>().onNo = new DelegateList.OnNo(this.NoContinue);
    }

    public void YesContinue()
    {
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.StageDetail("1_Stage_" + this.stage.id + "_" + this.stage.name, "Continue");
        // Continuing restores all allies through the war group and re-enables clicks. It then
        // refreshes the player skill on the navigation object found by its clone name, and shows
        // the next question.
        this.warGroup.RecoveryAll();
        SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
        GameObject.Find("PartExploreNavi(Clone)").GetComponent<PartExploreNavi>().RefreshPlayerSkill();
        this.Next();
    }

    public void NoContinue()
    {
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.StageDetail("1_Stage_" + this.stage.id + "_" + this.stage.name, "GameOver");
        this.owner.GameOver();
        SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
    }

    public void Next()
    {
        this.quizeGroup.Show();
        this.owner.Next();
    }
}
