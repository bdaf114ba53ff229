/*
 * A hold-style button: E_OnButtonDown fires once when the pointer presses it, then E_OnButtonStay
 * fires on every Update until the pointer is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 按住型按钮（手机操作按钮）：按下时与按住的每一帧发出事件
/// </summary>
public class UI_Button : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public delegate void D_Button(UI_Button button);
    /// <summary>按下</summary>
    public event D_Button E_OnButtonDown;
    /// <summary>按住（每帧）</summary>
    public event D_Button E_OnButtonStay;

    private bool isDown = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        if (E_OnButtonDown != null)
        {
            E_OnButtonDown(this);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // This is the only place the held state is cleared, so Stay events continue until the
        // pointer-up for this press arrives.
        isDown = false;
    }

    void Update()
    {
        if (isDown && E_OnButtonStay != null)
        {
            E_OnButtonStay(this);
        }
    }
}
