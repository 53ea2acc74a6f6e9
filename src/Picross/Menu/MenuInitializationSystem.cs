/*
 * Sets the menu's opening state from the stored current-profile name. With no name, or a name
 * whose profile no longer exists, it opens new-profile creation. Otherwise it applies that
 * profile's music and effect volumes and fires OnSubMenuClosed. In every case the logo is shown
 * with a one-second duration.
 */
using UnityEngine;

namespace Picross.Menu
{
    public class MenuInitializationSystem : BaseSystem
    {
        #region MenuSettings
        [SerializeField]
        private GameObject logo;
        #endregion

        #region Inherited from Base system
        protected override void postInitialize()
        {
            AudioSystem audio = GetComponent<AudioSystem>();

            string previousProfile = PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF, string.Empty);
            if(previousProfile.Equals(string.Empty))
            {
                MainMenuEvents.fireAddNewProfile();
            }else if(PlayerProfile.Exist(previousProfile))
            {
                PlayerProfile profile = PlayerProfile.Load(previousProfile);
                audio.SetVolume(profile.musicVolume, profile.audioVolume);
                MainMenuEvents.fireSubMenuClosed();
            }
            else
            {
                MainMenuEvents.fireAddNewProfile();
            }

            PanelAnimationSystem.ShowPanel(logo, 1.0f);
        }
        #endregion
    }
}
