/*
 * Lets the player's own unit aim at an enemy by dragging a line from it, and shares the chosen
 * target with the server. isMine limits dragging and choosing to the local player's unit. A long
 * press over the unit still shows its skill popup for any unit. OnDrag moves the line's end with
 * the pointer. OnPress release raycasts the pointer to pick an enemy, keep the current one, or
 * clear it. SelectTarget sends a changed choice through TGMoClientController and rolls back if the
 * server reports failure. NotifyTarget and Update keep the line on the chosen enemy's damage
 * anchor.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class SelectableTargetTGEvent : MonoBehaviour
{
    /// <summary>
    /// Currently targeted enemy. Null means no target, and Update then leaves the line where the
    /// drag put it.
    /// </summary>
    TGEventEnemyController partEnemyController;
    /// <summary>
    /// The unit this object belongs to, taken from the parent in Start.
    /// </summary>
    TGEventAllyController ally;
    public LineRenderer line;

    void Start()
    {
        ally = transform.parent.gameObject.GetSafeComponent<TGEventAllyController>();
        // The line starts at this object's local origin; OnDrag and Update move only its end
        // point.
        line.SetPosition(0, Vector3.zero);
        line.enabled = false;
    }

    bool onPress;
    GameObject overlapPrefab;

    /// <summary>
    /// True when this unit belongs to the local player. Only then can drags draw the line and
    /// releases pick a target.
    /// </summary>
    bool isMine;

    public bool IsMine()
    {
        return isMine;
    }

    public void SetIsMine(bool isMine)
    {
        this.isMine = isMine;
    }

    float pressTime;

    /// <summary>
    /// Hold time grows only on drag frames while pressed and is reset otherwise.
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

        if (overlapPrefab == null)
        {
                if (pressTime > 0.3f)
                {
                    var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    var hit = new RaycastHit();
                    if (Physics.Raycast(ray, out hit, 10))
                    {
                        var hitObject = hit.collider.gameObject;

                        // After 0.3 seconds over this unit, the skill popup opens if none is open
                        // and the unit is alive. Any hit on this unit returns early, so the line
                        // does not follow the pointer there.
                        if (hitObject != null && ally == hitObject.transform.parent.gameObject.GetComponent<TGEventAllyController>())
                        {
                            if (pressTime > 0.3f && overlapPrefab == null && ally.ally.IsAlive())
                            {
                                overlapPrefab = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCharaSkillOverlap", false);

                                var cscController = overlapPrefab.GetComponent<ConfirmCharaSkillOverlapController>();
                                cscController.ShowCharactorSkillText(ally.ally.card);

                                overlapPrefab.transform.localScale = new Vector3(0, 0, transform.position.z);
                                // Placed at local y 100, then animated in from the unit's target
                                // anchor like the enemy-side popup.
                                overlapPrefab.transform.localPosition = new Vector3(0, 100, 0);
                                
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
                            return;
                        }
                    }
                }
        }

        if (!isMine)
        {
            return;
        }
        
        // While a target is held and the pointer is over this unit, the line stays on that target.
        if (partEnemyController != null)
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit, 10))
            {
                var hitObject = hit.collider.gameObject;
                if (hitObject != null && ally == hitObject.transform.parent.gameObject.GetComponent<TGEventAllyController>())
                {
                    return;
                }
            }
        }

        var mousePos = (Vector2)Input.mousePosition;
        var point = (Vector2)Camera.main.ScreenToWorldPoint(mousePos);
        // The pointer is converted to world space and then to local space. z is set to this
        // object's local z so the end point stays on the line's plane.
        var localPos = gameObject.transform.worldToLocalMatrix.MultiplyPoint(point);
        localPos.z = gameObject.transform.localPosition.z;
        line.SetPosition(1, localPos);

        if (partEnemyController == null)
        {
            return;
        }
        // Moving away drops the current target locally, so Update stops pulling the line back to
        // it while dragging.
        partEnemyController = null;
    }

    void OnPress(bool pressed)
    {
        onPress = pressed;
        if (pressed)
        {
            // The line is shown on press for the player's own unit only.
            if (isMine)
            {
                line.enabled = true;
            }
        }
        else
        {
            // onPress was set false at the top of this method. That lets the NotifyTarget calls
            // from SelectTarget below take effect during release.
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

            if (!isMine)
            {
                return;
            } 

            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit, 10))
            {
                var hitObject = hit.collider.gameObject;
                if (hitObject != null)
                {
                    var targetController = hitObject.transform.parent.gameObject.GetComponent<TGEventEnemyController>();
                    if(targetController != null)
                    {
                        // A hit enemy with maxHp 0 counts as no target.
                        if (targetController.ally.maxHp != 0)
                        {
                            SelectTarget(targetController, true);
                        }
                        else
                        {
                            SelectTarget(null, true);
                        }
                        return;
                    }
                        
                    else if (ally == hitObject.transform.parent.gameObject.GetComponent<TGEventAllyController>())
                    {
                        // Releasing over this unit selects it and keeps the current target. That
                        // target may already be null if a drag dropped it.
                        hitObject.transform.parent.gameObject.GetSafeComponent<TGEventAllyController>().Select();
                        SelectTarget(partEnemyController, true);
                        return;
                    }
                }
            }

            // Releasing over anything else, or over nothing, clears the target.
            SelectTarget(null, true);
        }
    }

    void DismissOverlapPrefab()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(overlapPrefab);
    }

    void Update()
    {        
        if (partEnemyController == null)
        {
            // With no target, the line is hidden once this unit is no longer alive.
            if (line.enabled && !ally.ally.IsAlive())
            {
                NotifyTarget(-1);
            }
            return;
        }

        // Follows the enemy's damage anchor until either unit has finished dying or the enemy's
        // maxHp is 0, then clears.
        if (!partEnemyController.ally.doneDieEffect && !ally.ally.doneDieEffect && partEnemyController.ally.maxHp != 0)
        {
            line.SetPosition(1, gameObject.transform.worldToLocalMatrix.MultiplyPoint(partEnemyController.damageAnchor.transform.position));
        }
        else
        {
            NotifyTarget(-1);
        }
    }

    /// <summary>
    /// Last chosen enemy id, -1 for none. It starts at 0 until the first selection.
    /// </summary>
    int enemyId;

    /// <summary>
    /// The target is applied locally at once. The server is told only when the id changed and
    /// needShare is set. If the server reports failure, both the id and the line go back to the
    /// previous target.
    /// </summary>
    void SelectTarget(TGEventEnemyController targetEnemy, bool needShare)
    {
        var beforeEnemyId = enemyId;

        enemyId = -1;

        if (targetEnemy != null)
        {
            // playerId must be numeric text, or int.Parse throws.
            enemyId = int.Parse(targetEnemy.playerId);
        }

        if (enemyId != beforeEnemyId && needShare)
        {
            SingletonMonoBehaviour<TGMoClientController>.Instance.SendTargetToS(ally.playerId, enemyId, delegate(bool isSuccess)
            {
                if (!isSuccess)
                {
                    enemyId = beforeEnemyId;
                    NotifyTarget(beforeEnemyId);
                }
            });
        }

        NotifyTarget(enemyId);
    }

    public void NotifyTarget(int enemyId)
    {
        // Ignored while the pointer is held, so a reply from the server during a drag does not
        // move the line away from the pointer.
        if (onPress)
        {
            return;
        }

        if (enemyId == -1)
        {
            partEnemyController = null;
            line.SetPosition(1, Vector3.zero);
            line.enabled = false;
        }
        else
        {
            // Any id other than -1 is passed to the parent battle screen's GetEnemy.
            partEnemyController  = GetComponentInParent<ScreenTGEventBattleController>().GetEnemy(enemyId);
            line.enabled = true;
        }
    }
}
