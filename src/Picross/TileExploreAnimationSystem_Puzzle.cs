/*
 * Runs a flip animation for each explored tile. It spawns an effect at the solved position and
 * shrinks the tile to zero over 0.25 s. It then publishes HiddenPosition and fires OnTileHidden,
 * so GameboardPreparationSystem_Puzzle repaints the tile while it is invisible. Finally it grows
 * the tile back while turning it half a turn.
 */
using System.Collections;
using UnityEngine;

namespace Picross
{
    public class TileExploreAnimationSystem_Puzzle : BaseSystem
    {
        [SerializeField] private GameObject exploreEffectPrefab;

        private GameboardSystem gameBoard;

        private static Vector2 hiddenPosition;
        public static Vector2 HiddenPosition {  get { return hiddenPosition; } }

        public TileExploreAnimationSystem_Puzzle()
        {
        }

        override protected void initialize()
        {
            gameBoard = GetComponent<GameboardSystem>();
            GameEvents.OnTileExplored += onTileExplored;
        }

        override protected void destructor()
        {
            GameEvents.OnTileExplored -= onTileExplored;
        }

        private void onTileExplored()
        {
            StartCoroutine("exploreCoroutine");
        }

        private IEnumerator exploreCoroutine ()
        {
            float animationHalfTime = 0.25f;
            // Copied at the start, so a later change to SolvedPosition during the wait does not
            // move this animation.
            Vector2 position = SolverSystem_Puzzle.SolvedPosition;
            GameObject tile = gameBoard.getTile((int)position.x, (int)position.y);
            GameObject effect = Instantiate(exploreEffectPrefab);
            effect.transform.position = GameboardSystem.boardToWorldPosition(position);
            // The effect object is destroyed 8 seconds after spawning.
            Destroy(effect, 8);
            LeanTween.scaleY(tile, 0, animationHalfTime).setEase(LeanTweenType.easeOutQuad);
            LeanTween.scaleX(tile, 0, animationHalfTime).setEase(LeanTweenType.easeInBack);

            yield return new WaitForSeconds(animationHalfTime);
            
            hiddenPosition = position;
            GameEvents.fireTileHidden();
            
            // Starts at 180 degrees and rotates to 0 while growing back.
            tile.transform.eulerAngles = new Vector3(0, 0, 180);
            LeanTween.scale(tile, Vector3.one, animationHalfTime).setEase(LeanTweenType.easeOutBack);
            LeanTween.rotateZ(tile, 0, animationHalfTime);
        }
    }
}
