/*
 * Handles solved tiles that SolverSystem flags as mistakes. In the journey game mode, each of the
 * first four mistakes sends an effect from the tile to its mistake image and lights that image.
 * The fifth sets the game-finished flag and fires OnLevelFailed. Other modes only play the sound
 * and the tile effect, with no limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Picross{
	public class MistakeSystem : BaseSystem{
		[SerializeField]
		private RectTransform canvas;
		[SerializeField]
		private GameObject mistakeTileEffectPrefab;
		[SerializeField]
		private GameObject mistakeEffectPrefab;
		[SerializeField]
		private GameObject mistakeBurstEffectPrefab;
		[SerializeField]
		private Color hiddenColor;
		[SerializeField]
		private AudioClip errorSound;
		[SerializeField]
		private AudioClip pulseAudio;
		[SerializeField]
		private AudioClip splashAudio;
		[SerializeField]
		private List<Image> images;

		/// <summary>
		/// Counts the animated mistakes and doubles as the index into images, so images needs at
		/// least four entries in journey mode.
		/// </summary>
		private int mistakes;
		private PlayerProfile profile;

		protected override void initialize(){
			profile = PlayerProfile.Load(PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF));
			foreach(Image image in images){
				image.color = hiddenColor;
			}

			GameEvents.OnTileSolved += addMistake;
		}

		protected override void destructor(){
			GameEvents.OnTileSolved -= addMistake;
		}

		private void addMistake(){
			if(!SolverSystem.MistakeOccured){return;}
			if(profile.gameMode == PlayerProfile.JURNEY_GAME_MODE){
				if(mistakes < 4){
					// Passes the count before incrementing it, so the first mistake targets
					// images[0].
					StartCoroutine(addMistakeRutine(SolverSystem.SolvedPosition, mistakes));
					mistakes++;
				}
				else{
					addLastMistake(SolverSystem.SolvedPosition);
					systems.setFlag(Systems.Flag.GAME_FINISHED, true);
					GameEvents.fireLevelFailed();
				}
			
			}
			else{
				addLastMistake(SolverSystem.SolvedPosition);
			}
		}

		private IEnumerator addMistakeRutine(Vector3 solvedPosition, int mistake){

			// The tile effect lives in world space, while the flying effect is parented to the
			// canvas and placed at the tile's screen point.
			Vector3 boardPosition = GameboardSystem.boardToWorldPosition(solvedPosition);
			Vector3 startPosition = Camera.main.WorldToScreenPoint(boardPosition);

			Vector3 targetPosition = images[mistake].rectTransform.position;

			GameObject tileEffect = Instantiate(mistakeTileEffectPrefab);
			GameObject effect = Instantiate(mistakeEffectPrefab);

			tileEffect.transform.position = boardPosition;
			Destroy(tileEffect, 8);
			effect.transform.SetParent(canvas, false);
			effect.transform.position = startPosition;

			AudioSystem.PlayEffect(errorSound, 1f);
			// X and Y are tweened separately with different eases over the same 2 seconds, which
			// curves the path. The wait below matches that duration.
			LeanTween.moveX(effect, targetPosition.x, 2f).setEase(LeanTweenType.easeInBack);
			LeanTween.moveY(effect, targetPosition.y, 2f).setEase(LeanTweenType.easeOutBack);
			AudioSystem.PlayEffect(pulseAudio, 1f);

			yield return new WaitForSeconds(2f);

			images[mistake].color = Color.white;
			Destroy(effect);
			effect = Instantiate(mistakeBurstEffectPrefab);
			AudioSystem.PlayEffect(splashAudio, 1f);
			effect.transform.SetParent(canvas, false);
			effect.transform.position = targetPosition;
			Destroy(effect,3);
		}

		private void addLastMistake(Vector3 solvedPosition){
			Vector3 boardPosition = GameboardSystem.boardToWorldPosition(solvedPosition);
			
			AudioSystem.PlayEffect(errorSound, 1f);
			
			GameObject tileEffect = Instantiate(mistakeTileEffectPrefab);
			tileEffect.transform.position = boardPosition;
			Destroy(tileEffect, 8);
		}
	}
}
