// Stand-in for the Unity engine: Camera (orthographic, unrotated: screen pixels <-> world units by
// orthographicSize and Screen.width/height; Camera.main is the active MainCamera-tagged one) and CameraClearFlags.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.sceneObjects)
                {
                    if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        float UnitsPerPixel
        {
            get { return orthographicSize * 2f / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(cam.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                cam.y + (position.y - Screen.height / 2f) * UnitsPerPixel, cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - cam.x) / UnitsPerPixel,
                Screen.height / 2f + (position.y - cam.y) / UnitsPerPixel, position.z - cam.z);
        }

        // From the screen point on the camera's plane, straight ahead along +z.
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The ray starts at the camera's own depth and always points along +z, whereas Unity
            // starts it on the near clip plane and aims it along the camera's forward.
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(origin, new Vector3(0f, 0f, 1f));
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }
}
