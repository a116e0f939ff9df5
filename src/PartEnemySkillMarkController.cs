/*
 * Sets an enemy's attack mark from its attack type: 9 shows the attack-all sprite, any other value
 * of 2 or more shows the serial sprite (3 gives serial, for example), and values below 2 clear the
 * renderer.
 */
using UnityEngine;

public class PartEnemySkillMarkController : MonoBehaviour
{
    public Sprite skillAttackSerial;//z
    public Sprite skillAttackToAll;//Z
    public SpriteRenderer spriteRenderer;

    public void SetAttacType(int attackType)
    {
        if (attackType==9)
        {
            spriteRenderer.sprite = skillAttackToAll;
        }
        else if (attackType >= 2)
        {
            spriteRenderer.sprite = skillAttackSerial;
        }
        else
        {
            spriteRenderer.sprite = null;
        }
    }
}
