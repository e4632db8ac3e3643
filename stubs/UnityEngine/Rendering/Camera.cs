// Stand-in for UnityEngine.Camera: draws nothing; maps between screen, viewport and world from Screen size, its Transform and orthographicSize (or fieldOfView).
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private float m_Depth;
        [SerializeField] private float m_Aspect = -1f;

        public static Camera main
        {
            get
            {
                Camera[] cameras = allCameras;
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
            }
        }

        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray(); } }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }

        public Rect pixelRect
        {
            get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
            set { m_Rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { return m_Aspect > 0f ? m_Aspect : (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f); } set { m_Aspect = value; } }

        private float HalfHeightAt(float distance)
        {
            return m_Orthographic ? m_OrthographicSize : distance * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeightAt(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfHeight * aspect, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeightAt(local.z);
            if (halfHeight == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * halfHeight * aspect) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width > 0f ? (position.x - r.x) / r.width : 0f, r.height > 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (m_Orthographic) return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane)), transform.forward);
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(near, near - transform.position);
        }

        public void Render() { }
    }
}
