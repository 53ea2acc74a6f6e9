/*
 * Static, parameterless events for alpha-aware image pointer down, enter and exit, raised by
 * ImageAlphaEventTriggeringSystem. Each fire method checks for subscribers first, since invoking a
 * null event would throw. Handlers read ImageAlphaEventTriggeringSystem.ActiveImageTrigger to
 * learn which image fired.
 */
using UnityEngine;

public class FrameworkEvents
{
    public delegate void FrameworkAction();

    public static event FrameworkAction OnImageAlphaPointerDown;
    public static event FrameworkAction OnImageAlphaPointerEnter;
    public static event FrameworkAction OnImageAlphaPointerExit;

    public static void fireImageAlphaPointerDown() {
        if (OnImageAlphaPointerDown != null) {
            OnImageAlphaPointerDown();
        }
    }

    public static void fireImageAlphaPointerEnter() {
        if (OnImageAlphaPointerEnter != null) {
            OnImageAlphaPointerEnter();
        }
    }

    public static void fireImageAlphaPointerExit() {
        if (OnImageAlphaPointerExit != null) {
            OnImageAlphaPointerExit();
        }
    }
}
