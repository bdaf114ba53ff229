// Unity 替身 (stand-in): not the real engine.
namespace UnityEngine
{
    /// <summary>正交相机：屏幕像素和世界坐标之间按 orthographicSize 和相机位置换算（不看旋转）</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask { get; set; } = -1;

        /// <summary>第一个启用的、标签为 MainCamera 的相机；没有带标签的就取第一个启用的相机</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var go in StandIn.s_Objects)
                {
                    if (go.m_Destroyed || !go.activeInHierarchy) continue;
                    var cam = go.GetComponent<Camera>();
                    if (cam == null || !cam.enabled) continue;
                    if (go.tag == "MainCamera") return cam;
                    if (first == null) first = cam;
                }
                // This stub falls back to an untagged camera, unlike Unity, where Camera.main is
                // null when no enabled camera is tagged MainCamera.
                return first;
            }
        }

        float UnitsPerPixel => orthographicSize * 2f / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
    }
}
