/*
 * Drives the options panel. Opening it through MainMenuEvents loads the current player profile,
 * copies its volumes and game mode into the controls and shows the panel. The control callbacks
 * write back into that profile and apply volumes through AudioSystem at once. Closing with the
 * back button or Escape saves the profile and hides the panel. In the main menu, closing reports a
 * closed sub-menu; elsewhere it sets the game idle flag again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Picross.Menu
{
	public class OptionsSettingSystem : BaseSystem
	{
		[SerializeField]
		private bool isInMainMenu;

		[SerializeField]
		private GameObject optionsPanel;

		[SerializeField]
		private Slider soundEffectSlider;

		[SerializeField]
		private Slider musicSlider;

		[SerializeField]
		private Toggle jurneyToggle;

		[SerializeField]
		private Toggle teaTimeToggle;

		[SerializeField]
		private Toggle brainHeatToggle;

		[SerializeField]
		private Toggle fullscreenToggle;

		private AudioSystem audioSystem;
		private PlayerProfile profile;

		protected override void initialize() {
			audioSystem = GetComponent<AudioSystem>();

			// Hidden at start; the panel becomes visible only through showPanel.
			optionsPanel.SetActive(false);

			MainMenuEvents.OnOpenOptions += showPanel;
			MainMenuEvents.OnEscapePressed += onEscapePressed;
		}

		protected override void destructor() {
			MainMenuEvents.OnOpenOptions -= showPanel;
			MainMenuEvents.OnEscapePressed -= onEscapePressed;
		}

		private void onEscapePressed() {
			// Escape is ignored while the panel is closed, so it neither saves nor sets the idle
			// flag.
			if (!optionsPanel.activeSelf) {
				return;
			}

			profile.Save();

			if (isInMainMenu) {
				MainMenuEvents.fireSubMenuClosed();
			} else {
				systems.setFlag(Systems.Flag.GAME_IS_IDLE, true);
			}

			PanelAnimationSystem.HidePanel(optionsPanel, .2f);
		}

		private void showPanel() {
			PanelAnimationSystem.ShowPanel(optionsPanel, .2f);

			string profileName = PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF, string.Empty);
			// The change handlers use this profile, so they assume the panel has been opened at
			// least once.
			profile = PlayerProfile.Load(profileName);

			soundEffectSlider.value = profile.audioVolume;
			musicSlider.value = profile.musicVolume;

			fullscreenToggle.isOn = Screen.fullScreen;

			switch (profile.gameMode) {
				case PlayerProfile.JURNEY_GAME_MODE:
					jurneyToggle.isOn = true;
					break;

				case PlayerProfile.TEA_TIME_GAME_MODE:
					teaTimeToggle.isOn = true;
					break;

				case PlayerProfile.BRAIN_HEAT_MODE:
					brainHeatToggle.isOn = true;
					break;
			}

			// Game mode can be changed only from the main menu; elsewhere the toggles just show
			// it.
			if (!isInMainMenu) {
				jurneyToggle.interactable = false;
				teaTimeToggle.interactable = false;
				brainHeatToggle.interactable = false;
			} else {
				jurneyToggle.interactable = true;
				teaTimeToggle.interactable = true;
				brainHeatToggle.interactable = true;
			}
		}

		public void onSoundEffectValueChanged() {
			profile.audioVolume = soundEffectSlider.value;
			audioSystem.SetVolume(musicSlider.value, soundEffectSlider.value);
		}

		public void onMusicValueChanged() {
			profile.musicVolume = musicSlider.value;
			audioSystem.SetVolume(musicSlider.value, soundEffectSlider.value);
		}

		public void onJurneyToggleChanged() {
			// Only the toggle being switched on acts, and turnOffOtherToggles gives the three
			// toggles radio-button behaviour. Switching one off changes nothing.
			if (jurneyToggle.isOn) {
				profile.gameMode = PlayerProfile.JURNEY_GAME_MODE;
				turnOffOtherToggles(PlayerProfile.JURNEY_GAME_MODE);
			}
		}

		public void onTeaTimeToggleChanged() {
			if (teaTimeToggle.isOn) {
				profile.gameMode = PlayerProfile.TEA_TIME_GAME_MODE;
				turnOffOtherToggles(PlayerProfile.TEA_TIME_GAME_MODE);
			}
		}

		public void onBrainHeatToggleChanged() {
			if (brainHeatToggle.isOn) {
				profile.gameMode = PlayerProfile.BRAIN_HEAT_MODE;
				turnOffOtherToggles(PlayerProfile.BRAIN_HEAT_MODE);
			}
		}

		public void onFullscreenToggleChanged() {
			switchFullscreen(fullscreenToggle.isOn);
		}

		public void onBackButton() {
			profile.Save();
			
			if (isInMainMenu) {
				MainMenuEvents.fireSubMenuClosed();
			} else {
				systems.setFlag(Systems.Flag.GAME_IS_IDLE, true);
			}

			PanelAnimationSystem.HidePanel(optionsPanel, .2f);
		}

		private void turnOffOtherToggles(int mode) {
			if (!mode.Equals(PlayerProfile.JURNEY_GAME_MODE)) {
				jurneyToggle.isOn = false;
			}
			if (!mode.Equals(PlayerProfile.TEA_TIME_GAME_MODE)) {
				teaTimeToggle.isOn = false;
			}
			if (!mode.Equals(PlayerProfile.BRAIN_HEAT_MODE)) {
				brainHeatToggle.isOn = false;
			}
		}

		private void switchFullscreen(bool fullscreen) {
			if (fullscreen) {
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
			} else {
				// The windowed size is a 16:9 size smaller than the display width. A display 1366
				// wide gives 1152 by 648, 1920 or more gives 1600 by 900, and under 1280 gives 640
				// by 360.
				if (Screen.currentResolution.width >= 1920) {
					Screen.SetResolution(1600, 900, false);
				} else if (Screen.currentResolution.width >= 1280) {
					Screen.SetResolution(1152, 648, false);
				} else {
					Screen.SetResolution(640, 360, false);
				}
			}
		}
	}
}
