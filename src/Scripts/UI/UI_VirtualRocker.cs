/*
 * Drives a virtual joystick. A press stores the pointer, and each frame the knob vr follows it but
 * is clamped to a circle of radius r around the rest position, where r is the distance to border.
 * The knob offset divided by r is written to the first player's PlayerInput.axis_ES. Releasing
 * re-centers the knob, and with no active press the axis is zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_VirtualRocker : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    Vector3 initPosition;
    float r;
    public RectTransform border;
    public RectTransform vr;
    RectTransform rt;
    Canvas canvas;
    void Awake() {
        rt = GetComponent<RectTransform>();
        canvas = rt.root.GetComponent<Canvas>();
    }
    public void OnEnable() {
        Init();
    }
    void Start() {
        Init();
    }

    /// <summary>
    /// Rest position and radius are captured again on every enable, so they follow any layout or
    /// scale change made while the joystick was disabled.
    /// </summary>
    void Init() {
        initPosition = rt.position;
        r = Vector3.Distance(initPosition, border.position);
    }

    PointerEventData ed;
    int edID;
    public void OnPointerDown(PointerEventData eventData) {
        ed = eventData;
        edID = ed.pointerId;
    }

    PlayerInput pi;
    void Update() {
        // Nothing happens until a first player exists, so the axis is not cleared before then.
        if (pi == null && PlayerManager.GetPlayerCount() > 0) {
            var player = PlayerManager.GetPlayer(0);
            pi = player.GetPlayerInput();
        }
        if (pi == null) {
            return;
        }
        if (ed != null && ed.pointerId == edID) {
            Vector3 pos;
            // The return value is ignored, so a failed conversion leaves pos at its default value.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform, ed.position, canvas.worldCamera, out pos)) {

            }

            if (Vector3.Distance(pos, initPosition) < r) {
                vr.position = pos;
            }
            else {
                Vector3 offset = pos - initPosition;
                vr.position = initPosition + offset.normalized * r;
            }
            // Example: with r 100, a pointer 150 units right clamps the knob at 100 and gives
            // (1,0), while 50 units gives (0.5,0).
            pi.axis_ES = (vr.position - initPosition) / r;
        }
        else {
            pi.axis_ES = Vector2.zero;
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (ed == eventData) {
            ed = null;
            vr.position = initPosition;
        }
    }
}
