/*
 * Shows one icon for SkillManager.leaderSkill, using the same steps as the helper mark. Start
 * reads the leader skill once and deactivates the object when NeedMark rejects it. Otherwise it
 * picks a sprite from the skill id, plus enemyRange for ids 2 and 3, and puts it on
 * spriteRenderer.
 */
using UnityEngine;

public class LeaderSkillMarkController : MonoBehaviour
{
    public Sprite skillAttackSerial;//z
    public Sprite skillAttackToAll;//Z

    public Sprite skillAttackUp1;
    public Sprite skillAttackUp2;
    public Sprite skillAttackUp3;
    public Sprite skillAttackUpAll;

    public Sprite skillDefenseUp1;
    public Sprite skillDefenseUp2;
    public Sprite skillDefenseUp3;
    public Sprite skillDefenseUpAll;

    public Sprite skillProtect;
    public Sprite skillHp;
    public Sprite skillRewardUp;

    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Only reached from Start after NeedMark has accepted the skill.
    /// </summary>
    private void ShowLeader()
    {
        Skill nextSkill = GetNextLeaderSkill();
        Sprite nextSprite = SelectMarkFromSkill(nextSkill);
        spriteRenderer.sprite = nextSprite;
    }

    void Start()
    {
        // The check runs once in Start, so a later change to the leader skill does not update this
        // mark.
        if (NeedMark(SkillManager.leaderSkill))
        {
            ShowLeader();
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

    public Skill GetNextLeaderSkill()
    {
        return SkillManager.leaderSkill;
    }

    /// <summary>
    /// Ids map as follows: 1 to HP, 4 to 6 to reward up, 7 to protect, 8 to serial and 9 to attack
    /// all. Ids 2 and 3 choose by enemyRange, from 1 up to 4 for all targets; for example, id 2
    /// with range 4 gives skillAttackUpAll. A null skill or any unknown id or range yields null and
    /// an empty renderer.
    /// </summary>
    private Sprite SelectMarkFromSkill(Skill skill)
    {
        if (skill == null)
        {
            return null;
        }
        switch (skill.id)
        {
            case 1:
                return skillHp;

            case 4:
            case 5:
            case 6:
                return skillRewardUp;

            case 2://攻撃力up
                switch (skill.enemyRange)
                {
                    case 1:
                        return skillAttackUp1;
                    case 2:
                        return skillAttackUp2;
                    case 3:
                        return skillAttackUp3;
                    case 4:
                        return skillAttackUpAll;
                    default:
                        // This branch logs enemyRange, while the defense-up branch below logs the
                        // skill id.
                        Debug.Log("leaderskill should be 1~7.but :" + skill.enemyRange);
                        return null;
                }
            case 3://防御力up
                switch (skill.enemyRange)
                {
                    case 1:
                        return skillDefenseUp1;
                    case 2:
                        return skillDefenseUp2;
                    case 3:
                        return skillDefenseUp3;
                    case 4:
                        return skillDefenseUpAll;
                    default:
                        Debug.Log("leaderskill should be 1~7.but :" + skill.id);
                        return null;
                }
            case 7://加護
                return skillProtect;
            case 8://連撃
                return skillAttackSerial;
            case 9://全体攻撃
                return skillAttackToAll;
            default:
                Debug.Log("leaderskill should be 1~7.but :" + skill.id);
                return null;

        }
    }
    /// <summary>
    /// Accepts ids 1 to 9. Null or any other id returns false, which hides the object in Start.
    /// </summary>
    public bool NeedMark(Skill skill)
    {
        if (skill == null)
        {
            return false;
        }
        switch (skill.id)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                return true;
            default:
                Debug.Log("leaderskill should be 1~7.but :" + skill.id);
                return false;
        }
    }
}
