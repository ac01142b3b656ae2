// Stand-in for Unity's Camera: holds its settings; Camera.main is the first enabled camera tagged
// "MainCamera". WorldToScreenPoint uses a plain pinhole (or orthographic)
// projection over Screen.width x Screen.height; z is the distance in front of the camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f, m_OrthographicSize = 5f;
        [SerializeField] private bool m_Orthographic;
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get { foreach (var o in EngineCore.FindAll(typeof(Camera), false)) { var c = (Camera)o; if (c.enabled && c.CompareTag("MainCamera")) return c; } return null; }
        }

        float HalfH(float z) => m_Orthographic ? m_OrthographicSize : z * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = Quaternion.Inverse(transform.rotation) * (position - transform.position); float hh = HalfH(c.z), hw = hh * aspect;
            if (hh == 0) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, c.z);
            return new Vector3((0.5f + c.x / (2 * hw)) * Screen.width, (0.5f + c.y / (2 * hh)) * Screen.height, c.z);
        }
    }
}
