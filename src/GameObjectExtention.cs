/*
 * Extension methods on GameObject that toggle renderers or box colliders across an object and its
 * children, and fetch components while logging an error when an expected one is missing.
 */
using UnityEngine;

public static class GameObjectExtention {
    public static void SetAllChildRendererEnable(this GameObject gameObject,bool enable)
    {
		// GetComponentsInChildren includes the object itself and, by default, skips inactive
		// children.
		Renderer[] rs =gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rs){
			r.enabled =enable;
		}
    }

    public static void SetAllChildSpriteRendererEnable(this GameObject gameObject,bool enable)
    {
		Renderer[] rs =gameObject.GetComponentsInChildren<SpriteRenderer>();
		foreach(Renderer r in rs){
			r.enabled =enable;
		}
    }

    public static void SetAllChildColiderEnable(this GameObject gameObject,bool enable)
    {
		// Only BoxCollider is toggled; other collider types keep their state.
		BoxCollider[] rs =gameObject.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider r in rs){
			r.enabled =enable;
		}
    }

	/// <summary>
	/// Returns the part object held by IxdaLixPart, or null after logging when the component is
	/// absent.
	/// </summary>
	public static GameObject GetPart(this GameObject gameObject)
    {
		IxdaLixPart helper = gameObject.GetComponent<IxdaLixPart>();
        if (helper ==  null)
        {
            Debug.LogError("gameObject:" + gameObject.name + " should have IxdalixPart Compornent");
            return null;
        }else
        return helper.part;
    }

	public static T GetPartCompornent<T>(this GameObject gameObject) where T:Component
    {
		GameObject g = gameObject.GetPart();
		// The component is looked up on the part object, but the error names gameObject; a missing
		// component is logged and null returned.
		T c = g.GetComponent<T>();
		if (c == null)
        {
			Debug.LogError(gameObject.name + " don't have " + typeof(T).Name); 
        }
		return c;
    }

   public static T GetSafeComponent <T>(this GameObject obj) where T : MonoBehaviour
	{
		// A null object returns null without logging; passing obj as context lets the Unity
		// console highlight it.
		if(obj == null)
			return null;
		T t = obj.GetComponent<T>();
		if(t == null)
			Debug.LogError("Expected to find component of type " + typeof(T) + " but found none", obj);
		
		return t;
	}
}
