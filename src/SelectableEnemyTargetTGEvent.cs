/*
 * Draws a targeting line from an opposing unit to the unit it targets, and shows that unit's skill
 * popup on a long press. NotifyTarget sets or clears the target by id, looking it up through the
 * parent battle screen. Update keeps the line's end on the target until either side has finished
 * its death effect. OnDrag adds up the hold time and, after 0.3 seconds over this unit, opens the
 * popup. OnPress release shrinks the popup back and then dismisses it.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class SelectableEnemyTargetTGEvent : MonoBehaviour
{
    /// <summary>
    /// The unit being pointed at, looked up with GetAlly. Null means no target, and the line is
    /// then hidden.
    /// </summary>
    TGEventAllyController enemy;
    /// <summary>
    /// The unit this object belongs to, taken from the parent in Start. It is also the unit the
    /// long-press raycast must hit.
    /// </summary>
    TGEventEnemyController ally;
    public LineRenderer line;

    void Start()
    {
        ally = transform.parent.gameObject.GetSafeComponent<TGEventEnemyController>();
        // The line starts at this unit's damage anchor, converted to this object's local space
        // because the line uses local positions.
        line.SetPosition(0, gameObject.transform.worldToLocalMatrix.MultiplyPoint(ally.damageAnchor.transform.position));
        line.enabled = false;
    }

    /// <summary>
    /// Hold time, counted only in drag callbacks while pressed. It resets on release.
    /// </summary>
    float pressTime;
    bool onPress;
    GameObject overlapPrefab;

    void Update()
    {        
        // With no target, a visible line is cleared once, so a stale line does not stay on screen.
        if (enemy == null)
        {
            if (line.enabled)
            {
                NotifyTarget(-1);
            }
            return;
        }

        // The end point follows the target every frame. Once either unit has finished dying, the
        // target is dropped.
        if (!enemy.ally.doneDieEffect && !ally.ally.doneDieEffect)
        {
            line.SetPosition(1, gameObject.transform.worldToLocalMatrix.MultiplyPoint(enemy.targetController.transform.position));
        }
        else
        {
            NotifyTarget(-1);
        }
    }

    /// <summary>
    /// -1 clears the target and hides the line. Any other id is passed to the parent battle
    /// screen's GetAlly.
    /// </summary>
    public void NotifyTarget(int enemyId)
    {
        if (enemyId == -1)
        {
            enemy = null;
            line.SetPosition(1, Vector3.zero);
            line.enabled = false;
        }
        else
        {
            enemy  = GetComponentInParent<ScreenTGEventBattleController>().GetAlly(enemyId);
            line.enabled = true;
        }
    }

    /// <summary>
    /// Time is added only on frames with drag events, so a finger held perfectly still never
    /// reaches the 0.3 second threshold.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (onPress)
        {
            pressTime += Time.deltaTime;
        }
        else
        {
            pressTime = 0;
        }

        // Opens no second popup while overlapPrefab already holds one.
        if (overlapPrefab == null)
        {
                if (pressTime > 0.3f)
                {
                    var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    var hit = new RaycastHit();
                    // Raycasts at most 10 units from the pointer. The popup opens only if the hit
                    // collider's parent is this same unit and it is alive.
                    if (Physics.Raycast(ray, out hit, 10))
                    {
                        var hitObject = hit.collider.gameObject;

                        if (hitObject != null && ally == hitObject.transform.parent.gameObject.GetComponent<TGEventEnemyController>())
                        {
                            if (ally.ally.IsAlive())
                            {
                                overlapPrefab = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCharaSkillOverlap", false);

                                var cscController = overlapPrefab.GetComponent<ConfirmCharaSkillOverlapController>();
                                cscController.ShowCharactorSkillText(ally.ally.card);

                                overlapPrefab.transform.localScale = new Vector3(0, 0, transform.position.z);
                                // Placed at local y -100, then animated in from the unit's target
                                // anchor with a 0.3 second fade and a 0.5 second scale and move.
                                overlapPrefab.transform.localPosition = new Vector3(0, -100, 0);
                                
                                iTween.FadeFrom(overlapPrefab,
                                    new System.Collections.Hashtable()
                                    {
                                        { "alpha", 0 },
                                        { "time", 0.3f }
                                    }
                                    );

                                iTween.ScaleTo(overlapPrefab,
                                    new System.Collections.Hashtable()
                                    {
                                        { "x", 1 },
                                        { "y", 1 },
                                        { "z", 1 },
                                        { "time", 0.5f },
                                        { "easeType", "easeOutQuint" }
                                    }
                                    );

                                iTween.MoveFrom(overlapPrefab,
                                    new System.Collections.Hashtable()
                                    {
                                        { "x", ally.getTargetAnchor.transform.position.x },
                                        { "y", ally.getTargetAnchor.transform.position.y },
                                        { "time", 0.5f },
                                        { "easeType", "easeOutQuint" }
                                    }
                                    );
                            }                             
                        }
                    }
                }
        }
    }

    void OnPress(bool pressed)
    {
        onPress = pressed;
        if (pressed)
        {
            
        }
        else
        {
            // Release resets the hold time. The popup shrinks and fades back toward the unit, and
            // DismissOverlapPrefab on this object runs when the move completes.
            pressTime = 0;

            if (overlapPrefab != null)
            {
                iTween.FadeTo(overlapPrefab,
                    new System.Collections.Hashtable()
                    {
                        { "alpha", 0 },
                        { "time", 0.3f }
                    }
                    );

                iTween.ScaleTo(overlapPrefab,
                    new System.Collections.Hashtable()
                    {
                        { "x", 0 },
                        { "y", 0 },
                        { "z", 0 },
                        { "time", 0.5f },
                        { "easeType", "easeOutQuint" }
                    }
                    );
                
                iTween.MoveTo(overlapPrefab,
                    new System.Collections.Hashtable()
                    {
                        { "x", ally.getTargetAnchor.transform.position.x },
                        { "y", ally.getTargetAnchor.transform.position.y },
                        { "time", 0.5f },
                        { "easeType", "easeOutQuint" },
                    { "oncomplete", "DismissOverlapPrefab" },
                    { "oncompletetarget", gameObject }

                    }
                    );
                
            }                
        }
    }

    void DismissOverlapPrefab()
    {
        // Hands the popup to ConfirmManager to close it.
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(overlapPrefab);
    }
}
