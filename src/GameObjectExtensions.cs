using UnityEngine;

public static class GameObjectExtensions
{
    public static bool GetActive(this GameObject target)
    {
        // activeInHierarchy is false when any parent is inactive, even if this object is itself
        // active.
        return target.activeInHierarchy;
    }
}
