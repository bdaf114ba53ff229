/*
 * Spawns a pointer UI object at pos, rotated toward targetPos, and stretches its height to the
 * distance between the two points in the root canvas's local space. Create must assign canvas
 * before calling Set, since Set does nothing without it.
 */
using UnityEngine;

public class UI_Pointing : MonoBehaviour {

    Canvas canvas;
    public static void Create(Vector2 pos, Vector2 targetPos)
    {
        UI_Pointing up = OBJ.CreateUI("UI/UI_Pointing").GetComponent<UI_Pointing>();
        up.transform.position = pos;
        up.transform.eulerAngles = new Vector3(0, 0, Tool.VectorToAngle(pos, targetPos));
        up.canvas = up.transform.root.GetComponent<Canvas>();

        up.Set(pos, targetPos);
    }

    public void Set(Vector2 pos, Vector2 targetPos)
    {
        if (canvas)
        {
            // Both points go from world to screen to canvas-local coordinates through the canvas
            // camera, so the length is in canvas units; the width is kept.
            pos = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, pos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(), pos, canvas.worldCamera, out pos);

            targetPos = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, targetPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(), targetPos, canvas.worldCamera, out targetPos);

            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, Vector2.Distance(pos, targetPos));
        }
    }

}
