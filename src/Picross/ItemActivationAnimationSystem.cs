/*
 * Animates item use. On activation the placement icon is swung, squashed or tilted according to
 * the selected item. Partway through, the matching particle effect and sound are spawned at the
 * highlighted tile. spawnEffect also fires the item-activation-finished event, so listeners of
 * that event (such as the camera shake) react at the moment of impact rather than at activation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Picross{
	
	public class ItemActivationAnimationSystem : BaseSystem {
	 
		[SerializeField] private GameObject hammerParticleEffect;
		[SerializeField] private GameObject bombParticleEffect;
		[SerializeField] private GameObject CanParticleEffect;

		[SerializeField] private AudioClip hammerParticleSoundEffect;
		[SerializeField] private AudioClip bombParticleSoundEffect;
		[SerializeField] private AudioClip CanParticleSoundEffect;

		[SerializeField] private RectTransform placementIcon;

		protected override void initialize(){
			GameEvents.OnItemActivated += onItemActivated;
		}

		protected override void destructor(){
			GameEvents.OnItemActivated -= onItemActivated;
		}

		private void onItemActivated(){


			// The item is read from ItemSelectionSystem's static state at event time; an item
			// outside these three cases starts no animation.
			switch (ItemSelectionSystem.SelectedItem) {

			case Item.HAMMER:
				StartCoroutine ("hammerActivationCoroutine");
				break;
			case Item.BOMB:
				StartCoroutine ("bombActivationCoroutine");
				break;
			case Item.CAN:
				StartCoroutine ("canActivationCoroutine");
				break;
				
			}

		}

		private IEnumerator hammerActivationCoroutine(){
			
			LeanTween.rotateZ (placementIcon.gameObject, -116f, 0.1f);
			yield return new WaitForSeconds(0.1f);

			spawnEffect();

			LeanTween.rotateZ (placementIcon.gameObject, 0f, 0.25f);
		}

		private IEnumerator bombActivationCoroutine(){
			
			// The bomb flattens and widens the icon while fading it. After the effect, the icon
			// jumps to the mouse position and grows back from zero.
			LeanTween.scaleX (placementIcon.gameObject, 2f, 0.1f);
			LeanTween.scaleY (placementIcon.gameObject, 0f, 0.1f).setEase (LeanTweenType.easeInBack);
			LeanTween.alpha (placementIcon, 0f, 0.1f);
			yield return new WaitForSeconds(0.1f);


			spawnEffect();

			placementIcon.position = Input.mousePosition;
			placementIcon.localScale = Vector3.zero;

			LeanTween.scale (placementIcon, Vector3.one, 0.25f);
			LeanTween.alpha (placementIcon, 1f, 0.25f);
			
		}

		private IEnumerator canActivationCoroutine(){
			LeanTween.rotateZ (placementIcon.gameObject, -116f, 0.25f);
			yield return new WaitForSeconds(0.25f);

			spawnEffect();

			// The can holds its tilt for a further second after the effect before rotating back.
			yield return new WaitForSeconds(1f);

			LeanTween.rotateZ (placementIcon.gameObject, 0f, 0.25f);
		}

		private void spawnEffect(){

			Vector2 activationPos = TileHiglightingSystem.HighlightedPosition;

			// The hammer effect is the fallback prefab if the selected item matches no case below.
			GameObject target = hammerParticleEffect;

			switch (ItemSelectionSystem.SelectedItem) { 

			case Item.HAMMER:
				target = hammerParticleEffect;
				AudioSystem.PlayEffect(hammerParticleSoundEffect, 0.75f);
				break;
			case Item.BOMB:
				target = bombParticleEffect;
				AudioSystem.PlayEffect(bombParticleSoundEffect, 1f);
				break;
			case Item.CAN:
				target = CanParticleEffect;
				AudioSystem.PlayEffect(CanParticleSoundEffect, 1f);
				break;
			}

			// This is fired before the particle object is created, right after its sound starts
			// playing.
			GameEvents.fireItemActivationFinished ();

			GameObject particleObject = Instantiate (target);
			particleObject.transform.position = activationPos;

			// Each spawned particle object is destroyed 8 seconds later.
			Destroy (particleObject, 8f);
		}

	}
}
