// Stand-in for UnityEngine's Camera and GeometryUtility: a perspective camera that projects onto the whole
// screen (Screen.width x Screen.height) and gives its view frustum's planes; nothing is rendered, but each
// enabled camera's scripts get OnPostRender every frame with its target texture active (EngineLoop).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float orthographicSize = 5f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;
        public RenderTexture targetTexture;
        private float _aspect;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                return GameObject.AllInScenes()
                    .Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
                    .Select(g => g.GetComponent<Camera>())
                    .FirstOrDefault(c => c != null && c.enabled);
            }
        }

        /// <summary>The screen's width over its height, unless set.</summary>
        public float aspect
        {
            get { return _aspect > 0f ? _aspect : (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        /// <summary>Pixels from the screen's lower left corner; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * aspect;
            return new Vector3((1f + local.x / halfWidth) * 0.5f * Screen.width, (1f + local.y / halfHeight) * 0.5f * Screen.height, local.z);
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Nothing = 4
    }

    [System.Flags]
    public enum DepthTextureMode
    {
        None = 0
    }

    public static class GeometryUtility
    {
        /// <summary>
        /// Fills the six planes of the camera's view, normals pointing inwards, in Unity's order:
        /// [0] left, [1] right, [2] down, [3] up, [4] near, [5] far.
        /// </summary>
        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            Transform t = camera.transform;
            Vector3 eye = t.position;
            Quaternion rotation = t.rotation;
            float halfV = camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
            float halfH = Mathf.Atan(Mathf.Tan(halfV) * camera.aspect);
            Vector3[] normals =
            {
                rotation * new Vector3(Mathf.Cos(halfH), 0f, Mathf.Sin(halfH)),
                rotation * new Vector3(-Mathf.Cos(halfH), 0f, Mathf.Sin(halfH)),
                rotation * new Vector3(0f, Mathf.Cos(halfV), Mathf.Sin(halfV)),
                rotation * new Vector3(0f, -Mathf.Cos(halfV), Mathf.Sin(halfV))
            };
            for (int i = 0; i < 4; i++)
            {
                planes[i] = new Plane(normals[i], -Vector3.Dot(normals[i], eye));
            }
            Vector3 forward = t.forward;
            planes[4] = new Plane(forward, -Vector3.Dot(forward, eye + forward * camera.nearClipPlane));
            planes[5] = new Plane(-forward, Vector3.Dot(forward, eye + forward * camera.farClipPlane));
        }
    }
}
