/*
 * Lets the user resize a target RectTransform by dragging this handle. Start reads the handle's
 * own anchorMax to decide which edge it sits on (-1 for left or bottom, +1 for right or top).
 * OnPointerDown records the pointer in canvas-local space. Each OnDrag passes only the movement
 * since the previous event to SetSize. SetSize multiplies that movement by the edge sign, clamps
 * sizeDelta between minSize and maxSize, and shifts anchoredPosition so the opposite edge stays
 * where it was.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_ScaleControl : MonoBehaviour, IDragHandler, IPointerDownHandler {
    public RectTransform target;

    public bool leftRight = true;
    public bool upDown = true;
    public Vector2 minSize = new Vector2(100f, 100f), maxSize = new Vector2(600f, 400f);
    private Vector2 pos;

    [SerializeField]
    private Vector2 relativePosition = Vector2.zero;

    private Vector2 pivotOffset = Vector2.zero;

    private RectTransform canvasRT;

    private void Start() {
        if (!target) {
            target = GetComponent<RectTransform>();
        }
        // An anchorMax between 0 and 1 leaves the serialized relativePosition on that axis, which
        // defaults to zero and then blocks resizing on that axis. At the left edge the sign is -1,
        // so dragging left (a negative delta) grows the target.
        if (GetComponent<RectTransform>().anchorMax.x <= 0f) {
            relativePosition.x = -1f;
        }
        else if (GetComponent<RectTransform>().anchorMax.x >= 1f) {
            relativePosition.x = 1f;
        }
        if (GetComponent<RectTransform>().anchorMax.y <= 0f) {
            relativePosition.y = -1f;
        }
        else if (GetComponent<RectTransform>().anchorMax.y >= 1f) {
            relativePosition.y = 1f;
        }
        // Pointer positions are converted into the root canvas rectangle, so drag deltas are in
        // the same units as sizeDelta.
        canvasRT = transform.root.GetComponent<RectTransform>();
    }

    public void OnPointerDown(PointerEventData eventData) {
        Vector2 worldPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRT, eventData.position, eventData.pressEventCamera, out worldPos);
        pos = worldPos;
    }

    public void OnDrag(PointerEventData eventData) {
        Vector2 worldPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRT, eventData.position, eventData.pressEventCamera, out worldPos);
        Vector2 newSize = worldPos - pos;
        SetSize(newSize);
        // The pointer is re-based after every drag event, so each call applies only the
        // incremental movement and never the total since the press.
        pos = worldPos;
    }

    private void SetSize(Vector2 size) {
        Vector2 oldSize = target.sizeDelta;

        target.sizeDelta += new Vector2(size.x * relativePosition.x, size.y * relativePosition.y);
        // Clamping happens after the add, so the position shift below uses the size change that
        // was actually applied, not the requested one.
        target.sizeDelta = new Vector2(Mathf.Clamp(target.sizeDelta.x, minSize.x, maxSize.x), Mathf.Clamp(target.sizeDelta.y, minSize.y, maxSize.y));

        pivotOffset = target.pivot;
        if (relativePosition.x < 0) {
            pivotOffset.x = 1f - pivotOffset.x;
        }
        if (relativePosition.y < 0) {
            pivotOffset.y = 1f - pivotOffset.y;
        }
        // Example: right edge, pivot.x 0.5, width 300 dragged +20 gives 320, so x moves +10 and
        // the left edge stays put. For a left edge the pivot is mirrored, which gives -10.
        target.anchoredPosition += new Vector2((target.sizeDelta.x - oldSize.x) * relativePosition.x * pivotOffset.x, (target.sizeDelta.y - oldSize.y) * relativePosition.y * pivotOffset.y);
    }
}
