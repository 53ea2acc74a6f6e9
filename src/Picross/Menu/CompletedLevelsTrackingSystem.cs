/*
 * Shows the selected profile's solved-level count in a panel that appears when a profile is
 * selected and hides when a profile change starts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Picross.Menu
{
    public class CompletedLevelsTrackingSystem : BaseSystem
    {
        #region System methods
        [SerializeField]
        private Text counterText;
        [SerializeField]
        private GameObject levelTrackingPanel;
        #endregion

        #region Inherited from Base system
        protected override void initialize()
        {
            levelTrackingPanel.SetActive(false);
            MainMenuEvents.OnProfileSelected += showPanel;
            MainMenuEvents.OnProfileChange += hidePanel;
        }

        protected override void destructor()
        {
            MainMenuEvents.OnProfileSelected -= showPanel;
            MainMenuEvents.OnProfileChange -= hidePanel;
        }
        #endregion

        #region Private manipulators
        private void showPanel()
        {
            PlayerProfile profile = ProfileSelectionSystem.SelectedProfile;
            // The count is shown against a fixed 100; for example, 12 solved levels displays
            // "12/100". The text refreshes only when OnProfileSelected fires.
            counterText.text = profile.solvedLevels.ToString() + "/100";
            PanelAnimationSystem.ShowPanel(levelTrackingPanel, 0.2f);
        }

        private void hidePanel()
        {
            PanelAnimationSystem.HidePanel(levelTrackingPanel, 0.2f);
        }
        #endregion
    }
}
