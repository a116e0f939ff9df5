/*
 * Lets a player aim an ally at an enemy by dragging from the ally, drawing a line from it to the
 * pointer or the chosen enemy. OnPress and OnDrag follow the pointer; a long press over the owning
 * ally pops up its skill text instead. On release, a raycast picks an enemy, keeps the current
 * target, or clears it, and SelectTarget sends a changed choice to the server, reverting it if
 * sending fails. NotifyTarget applies the final id, and Update keeps the line attached until
 * either side's death effect ends.
 */
using UnityEngine;

public class SelectableTargetTag : MonoBehaviour {

    public LineRenderer line;
    public TagEnemyController partEnemyController;

    private TagAllyController ally;

    private bool onPress;

    private GameObject overlapPrefab;

    private bool isMine;

    /// <summary>
    /// The last applied target id, -1 for none, used as the previous target while dragging has
    /// cleared partEnemyController.
    /// </summary>
    private int committedEnemyId = -1;

    void Start()
    {
        // The controlling ally must be on the parent object.
        ally = gameObject.transform.parent.gameObject.GetSafeComponent<TagAllyController>();

        // Line point 0 stays at this object's local origin; only point 1 moves.
        line.SetPosition(0, Vector3.zero);
        line.enabled = false;
    }

    public void SetIsMine(bool isMine)
    {
        this.isMine = isMine;
    }

    /// <summary>
    /// Accumulates only on drag events while pressed, so the long press needs dragging motion.
    /// </summary>
    float pressTime;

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

        // After 0.3 s of pressed dragging over this same ally, the skill text pops up once; the
        // return stops aiming for that event.
        if (overlapPrefab == null && pressTime > 0.3f)
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit, 10.0f))
            {
                GameObject hitCollider = hit.collider.gameObject;
                if (null != hitCollider && ally == hitCollider.transform.parent.gameObject.GetComponent<TagAllyController>())
                {
                    if (ally.ally.IsAlive())
                    {
                        overlapPrefab = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCharaSkillOverlap", false);
                        overlapPrefab.GetComponent<ConfirmCharaSkillOverlapController>().ShowCharactorSkillText(ally.ally.card);

                        // The popup starts at zero scale, grows to full size, and flies in from
                        // the ally's target anchor.
                        overlapPrefab.transform.localScale = new Vector3(0, 0, transform.position.z);
                        overlapPrefab.transform.localPosition = new Vector3(0, 100, 0);
                        iTween.FadeFrom(overlapPrefab, new System.Collections.Hashtable { { "alpha", 0 }, { "time", 0.3f } });
                        iTween.ScaleTo(overlapPrefab, new System.Collections.Hashtable { { "x", 1 }, { "y", 1 }, { "z", 1 }, { "time", 0.5f }, { "easeType", "easeOutQuint" } });
                        iTween.MoveFrom(overlapPrefab, new System.Collections.Hashtable { { "x", ally.getTargetAnchor.transform.position.x }, { "y", ally.getTargetAnchor.transform.position.y }, { "time", 0.5f }, { "easeType", "easeOutQuint" } });

                    }
                    return;
                }
            }
        }

        // Only the owner's own allies can aim; others can still open the skill popup.
        if (!isMine)
        {
            return;
        }

        if (partEnemyController != null)
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit, 10.0f))
            {
                GameObject hitCollider = hit.collider.gameObject;
                // With a target held, dragging over the ally itself leaves the line where it is.
                if (null != hitCollider && ally == hitCollider.transform.parent.gameObject.GetComponent<TagAllyController>())
                {
                    return;
                }
            }
        }

        // Point 1 follows the pointer in this object's local space, keeping the object's z.
        Vector2 mousePos = Input.mousePosition;
        Vector2 mousePosW = Camera.main.ScreenToWorldPoint(mousePos);
        Vector3 local = gameObject.transform.worldToLocalMatrix.MultiplyPoint(mousePosW);
        local.z = gameObject.transform.localPosition.z;
        line.SetPosition(1, local);

        if (partEnemyController == null)
        {
            return;
        }

        // Dropping the enemy reference lets the line follow the pointer instead of being pinned by
        // Update.
        partEnemyController = null;
    }

    void OnPress(bool pressed)
    {
        // Set first so NotifyTarget is ignored while pressed and works again on release.
        onPress = pressed;
        if (pressed)
        {
            if (isMine)
            {
                line.enabled = true;
            }
        }
        else
        {
            pressTime = 0;

            if (overlapPrefab != null)
            {
                iTween.FadeTo(overlapPrefab, new System.Collections.Hashtable { { "alpha", 0 }, { "time", 0.3f }, });
                iTween.ScaleTo(overlapPrefab, new System.Collections.Hashtable { { "x", 0 }, { "y", 0 }, { "z", 0 }, { "time", 0.5f }, { "easeType", "easeOutQuint" } });
                // When the shrink finishes, iTween calls DismissOverlapPrefab on this object to
                // remove the popup.
                iTween.MoveTo(overlapPrefab, new System.Collections.Hashtable { { "x", ally.getTargetAnchor.transform.position.x }, { "y", ally.getTargetAnchor.transform.position.y }, { "time", 0.5f }, { "easeType", "easeOutQuint" }, { "oncomplete", "DismissOverlapPrefab" }, { "oncompletetarget", gameObject } });
            }

            if (!isMine)
            {
                return;
            }

            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit, 10.0f))
            {
                GameObject hitCollider = hit.collider.gameObject;
                if (null != hitCollider)
                {
                    var enemy = hitCollider.transform.parent.gameObject.GetComponent<TagEnemyController>();
                    if (null != enemy)
                    {
                        SelectTarget(enemy, true);
                        return;
                    }
                    else if (ally == hitCollider.transform.parent.gameObject.GetComponent<TagAllyController>())
                    {
                        // Releasing on the ally selects it and keeps the current enemy reference
                        // as the target.
                        hitCollider.transform.parent.gameObject.GetSafeComponent<TagAllyController>().Select();
                        SelectTarget(partEnemyController, true);
                        return;
                    }
                }
            }
            // Releasing anywhere else clears the target.
            SelectTarget(null, true);
        }
    }

    void DismissOverlapPrefab()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(overlapPrefab);
    }

    void Update()
    {
        // Without a target, the line is hidden only once the ally is no longer alive.
        if (null == partEnemyController)
        {
            if (line.enabled == true && !ally.ally.IsAlive())
            {
                NotifyTarget(-1);
            }
            return;
        }

        // Point 1 tracks the enemy's line anchor until either the enemy or the ally has finished
        // its death effect.
        if (!partEnemyController.enemyModel.doneDieEffect && !ally.ally.doneDieEffect)
        {
            line.SetPosition(1, gameObject.transform.worldToLocalMatrix.MultiplyPoint(partEnemyController.anchorLine.transform.position));
        }
        else
        {
            NotifyTarget(-1);
        }
    }

    private void SelectTarget(TagEnemyController targetEnemy, bool needShare)
    {
        var enemyId = -1;
        if (null != targetEnemy)
        {
            enemyId = targetEnemy.enemyId;
        }
        // Compares against the live enemy when there is one, else the last committed id.
        var beforeEnemyId = committedEnemyId;
        if (null != partEnemyController)
        {
            beforeEnemyId = partEnemyController.enemyId;
        }

        if (enemyId != beforeEnemyId && needShare)
        {
            // Sending happens only when the target changes; on failure the callback restores the
            // previous target.
            SingletonMonoBehaviour<MoTagClientController>.Instance.SendTargetToS(ally.playerId, enemyId, isSuccess =>
            {
                if (!isSuccess)
                {
                    Debug.Log("NetWorkError");
                    NotifyTarget(beforeEnemyId);
                }
            });
        }

        NotifyTarget(enemyId);
    }

    public void NotifyTarget(int enemyId)
    {
        // Server echoes or reverts arriving while the pointer is held are dropped, so they don't
        // override a drag in progress.
        if (onPress)
        {
            return;
        }
        committedEnemyId = enemyId;
        if (enemyId == -1)
        {
            partEnemyController = null;
            line.SetPosition(1, Vector3.zero);
            line.enabled = false;
        }
        else
        {
            // Resolves the id through the battle controller found in the parents.
            partEnemyController = GetComponentInParent<ScreenTagPlayBattleController>().GetEnemy(enemyId);
            line.enabled = true;
        }
    }
}
