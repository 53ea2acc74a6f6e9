/*
 * Runs the new-profile panel, which opens on OnAddNewProfile with an empty name field and
 * validates the name on every edit. On confirmation it saves a profile with full volumes, the
 * chosen game mode and zero hammers, bombs and cans, makes it current and fires OnSubMenuClosed.
 * Escape closes the panel only when at least one saved profile exists, so the first profile cannot
 * be skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Picross.Menu
{
    public class ProfileAdditionSystem : BaseSystem
    {
        #region System variables
        [SerializeField]
        private InputField nameInput;
        [SerializeField]
        private Button selectButton;
        [SerializeField]
        private Toggle jurneyToggle;
        [SerializeField]
        private Toggle teaTimeToggle;
        [SerializeField]
        private Toggle brainHeatToggle;
        [SerializeField]
        private Text errorText;
        [SerializeField]
        private GameObject additionPanel;
        #endregion

        #region Inherited from Base system
        protected override void initialize()
        {
            additionPanel.SetActive(false);
            errorText.gameObject.SetActive(false);
            MainMenuEvents.OnAddNewProfile += showPanel;
            MainMenuEvents.OnEscapePressed += onEscapePressed;
        }

        protected override void destructor()
        {
            MainMenuEvents.OnAddNewProfile -= showPanel;
            MainMenuEvents.OnEscapePressed -= onEscapePressed;
        }
        #endregion

        #region Private event listeners
        private void onEscapePressed()
        {
            // Every panel hears OnEscapePressed, so each one first checks whether its own panel is
            // active.
            if (!additionPanel.activeSelf)
                return;
            // With zero profiles the press is ignored and the panel stays open.
            if (PlayerProfile.Count() > 0)
            {
                MainMenuEvents.fireProfileChange();
                PanelAnimationSystem.HidePanel(additionPanel, 0.2f);
            }
        }
        #endregion

        #region Private manipulators
        private void showPanel()
        {
            nameInput.text = string.Empty;
            PanelAnimationSystem.ShowPanel(additionPanel, 0.2f);
            errorText.gameObject.SetActive(false);
        }
        #endregion

        #region Viewer methods
        public void onValueChanged()
        {
            errorText.gameObject.SetActive(false);
            // An empty name or one that PlayerProfile.Exist already finds disables the select
            // button; an existing name also shows the error text.
            if (nameInput.text.Length > 0)
            {
                if (PlayerProfile.Exist(nameInput.text))
                {
                    errorText.gameObject.SetActive(true);
                    errorText.text = "Name already used in other profile";
                    selectButton.interactable = false;

                }
                else
                {
                    selectButton.interactable = true;
                }
            }
            else
            {
                selectButton.interactable = false;
            }
        }

        public void onNameSelected()
        {
            // Relies on onValueChanged having enabled the button only for a non-empty, unused
            // name; the name is not checked again here.
            PlayerPrefs.SetString(Const.CURRENT_PROFILE_PREF, nameInput.text);

            PlayerProfile profile = new PlayerProfile();
            profile.playerName = nameInput.text;
            profile.audioVolume = 1.0f;
            profile.musicVolume = 1.0f;
            // Toggles are checked in order and a later match overwrites an earlier one. If several
            // are on, BRAIN_BREAKER beats TEA_TIME, which beats STANDART. With none on, gameMode
            // keeps the value a new PlayerProfile starts with.
            if(jurneyToggle.isOn)
                profile.gameMode = (int)PlayerProfile.GameMode.STANDART;
            if (teaTimeToggle.isOn)
                profile.gameMode = (int)PlayerProfile.GameMode.TEA_TIME;
            if (brainHeatToggle.isOn)
                profile.gameMode = (int)PlayerProfile.GameMode.BRAIN_BREAKER;

            profile.hammerCount = profile.bombCount = profile.canCount = 0;

            profile.Save();
            MainMenuEvents.fireSubMenuClosed();
            PanelAnimationSystem.HidePanel(additionPanel, 0.2f);
        }
        #endregion
    }
}
