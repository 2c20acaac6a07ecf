using UnityEngine;
using UnityEngine.EventSystems;

public class CustomInputModule : StandaloneInputModule
{
    bool ShouldIgnoreEventsOnNoFocus()
    {
        // Always true, so the module handles no input at all while the application lacks focus.
        return true;
    }

    public override void Process()
    {
        if (!eventSystem.isFocused && ShouldIgnoreEventsOnNoFocus())
            return;

        bool usedEvent = SendUpdateEventToSelectedObject();

        // case 1004066 - touch / mouse events should be processed before navigation events in case
        // they change the current selected gameobject and the submit button is a touch / mouse button.

        // touch needs to take precedence because of the mouse emulation layer
        if (!ProcessTouchEvents() && input.mousePresent)
            ProcessMouseEvent();

        if (eventSystem.sendNavigationEvents)
        {
            // Move events go out only if the selected object did not already use the update event
            // this frame.
            if (!usedEvent)
                usedEvent |= SendMoveEventToSelectedObject();
        }
    }

    // Process all touch events.
    bool ProcessTouchEvents()
    {
        for (int i = 0; i < input.touchCount; ++i)
        {
            Touch touch = input.GetTouch(i);

            // Indirect touches are skipped and never get pointer data.
            if (touch.type == TouchType.Indirect)
                continue;

            bool released;
            bool pressed;
            var pointer = GetTouchPointerEventData(touch, out pressed, out released);

            ProcessTouchPress(pointer, pressed, released);

            if (!released)
            {
                ProcessMove(pointer);
                ProcessDrag(pointer);
            }
            else
                RemovePointerData(pointer);
        }
        // True whenever any touch exists, even if all were indirect, which stops mouse handling
        // for this frame.
        return input.touchCount > 0;
    }
}
