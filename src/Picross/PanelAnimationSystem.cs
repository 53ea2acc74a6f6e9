/*
 * Fades panels in and out through the alpha of their CanvasGroup with LeanTween. A static instance
 * runs the coroutine that deactivates a hidden panel once its fade ends. Every panel passed in
 * needs a CanvasGroup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
	public class PanelAnimationSystem : BaseSystem
	{
		private static PanelAnimationSystem instance;
		private static readonly HashSet<GameObject> closingPanels = new HashSet<GameObject>();

		protected override void initialize() {
			// Unity's == treats a destroyed object as null, so a new scene's system replaces a
			// stale instance.
			if (instance == null) {
				instance = (PanelAnimationSystem)FindObjectOfType(typeof(PanelAnimationSystem));
			}
		}

		public static void ShowPanel(GameObject panel, float time) {
			panel.SetActive(true);
			closingPanels.Remove(panel);
			// Cancelling first keeps a running fade-out tween from fighting the fade-in.
			LeanTween.cancel(panel);
			LeanTween.alphaCanvas(panel.GetComponent<CanvasGroup>(), 1, time);
		}

		public static void HidePanel(GameObject panel, float time) {
			LeanTween.cancel(panel);
			LeanTween.alphaCanvas(panel.GetComponent<CanvasGroup>(), 0f, time);
			// Deactivates the panel after the fade ends, unless ShowPanel shows it again meanwhile.
			closingPanels.Add(panel);
			instance.StartCoroutine(instance.closingCoroutine(panel, time));
		}

		private IEnumerator closingCoroutine(GameObject panel, float time) {
			yield return new WaitForSeconds(time);
			if (closingPanels.Remove(panel))
				panel.SetActive(false);
		}
	}
}
