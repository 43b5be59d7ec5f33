// Stand-in for the engine's cameras and screen: a plain replacement so the game's scripts run outside the engine.
// Nothing is drawn; the camera only maps between the world and a perspective screen.
namespace UnityEngine
{
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public DepthTextureMode depthTextureMode;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        private float Focal
        {
            get { return Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3(Screen.width * 0.5f + local.x / z * Focal, Screen.height * 0.5f + local.y / z * Focal, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f, Focal);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static bool lockCursor;

        internal static void Reset()
        {
            width = 1280;
            height = 720;
            lockCursor = false;
        }
    }
}
