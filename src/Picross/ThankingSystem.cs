/*
 * Shows the thank-you panel when the thanks event fires and hides it from the return button.
 */
using UnityEngine;

namespace Picross
{
	public class ThankingSystem : BaseSystem
	{
		[SerializeField]
		private GameObject thankYouPanel;

		protected override void initialize()
		{
			thankYouPanel.SetActive(false);
			MainMenuEvents.OnOpenThanks += showPanel;
		}

		protected override void destructor()
		{
			MainMenuEvents.OnOpenThanks -= showPanel;
		}

		private void showPanel()
		{
			PanelAnimationSystem.ShowPanel(thankYouPanel, 0.2f);
		}

		private void hidePanel()
		{
			// Firing SubMenuClosed makes ProfileSelectionSystem reload the current profile from
			// PlayerPrefs and announce it again.
			MainMenuEvents.fireSubMenuClosed();
			PanelAnimationSystem.HidePanel(thankYouPanel, 0.2f);
		}

		/// BUTTON INTERFACES

		public void onReturn()
		{
			hidePanel();
		}
	}
}
