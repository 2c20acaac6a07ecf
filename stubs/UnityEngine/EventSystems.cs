// Stand-in for the Unity engine: UnityEngine.EventSystems. The EventSystem calls its input module's
// Process each frame; a released mouse button or touch over a Button invokes its onClick.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class BaseInput
    {
        public bool mousePresent => Input.mousePresent;
        public int touchCount => Input.touchCount;
        public Touch GetTouch(int index) => Input.GetTouch(index);
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public bool sendNavigationEvents = true;
        public bool isFocused => Application.isFocused;

        void OnEnable() => current = this;

        void Update()
        {
            current = this;
            GetComponent<BaseInputModule>()?.Process();
        }

        internal static Button ButtonAt(Vector2 position)
        {
            var results = new List<RaycastResult>();
            foreach (GameObject g in Engine.AllObjects())
                if (g.activeInHierarchy && g.GetComponent<GraphicRaycaster>() is GraphicRaycaster r && r.enabled)
                    r.Raycast(new PointerEventData(null) { position = position }, results);
            if (results.Count == 0) return null;
            for (Transform t = results[0].gameObject.transform; t != null; t = t.parent)
                if (t.GetComponent<Button>() is Button b && b.enabled) return b;
            return null;
        }
    }

    public abstract class BaseInputModule : MonoBehaviour
    {
        readonly BaseInput m_Input = new BaseInput();
        public BaseInput input => m_Input;
        protected EventSystem eventSystem => GetComponent<EventSystem>();
        public abstract void Process();
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
        {
            // Unlike Unity, this never reports a press or release, so callers always see neither.
            pressed = released = false;
            return new PointerEventData(eventSystem) { position = input.position };
        }

        protected void RemovePointerData(PointerEventData data) { }

        protected virtual void ProcessMove(PointerEventData pointerEvent) { }

        protected virtual void ProcessDrag(PointerEventData pointerEvent) { }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        public override void Process()
        {
            if (!eventSystem.isFocused) return;
            SendUpdateEventToSelectedObject();
            ProcessMouseEvent();
            SendMoveEventToSelectedObject();
        }

        /// <summary>
        /// Returns false without sending the update or move events Unity sends to the selected
        /// object.
        /// </summary>
        protected bool SendUpdateEventToSelectedObject() => false;

        protected bool SendMoveEventToSelectedObject() => false;

        protected void ProcessMouseEvent()
        {
            // Any left-button release over an enabled Button clicks it, even when the press began
            // elsewhere; Unity clicks only when press and release land on the same object.
            if (Input.GetMouseButtonUp(0)) Click(Input.mousePosition);
        }

        protected void ProcessTouchPress(PointerEventData pointerEvent, bool pressed, bool released)
        {
            if (released) Click(pointerEvent.position);
        }

        static void Click(Vector2 position) => EventSystem.ButtonAt(position)?.onClick.Invoke();
    }
}
