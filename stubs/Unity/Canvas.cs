// Unity 替身 (stand-in): not the real engine.

namespace UnityEngine
{
    /// <summary>画布：只保存设置，不绘制</summary>
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    /// <summary>屏幕点和 UI 矩形之间的换算。没有相机时 UI 的世界坐标就是屏幕像素（Screen Space - Overlay）；有相机时用它的正交换算</summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 w = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            worldPoint = new Vector3(w.x, w.y, rect.position.z);
            // This stub always returns true, unlike Unity, which returns false when the ray from
            // the screen point cannot meet the rectangle's plane.
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world);
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            Vector3 s = cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }
    }
}
