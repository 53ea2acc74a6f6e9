/*
 * Plays the closing animation of a level. Quitting fades out both result panels, and failing adds
 * nothing of its own. Completing moves and shrinks the board, then fades in the picture frame. It
 * also hides hint backgrounds, separators and tiles outside the solution, and fills the solution
 * tiles with the palette's full sprite. All three paths then run the same coroutine, which slides
 * the side panels away and shrinks the control buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Picross{

	public class EndAnimationSystem : BaseSystem {
	
		[SerializeField] private RectTransform layerSelectionPanel;
		[SerializeField] private RectTransform mistakesPanel;
		[SerializeField] private RectTransform itemPanel;
		[SerializeField] private RectTransform controlPanel;

		[SerializeField] private GameObject completedPanel;
		[SerializeField] private GameObject failedPanel;
		[SerializeField] private GameObject pictureFrame;
		[SerializeField] private GameObject gameBoardParent;

		private SolutionImageSystem solution;
		private PicrossPalette palette;

		protected override void initialize () {
			// The palette comes from a Resources asset named "Palette", and the solution from a
			// SolutionImageSystem on the same GameObject, which getPixelLayer later depends on.
			palette = Resources.Load<PicrossPalette> ("Palette");
			solution = GetComponent<SolutionImageSystem> ();

			GameEvents.OnLevelQuiting += onLevelQuiting;
			GameEvents.OnLevelFailed += onLevelfinished;
			GameEvents.OnLevelCompleted += onLevelCompleted;
		}

		protected override void destructor(){
			GameEvents.OnLevelQuiting -= onLevelQuiting;
			GameEvents.OnLevelFailed -= onLevelfinished;
			GameEvents.OnLevelCompleted -= onLevelCompleted;
		}
	
		private void onLevelQuiting(){
			LeanTween.alphaCanvas (completedPanel.GetComponent<CanvasGroup> (), 0f, 0.5f);
			LeanTween.alphaCanvas (failedPanel.GetComponent<CanvasGroup> (), 0f, 0.5f);

			StartCoroutine ("animationCoroutine");
		}

		private void onLevelfinished(){
			StartCoroutine ("animationCoroutine");
		}

		private void onLevelCompleted(){

			LeanTween.move (gameBoardParent, new Vector3 (0.5f, 1f, 0f), 1f);
			LeanTween.scale (gameBoardParent, new Vector3(0.6f, 0.6f, 0.6f), 1f);

			LeanTween.alpha (pictureFrame, 1f, 1f).setDelay(1f);

			// Children are told apart by name: the two hint backgrounds and anything starting with
			// "separator" fade out, and every other child is treated as a board tile.
			foreach (Transform child in gameBoardParent.transform) {
				
				if(child.name.Equals("HintBackgroundY"))
					LeanTween.alpha (child.gameObject, 0f, 1f);
				else if(child.name.Equals("HintBackgroundX"))
					LeanTween.alpha (child.gameObject, 0f, 1f);
				else if(child.name.StartsWith("separator"))
					LeanTween.alpha (child.gameObject, 0f, 1f);
				else{
					// The tile's world position is converted to board coordinates and truncated to
					// ints to index the solution image.
					Vector2 pos = GameboardSystem.worldToBoardPosition (child.position);

					int? layer = solution.getPixelLayer ((int)pos.x, (int)pos.y);


					// No layer means the pixel is empty in the solution, so the tile fades out
					// over 2 s; otherwise it gets the full sprite and its first child fades out.
					if (!layer.HasValue) {
						LeanTween.alpha (child.gameObject, 0f, 2f);
					} else {
						child.GetComponent<SpriteRenderer> ().sprite = palette.fullSprite;

						GameObject check = child.transform.GetChild (0).gameObject;
						if (check != null) {
							LeanTween.alpha (check, 0f, 2f);
						}
					}
				}
			}

			StartCoroutine("animationCoroutine");
		}

		/// <summary>
		/// The panels start 0.01 s apart so they leave in a staggered sequence; the first two slide
		/// along X and the item panel along Y, each over 0.5 s.
		/// </summary>
		private IEnumerator animationCoroutine(){
			movePanel (layerSelectionPanel, true, -142f);
			yield return new WaitForSeconds(0.01f);

			movePanel (mistakesPanel, true, -110f);
			yield return new WaitForSeconds(0.01f);

			movePanel (itemPanel, false, -85f);
			yield return new WaitForSeconds(0.01f);

			hideControlPanel ();
		}

		private void movePanel(RectTransform panel, bool movingOnX, float to){
			if (movingOnX)
				LeanTween.moveX (panel, to, 0.5f);
			else
				LeanTween.moveY (panel, to, 0.5f);
		}

		private void hideControlPanel(){
			int index = 0;
			// Enumerating a RectTransform visits its direct children, so this walks each button in
			// the control panel.
			foreach (RectTransform button in controlPanel) {
				button.localScale = Vector3.zero;
				// The index staggers each button's tween by 0.005 s, so the fourth button starts
				// after 0.015 s.
				LeanTween.scale (button, Vector3.zero, 0.5f).setEase (LeanTweenType.easeInBack).setDelay (index * 0.005f);
				index++;
			}
		}
	}
}
