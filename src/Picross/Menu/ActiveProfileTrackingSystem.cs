/*
 * Shows a welcome panel naming the selected profile once a profile is selected. It hides the panel
 * when options, thanks or feedback open, and it lets the player start a profile change from it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Picross.Menu
{
    public class ActiveProfileTrackingSystem : BaseSystem
    {
        #region System variables
        [SerializeField]
        private Text welcomeMassageText;
        [SerializeField]
        private GameObject trackingPanel;
        #endregion

        #region Inherited from Base system
        protected override void initialize()
        {
            trackingPanel.SetActive(false);
            MainMenuEvents.OnProfileSelected += showPanel;
            MainMenuEvents.OnOpenOptions += hidePanel;
            MainMenuEvents.OnOpenThanks += hidePanel;
            MainMenuEvents.OnFeedbackInitialized += hidePanel;
        }

        protected override void destructor()
        {
            MainMenuEvents.OnProfileSelected -= showPanel;
            MainMenuEvents.OnOpenOptions -= hidePanel;
            MainMenuEvents.OnOpenThanks -= hidePanel;
            MainMenuEvents.OnFeedbackInitialized -= hidePanel;
        }
        #endregion

        #region Private manipulators
        private void showPanel()
        {
            PlayerProfile profile = ProfileSelectionSystem.SelectedProfile;
            // The name is read at the moment OnProfileSelected fires; the rich-text colour tag
            // sets it apart from the greeting.
            welcomeMassageText.text = "Welcome,<color=#00ffffff> " + profile.playerName + " </color>";
            PanelAnimationSystem.ShowPanel(trackingPanel, 0.2f);
        }

        private void hidePanel()
        {
            PanelAnimationSystem.HidePanel(trackingPanel, 0.2f);
        }
        #endregion

        #region Viewer methods
        public void onChangeProfile()
        {
            MainMenuEvents.fireProfileChange();
            // This system does not subscribe to OnProfileChange, so it hides its own panel here
            // after notifying the others.
            PanelAnimationSystem.HidePanel(trackingPanel, 0.2f);
        }
        #endregion
    }
}
