/*
 * Takes positions from ItemActivationSystem and reveals them one at a time, one every delayTime
 * seconds. Each position is published through the static RevealedPosition and OnTileRevealed. Once
 * the list is empty, the class signals that revealing has finished and marks the game idle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Picross{
	public class RevealerSystem : BaseSystem{
		[SerializeField]
		private float delayTime;

		private List<Vector2> positionsToReveal;
		private float timer;
		private bool isRevealing;
		private ExplorationSystem exploration;
		private static Vector2 revealedPosition;

		public static Vector2 RevealedPosition{
			get{return revealedPosition;}
		}

		protected override void initialize(){
			exploration = GetComponent<ExplorationSystem>();
			GameEvents.OnItemActivationFinished += activatedTilesSolving;
		}

		protected override void destructor(){
			GameEvents.OnItemActivationFinished -= activatedTilesSolving;
		}

		private void activatedTilesSolving(){
			positionsToReveal = ItemActivationSystem.ActivatedPositions;
			isRevealing = true;
			// The timer starts full, so the first tile is revealed on the next Update.
			timer = delayTime;
		}

		private void Update(){
			if(!isRevealing){return;}
			if(positionsToReveal.Count == 0){
				isRevealing = false;
				GameEvents.fireTileRevealingFinish();
				systems.setFlag(Systems.Flag.GAME_IS_IDLE, true);
				return;
			}
			timer += Time.deltaTime;
			if(timer >= delayTime){
				timer = 0;
				// The static position is set before the event fires, so handlers such as
				// ExplorationSystem read the current tile.
				revealedPosition = positionsToReveal[0];
				GameEvents.fireTileRevealed();
				positionsToReveal.RemoveAt(0);
			}
		}
	}
}
