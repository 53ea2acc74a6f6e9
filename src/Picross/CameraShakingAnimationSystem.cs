/*
 * Shakes the main camera around the position it had at initialization. It shakes when a tile is
 * solved after a mistake, or when a bomb or hammer activation finishes. Each event adds to one
 * shared remaining duration and sets the amplitude. Update spends that duration frame by frame,
 * then puts the camera back.
 */
using UnityEngine;

namespace Picross{
	public class CameraShakingAnimationSystem : BaseSystem {
	
		private float shakeAmount;
		private Transform mainCamera;

		private float shakeDuration;
		private Vector3 originalPosition;

		protected override void initialize(){
			mainCamera = Camera.main.transform;
			originalPosition = mainCamera.position;

			GameEvents.OnTileSolved += onTileSolved;
			GameEvents.OnItemActivationFinished += onItemActivated;
		}

		protected override void destructor(){
			GameEvents.OnTileSolved -= onTileSolved;
			GameEvents.OnItemActivationFinished -= onItemActivated;
		}

		// Event reactions

		private void onTileSolved(){
			if (!SolverSystem.MistakeOccured)
				return;
			
			// Durations add up, so two mistakes in quick succession give about 0.4 s of shaking,
			// while the amplitude is simply overwritten by the latest event.
			shakeDuration += 0.2f;
			shakeAmount = 0.4f;
		}

		private void onItemActivated(){
			switch (ItemSelectionSystem.SelectedItem) {
			case Item.BOMB:
				shakeDuration += 0.2f;
				shakeAmount = 0.6f;
				break;
			case Item.HAMMER:
				shakeDuration += 0.1f;
				shakeAmount = 0.2f;
				break;
			}
			
		}

		private void Update(){
			if (systems.getFlag (Systems.Flag.GAME_FINISHED))
				return;

			if (shakeDuration > 0) {
				// A new random offset is drawn every frame within a sphere of radius shakeAmount,
				// for example up to 0.6 units after a bomb.
				mainCamera.localPosition = originalPosition + Random.insideUnitSphere * shakeAmount;
				shakeDuration -= Time.deltaTime;
			} else {
				shakeDuration = 0f;
				mainCamera.localPosition = originalPosition;
			}
		}
	}
}
