// Stand-in for Photon PUN: PhotonView (RPCs by name to [PunRPC] methods) and Photon.MonoBehaviour (photonView).
using System.Reflection;
using UnityEngine;

/// <summary>
/// Calls [PunRPC] methods by name, through reflection, on this object's own components.
/// </summary>
public class PhotonView : MonoBehaviour
{
    public int viewID;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, target, null, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, null, targetPlayer, parameters);
    }

    // Runs the RPC here: every [PunRPC] method of that name on this object's components.
    internal void ExecuteRpc(string methodName, object[] parameters)
    {
        bool found = false;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (MonoBehaviour component in GetComponentsInChildren<MonoBehaviour>())
        {
            if (component.gameObject != gameObject)
            {
                continue;
            }
            foreach (MethodInfo method in component.GetType().GetMethods(flags))
            {
                // Parameter counts must match exactly, so a trailing PhotonMessageInfo parameter,
                // which PUN fills in, never matches here.
                if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true)
                    || method.GetParameters().Length != parameters.Length)
                {
                    continue;
                }
                found = true;
                try
                {
                    method.Invoke(component, parameters);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError("RPC " + methodName + ": " + e.InnerException);
                }
            }
        }
        if (!found)
        {
            Debug.LogError("PhotonView with ID " + viewID + " has no RPC method " + methodName);
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}
