/*
 * Static publish/subscribe hub for main-menu signals. A system calls a fire method, and every
 * handler attached to the matching static event runs synchronously before that method returns.
 * Handlers take no arguments, so listeners read shared state such as
 * ProfileSelectionSystem.SelectedProfile themselves. Static events live across scene loads, and an
 * attached handler keeps its object reachable and keeps being called after that object is gone.
 * The menu systems therefore remove in destructor each handler they add in initialize.
 */
using UnityEngine;

public class MainMenuEvents
{
    public delegate void MainMenuAction();
    public static event MainMenuAction OnAddNewProfile;
    public static event MainMenuAction OnOpenOptions;
    public static event MainMenuAction OnOpenThanks;
    public static event MainMenuAction OnProfileChange;
    public static event MainMenuAction OnEscapePressed;
    public static event MainMenuAction OnFeedbackInitialized;
    public static event MainMenuAction OnProfileSelected;
    public static event MainMenuAction OnProfileSelectedToRemoval;
    public static event MainMenuAction OnProfileRemovingCompleted;
    public static event MainMenuAction OnSubMenuClosed;
    public static event MainMenuAction OnMenuQuiting;
    #region Firing events
    /// <summary>
    /// Each fire method checks for null first because an event with no subscribers is a null
    /// delegate, and invoking it would throw NullReferenceException.
    /// </summary>
    public static void fireAddNewProfile()
    {
        if (OnAddNewProfile != null)
            OnAddNewProfile();
    }

    public static void fireOpenOptions()
    {
        if (OnOpenOptions != null)
            OnOpenOptions();
    }

    public static void fireOpenThanks()
    {
        if (OnOpenThanks != null)
            OnOpenThanks();
    }

    public static void fireFeedbackInitialized()
    {
        if (OnFeedbackInitialized != null)
            OnFeedbackInitialized();
    }

    public static void fireProfileChange()
    {
        if (OnProfileChange != null)
            OnProfileChange();
    }

    public static void fireEscapePressed()
    {
        if (OnEscapePressed != null)
            OnEscapePressed();
    }

    public static void fireProfileSelected()
    {
        if (OnProfileSelected != null)
            OnProfileSelected();
    }

    public static void fireProfileSelectedToRemoval()
    {
        if (OnProfileSelectedToRemoval != null)
            OnProfileSelectedToRemoval();
    }

    public static void fireProfileRemovingCompleted()
    {
        if (OnProfileRemovingCompleted != null)
            OnProfileRemovingCompleted();
    }

    public static void fireSubMenuClosed()
    {
        if (OnSubMenuClosed != null)
            OnSubMenuClosed();
    }

    public static void fireMenuQuiting()
    {
        if (OnMenuQuiting != null)
            OnMenuQuiting();
    }
    #endregion
}
