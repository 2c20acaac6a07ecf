/*
 * Processes mouse events only, skipping the focus check, touch and navigation handling.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class OnlyMouseInputModule : StandaloneInputModule
{
    public override void Process()
    {
        ProcessMouseEvent();
    }
}
