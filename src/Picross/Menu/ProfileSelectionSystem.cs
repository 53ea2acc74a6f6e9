/*
 * Drives the profile selection panel. It reads profile names from the save folder and shows one
 * prebuilt button row per profile. Clicks become a loaded PlayerProfile kept in a static field
 * that other code reads through SelectedProfile. Rows are wired once by position, so row i always
 * acts on allProfiles[i] from the latest loadAllProfiles call. The panel opens on a profile-change
 * event or after a removal completes. Its closing paths load a profile and fire a profile-selected
 * or removal event; handlers are added in initialize and removed in destructor.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Picross.Menu
{
	public class ProfileSelectionSystem : BaseSystem
	{
		/// <summary>
		/// Pairs a row's label with its root object so showPanel can toggle and relabel the row.
		/// </summary>
		private class ProfileSelectionButton
		{
			public Text nameText;
			public GameObject gameObject;
		}

		public static PlayerProfile SelectedProfile
		{
			get { return selectedProfile; }
		}

		[SerializeField]
		private Transform profileButtonsParent;
		[SerializeField]
		private GameObject selectionPanel;

		/// <summary>
		/// Static, so the value is shared by every instance; it stays null until a handler loads a
		/// profile.
		/// </summary>
		private static PlayerProfile selectedProfile = null;
		private List<string> allProfiles;
		private List<ProfileSelectionButton> buttons;

		protected override void initialize()
		{
			allProfiles = new List<string>();
			prepareAllButtons();
			selectionPanel.SetActive(false);
			MainMenuEvents.OnProfileChange += showPanel;
			MainMenuEvents.OnSubMenuClosed += submenuClosed;
			MainMenuEvents.OnEscapePressed += onEscapePressed;
			MainMenuEvents.OnProfileRemovingCompleted += onProfileRemovingCompleted;
		}

		protected override void destructor()
		{
			MainMenuEvents.OnProfileChange -= showPanel;
			MainMenuEvents.OnSubMenuClosed -= submenuClosed;
			MainMenuEvents.OnEscapePressed -= onEscapePressed;
			MainMenuEvents.OnProfileRemovingCompleted -= onProfileRemovingCompleted;
		}

		/// <summary>
		/// Loads the profile named in PlayerPrefs without first calling Exist, unlike
		/// onEscapePressed.
		/// </summary>
		private void submenuClosed()
		{
			var profileName = PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF, string.Empty);
			selectedProfile = PlayerProfile.Load(profileName);
			MainMenuEvents.fireProfileSelected();
		}

		/// <summary>
		/// Expects each child row to hold a select Button at child 0, whose own child 0 carries the
		/// Text label, and a delete Button at child 1.
		/// </summary>
		private void prepareAllButtons()
		{
			buttons = new List<ProfileSelectionButton>();
			var buttonCounter = 0;

			foreach (Transform btn in profileButtonsParent)
			{
				var entryButton = new ProfileSelectionButton();
				var selectButton = btn.GetChild(0).GetComponent<Button>();
				var deleteButton = btn.GetChild(1).GetComponent<Button>();
				// Copies the counter into a loop-local so each lambda captures its own index;
				// capturing buttonCounter would hand every listener the final count.
				int innerIndex = buttonCounter;

				selectButton.onClick.AddListener(() => { onProfileSelected(innerIndex); });
				deleteButton.onClick.AddListener(() => { onProfileRemove(innerIndex); });

				entryButton.nameText = btn.GetChild(0).GetChild(0).GetComponent<Text>();
				entryButton.gameObject = btn.gameObject;
				entryButton.gameObject.SetActive(false);

				buttons.Add(entryButton);
				buttonCounter++;
			}
		}

		private void onEscapePressed()
		{
			// Escape acts only while the panel is open, and closes it only when the remembered
			// profile file exists.
			if (!selectionPanel.activeSelf) return;

			var profileName = PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF, string.Empty);
			if(PlayerProfile.Exist(profileName))
			{
				selectedProfile = PlayerProfile.Load(profileName);
				MainMenuEvents.fireProfileSelected();
				PanelAnimationSystem.HidePanel(selectionPanel, 0.2f);
			}
		}

		private void onProfileRemovingCompleted()
		{
			showPanel();
		}

		private void showPanel()
		{
			loadAllProfiles();
			foreach (var entry in buttons)
				entry.gameObject.SetActive(false);

			// Requires allProfiles.Count to be no larger than the number of rows, since rows are
			// indexed directly.
			for (int i = 0; i < allProfiles.Count; i++)
			{
				buttons[i].gameObject.SetActive(true);
				buttons[i].nameText.text = allProfiles[i];
			}

			PanelAnimationSystem.ShowPanel(selectionPanel, 0.2f);
		}

		private void loadAllProfiles()
		{
			// Rebuilds the list from disk on every call; every .xml file except the lookout table
			// becomes a profile named after its file.
			allProfiles.Clear();
			var directoryInfo = new DirectoryInfo(PlayerProfile.getSaveFolder());
			var fileInfos = directoryInfo.GetFiles("*.xml");

			foreach (FileInfo fileInfo in fileInfos)
			{
				if (fileInfo.Name != "imageLookoutTable.xml")
					allProfiles.Add(Path.GetFileNameWithoutExtension(fileInfo.FullName));
			}
		}

		public void onAddNewProfile()
		{
			MainMenuEvents.fireAddNewProfile();
			PanelAnimationSystem.HidePanel(selectionPanel, 0.2f);
		}

		private void onProfileSelected(int index)
		{
			var profileName = allProfiles[index];
			PlayerPrefs.SetString(Const.CURRENT_PROFILE_PREF, profileName);
			selectedProfile = PlayerProfile.Load(profileName);

			MainMenuEvents.fireProfileSelected();
			PanelAnimationSystem.HidePanel(selectionPanel, 0.2f);
		}

		private void onProfileRemove(int index)
		{
			var profileName = allProfiles[index];
			// Leaves the current-profile preference unchanged; the profile chosen for removal is
			// exposed through SelectedProfile while the removal event fires.
			selectedProfile = PlayerProfile.Load(profileName);

			MainMenuEvents.fireProfileSelectedToRemoval();
			PanelAnimationSystem.HidePanel(selectionPanel, 0.2f);
		}
	}
}
