/*
 * Keeps a UI element over a world transform. It maps the target through the main camera to screen
 * space, then back through the canvas camera to world space.
 */
using UnityEngine;

public class UI_FollowTransform : MonoBehaviour
{
    private RectTransform rt;
    public Transform target;
    public Camera camera;
    public Canvas canvas;
    public bool autoScale = true;

    private void Awake()
    {
        camera = Camera.main;
        rt = GetComponent<RectTransform>();
        canvas = transform.root.GetComponent<Canvas>();
    }

    private void LateUpdate()
    {
        if (target && rt && camera && canvas && canvas.worldCamera)
        {
            Vector2 screenPos = camera.WorldToScreenPoint(target.position);
            Vector2 canvasPos = canvas.worldCamera.ScreenToWorldPoint(screenPos);
            rt.transform.position = canvasPos;
            // Scale is inversely proportional to orthographic size: size 10 gives 0.5, and size
            // 2.5 gives 2.
            float scale = 5 / camera.orthographicSize;
            rt.transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
