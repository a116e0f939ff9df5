/*
 * Gives each MonoBehaviour subclass one shared instance. Instance finds and caches an object of
 * type T, and Awake destroys any component that is not that instance.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // With no T in the scene, this logs an error and returns null, and the search
                // repeats on every access.
                instance = (T)FindObjectOfType(typeof(T));

                if (instance == null)
                {
                    Debug.LogError(typeof(T) + " is nothing");
                }
            }

            return instance;
        }
    }
    
    /// <summary>
    /// Checks only the cache and never searches, so it stays false until Instance or an Awake has
    /// run.
    /// </summary>
    public static bool HasInstance()
    {
        if(instance == null)
        {
            return false;
        }
        return true;
    }

	protected virtual void Awake()
	{
            CheckInstance();
	}

    protected bool CheckInstance()
    {
        if (this == Instance)
        {
            return true;
        }
        // Removes only this component, not its GameObject; subclasses that override Awake must
        // call base.Awake to keep this check.
        Destroy(this);
        return false;
    }
}
