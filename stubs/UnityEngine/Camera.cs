// Stand-in for the Unity engine: Camera (orthographic projection between screen pixels and the
// world, with the camera's position and rotation) and a fixed 1920x1080 Screen. Leaves out
// rendering, perspective projection, viewport rects and culling.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        // The first enabled camera on an active object tagged MainCamera, else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (GameObject go in EngineCore.objects)
                {
                    if (go.destroyed || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go.components)
                    {
                        if (c is Camera cam && cam.enabledFlag && !cam.destroyed)
                        {
                            if (go.CompareTag("MainCamera"))
                            {
                                return cam;
                            }
                            // When no enabled camera is tagged MainCamera, this stub falls back to
                            // the first enabled camera it meets, while Unity returns null in that
                            // case.
                            any = any ?? cam;
                        }
                    }
                }
                return any;
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            Vector3 local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * halfWidth,
                (position.y / Screen.height * 2f - 1f) * halfHeight,
                position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(
                (local.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width,
                (local.y / orthographicSize + 1f) * 0.5f * Screen.height,
                local.z);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = 1920, height = 1080 }; }
        }
    }
}
