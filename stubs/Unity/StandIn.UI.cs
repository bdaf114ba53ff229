// Unity 替身 (stand-in): not the real engine.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class StandIn
    {
        /// <summary>
        /// 左键点一下物体，像 EventSystem 那样依次发 PointerDown、PointerUp、PointerClick（各自给物体或最近的能处理它的上级）：
        /// Button 发 onClick，Toggle 翻转 isOn，Dropdown 展开选项，其他 IPointerClickHandler 脚本收到 OnPointerClick。
        /// </summary>
        public static void Click(GameObject go)
        {
            // Unlike Unity's input module, no press data is set on the event (pointerPress,
            // pressPosition, clickCount), so handlers reading it see defaults.
            var ed = new PointerEventData(EventSystem.current)
            {
                position = Input.mousePosition,
                pointerId = -1,
                button = PointerEventData.InputButton.Left,
                pointerEnter = go,
            };
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(go) != EventSystem.current.currentSelectedGameObject)
                EventSystem.current.SetSelectedGameObject(null, ed);
            ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, ed, (h, e) => h.OnPointerDown((PointerEventData)e));
            ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(go, ed, (h, e) => h.OnPointerUp((PointerEventData)e));
            ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(go, ed, (h, e) => h.OnPointerClick((PointerEventData)e));
        }
    }
}
