// Stand-in for the Unity engine: UnityEngine.UI (Graphic, Image, RawImage, Text, ScrollRect, Shadow) and
// UnityEngine.Events (UnityAction, UnityEvent). State only: nothing is laid out or drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        /// <summary>
        /// Does nothing, and Image does not override it, while Unity's Image resizes its
        /// RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        public MovementType movementType = MovementType.Elastic;

        /// <summary>
        /// Does nothing, since this ScrollRect has no velocity, while Unity's sets the velocity to
        /// zero.
        /// </summary>
        public void StopMovement()
        {
        }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners added in code; they are not copied with the object.
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized]
        List<UnityAction> listeners;

        public void AddListener(UnityAction call)
        {
            (listeners = listeners ?? new List<UnityAction>()).Add(call);
        }

        public void Invoke()
        {
            if (listeners != null)
            {
                foreach (UnityAction call in listeners.ToArray())
                {
                    call();
                }
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1>
    {
        [NonSerialized]
        List<UnityAction<T0, T1>> listeners;

        public void AddListener(UnityAction<T0, T1> call)
        {
            (listeners = listeners ?? new List<UnityAction<T0, T1>>()).Add(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            if (listeners != null)
            {
                foreach (UnityAction<T0, T1> call in listeners.ToArray())
                {
                    call(arg0, arg1);
                }
            }
        }
    }
}
