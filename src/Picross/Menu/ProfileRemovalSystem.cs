/*
 * Asks for confirmation before deleting a profile, opening on OnProfileSelectedToRemoval with the
 * currently selected profile's name. Approve, decline and Escape each hide the panel and fire
 * OnProfileRemovingCompleted, and only approve deletes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Picross.Menu
{
    public class ProfileRemovalSystem : BaseSystem
    {
        #region System variables
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private GameObject removalPanel;
        #endregion

        #region Inherited from Base system
        protected override void initialize()
        {
            removalPanel.SetActive(false);
            MainMenuEvents.OnProfileSelectedToRemoval += showPanel;
            MainMenuEvents.OnEscapePressed += onEscapePressed;
        }

        protected override void destructor()
        {
            MainMenuEvents.OnProfileSelectedToRemoval -= showPanel;
            MainMenuEvents.OnEscapePressed -= onEscapePressed;
        }
        #endregion

        #region Private variables
        /// <summary>
        /// Captured when the panel opens, so approving deletes that profile even if the selection
        /// has changed since.
        /// </summary>
        private PlayerProfile profile;
        #endregion

        #region Private event listeners
        private void onEscapePressed()
        {
            // Escape on the open panel acts as a decline.
            if (!removalPanel.activeSelf)
                return;
            MainMenuEvents.fireProfileRemovingCompleted();
            PanelAnimationSystem.HidePanel(removalPanel, 0.2f);
        }
        #endregion

        #region Private manipulators
        private void showPanel()
        {
            profile = ProfileSelectionSystem.SelectedProfile;
            titleText.text = "Do you really want to remove<color=#00ffffff> " + profile.playerName + " </color>profile?";
            PanelAnimationSystem.ShowPanel(removalPanel, 0.2f);
        }
        #endregion

        #region Viewer methods
        public void onRemoveApprove()
        {
            // Deletion is requested before OnProfileRemovingCompleted fires, so its listeners run
            // after the delete call.
            PlayerProfile.Delete(profile.playerName);
            PanelAnimationSystem.HidePanel(removalPanel, 0.2f);
            MainMenuEvents.fireProfileRemovingCompleted();
        }

        public void onRemoveDecline()
        {
            PanelAnimationSystem.HidePanel(removalPanel, 0.2f);
            MainMenuEvents.fireProfileRemovingCompleted();
        }
        #endregion
    }
}
