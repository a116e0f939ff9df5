// Stand-in for the Unity engine: Input as set by the host (pointer position, mouse buttons, keys; Down/Up are the
// changes since the end of the previous frame; no touches, axes 0), Touch and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<int> buttons = new HashSet<int>();
        static readonly HashSet<int> buttonsBefore = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static int resetFrame = -1;

        public static Vector3 mousePosition { get; set; }

        public static int touchCount
        {
            // Always 0 in this stub, so no touch is ever reported, unlike Unity, which counts the
            // current touches.
            get { return 0; }
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down)
            {
                buttons.Add(button);
            }
            else
            {
                buttons.Remove(button);
            }
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                keys.Add(key);
            }
            else
            {
                keys.Remove(key);
            }
        }

        static bool Live
        {
            get { return resetFrame != Time.frameCount; }
        }

        public static bool GetMouseButton(int button)
        {
            return Live && buttons.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Live && buttons.Contains(button) && !buttonsBefore.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Live && !buttons.Contains(button) && buttonsBefore.Contains(button);
        }

        public static bool GetKey(KeyCode key)
        {
            return Live && keys.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            // Every axis name gives 0 in this stub; Unity throws an ArgumentException for an axis
            // name that is not set up.
            return 0f;
        }

        public static Touch GetTouch(int index)
        {
            return new Touch();
        }

        // Input reads nothing for the rest of this frame.
        public static void ResetInputAxes()
        {
            resetFrame = Time.frameCount;
        }

        internal static void EndFrame()
        {
            buttonsBefore.Clear();
            buttonsBefore.UnionWith(buttons);
        }

        internal static void Reset()
        {
            buttons.Clear();
            buttonsBefore.Clear();
            keys.Clear();
            resetFrame = -1;
            mousePosition = new Vector3(0f, 0f, 0f);
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        Home = 278,
        Menu = 319
    }
}
