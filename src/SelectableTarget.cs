/*
 * Lets the player drag a line from an ally slot to aim at an enemy. Pressing shows the line and
 * dragging moves its end to the pointer. On release, a raycast under the pointer decides the
 * outcome: an enemy hit locks the target, release over this ally's own slot runs its Select, and
 * anything else clears the line. While a target is locked, Update keeps the line's end on it until
 * the enemy's die effect is done or the ally dies.
 */
using UnityEngine;

public class SelectableTarget : MonoBehaviour
{
    public LineRenderer line;

    private GameObject target;

    [HideInInspector]
    public PartEnemyController partEnemyController;

    private PartAllyController ally;

    private void Start()
    {
        // The ally slot is the parent object, and line point 0 stays at this object's origin.
        this.ally = base.gameObject.transform.parent.gameObject.GetSafeComponent<PartAllyController>();
        this.line.SetPosition(0, Vector3.zero);
        this.line.enabled = false;
    }

    private void OnDrag(Vector2 delta)
    {
        if (!this.ally.ally.IsAlive())
        {
            return;
        }
        Vector2 position = Input.mousePosition;
        // The pointer is converted to world space, then to this object's local space, keeping its
        // own z so the line stays in its plane.
        Vector2 target = Camera.main.ScreenToWorldPoint(position);
        Vector3 localPosition = base.gameObject.transform.worldToLocalMatrix.MultiplyPoint(target);
        localPosition.z = base.gameObject.transform.localPosition.z;
        this.line.SetPosition(1, localPosition);
    }

    private void OnPress(bool pressed)
    {
        if (pressed)
        {
            this.line.enabled = true;
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit raycastHit = default(RaycastHit);
        // The raycast reaches only 10 units, and the enemy controller is looked up on the hit
        // collider's parent object.
        if (Physics.Raycast(ray, out raycastHit, 10f))
        {
            GameObject gameObject = raycastHit.collider.gameObject;
            if (gameObject != null)
            {
                PartEnemyController enemy = gameObject.transform.parent.gameObject.GetComponent<PartEnemyController>();
                if (enemy != null)
                {
                    this.partEnemyController = enemy;
                    this.target = gameObject;
                    this.line.enabled = true;
                    return;
                }
                // Release over this same ally's slot acts as a tap on it.
                if (this.ally == gameObject.transform.parent.gameObject.GetComponent<PartAllyController>())
                {
                    gameObject.transform.parent.gameObject.GetSafeComponent<PartAllyController>().Select();
                    return;
                }
            }
        }
        this.target = null;
        this.partEnemyController = null;
        this.line.SetPosition(1, Vector3.zero);
        this.line.enabled = false;
    }

    private void Update()
    {
        if (this.target == null)
        {
            // With no target, the line is hidden once the ally dies.
            if (this.line.enabled && !this.ally.ally.IsAlive())
            {
                this.line.enabled = false;
            }
            return;
        }
        // The locked target is dropped, and the line end reset, once the enemy's die effect is
        // done or the ally dies.
        if (!this.partEnemyController.enemy.doneDieEffect && this.ally.ally.IsAlive())
        {
            this.line.SetPosition(1, base.gameObject.transform.worldToLocalMatrix.MultiplyPoint(this.target.transform.position));
            return;
        }
        this.line.SetPosition(1, Vector3.zero);
        this.target = null;
        this.partEnemyController = null;
    }
}
