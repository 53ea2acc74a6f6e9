/*
 * Animates the main camera's orthographic size with LeanTween and plays a zoom sound each time.
 * When the scene initializes, it zooms out from 0.1 to 11 over one second. When the level or menu
 * is quit, it zooms back in to 0.1.
 */
using UnityEngine;

namespace Picross
{
	public class CameraZoomAnimationSystem : BaseSystem
	{
		[SerializeField]
		private AudioClip zoomSound;

		protected override void initialize() {
			cameraZoomOut();

			GameEvents.OnLevelQuiting += onLevelQuiting;
			MainMenuEvents.OnMenuQuiting += onLevelQuiting;
		}

		protected override void destructor() {
			GameEvents.OnLevelQuiting -= onLevelQuiting;
			MainMenuEvents.OnMenuQuiting -= onLevelQuiting;
		}

		private void onLevelQuiting() {
			AudioSystem.PlayEffect(zoomSound, 1f);
			LeanTween.value(gameObject, updateCameraOrtographicSize, Camera.main.orthographicSize, 0.1f, 1f).setEase(LeanTweenType.easeInBack);
		}

		private void cameraZoomOut() {
			AudioSystem.PlayEffect(zoomSound, 1f);
			// easeOutBack briefly overshoots 11 before it settles.
			LeanTween.value(gameObject, updateCameraOrtographicSize, 0.1f, 11f, 1f).setEase(LeanTweenType.easeOutBack);
		}

		private void updateCameraOrtographicSize(float val) {
			Camera.main.orthographicSize = val;
		}
	}
}
