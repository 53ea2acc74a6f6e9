using UnityEngine;
using UnityEngine.UI;

namespace Picross.Menu
{
	/// <summary>
	/// Options panel that edits the current profile and saves it only when the panel closes.
	/// </summary>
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

			optionsPanel.SetActive(false);

			MainMenuEvents.OnOpenOptions += showPanel;
			MainMenuEvents.OnEscapePressed += onEscapePressed;
		}

		protected override void destructor() {
			MainMenuEvents.OnOpenOptions -= showPanel;
			MainMenuEvents.OnEscapePressed -= onEscapePressed;
		}

		private void onEscapePressed() {
			if (!optionsPanel.activeSelf) {
				return;
			}

			// Profile is loaded in showPanel, so this runs only while the panel is open.
			profile.Save();

			if (isInMainMenu) {
				MainMenuEvents.fireSubMenuClosed();
			} else {
				// Outside the main menu, closing the panel returns the game to idle.
				systems.setFlag(Systems.Flag.GAME_IS_IDLE, true);
			}

			PanelAnimationSystem.HidePanel(optionsPanel, .2f);
		}

		private void showPanel() {
			PanelAnimationSystem.ShowPanel(optionsPanel, .2f);

			string profileName = PlayerPrefs.GetString("currentProfile", string.Empty);
			profile = PlayerProfile.Load(profileName);

			soundEffectSlider.value = profile.audioVolume;
			musicSlider.value = profile.musicVolume;

			// Setting toggle values here may fire their change handlers, which update the profile
			// as well.
			fullscreenToggle.isOn = Screen.fullScreen;

			switch (profile.gameMode) {
				case 0:
					jurneyToggle.isOn = true;
					break;

				case 1:
					teaTimeToggle.isOn = true;
					break;

				case 2:
					brainHeatToggle.isOn = true;
					break;
			}

			// Game mode can only be changed from the main menu.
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

		/// <summary>
		/// Toggles behave as a radio group: the handler for the one turned on clears the others,
		/// and turning one off does nothing.
		/// </summary>
		public void onJurneyToggleChanged() {
			if (jurneyToggle.isOn) {
				profile.gameMode = 0;
				turnOffOtherToggles(0);
			}
		}

		public void onTeaTimeToggleChanged() {
			if (teaTimeToggle.isOn) {
				profile.gameMode = 1;
				turnOffOtherToggles(1);
			}
		}

		public void onBrainHeatToggleChanged() {
			if (brainHeatToggle.isOn) {
				profile.gameMode = 2;
				turnOffOtherToggles(2);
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
			if (!mode.Equals(0)) {
				jurneyToggle.isOn = false;
			}
			if (!mode.Equals(1)) {
				teaTimeToggle.isOn = false;
			}
			if (!mode.Equals(2)) {
				brainHeatToggle.isOn = false;
			}
		}

		private void switchFullscreen(bool fullscreen) {
			if (fullscreen) {
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
			} else {
				// Windowed size is picked from the screen width: 1920 and up gives 1600x900, 1280
				// and up 1152x648, smaller 640x360.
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
