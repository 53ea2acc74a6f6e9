/*
 * Flips an explored tile: it shrinks to nothing, is repainted while hidden, then grows back while
 * turning half a circle. The coroutine reads SolverSystem.SolvedPosition and spawns an effect
 * unless a mistake occurred. After 0.25 s it publishes the cell in HiddenPosition and fires
 * OnTileHidden, so GameboardPreparationSystem repaints that tile.
 */
using System.Collections;
using UnityEngine;

namespace Picross
{
    public class TileExploreAnimationSystem : BaseSystem
    {
        [SerializeField]
        private GameObject exploreEffectPrefab;

        private GameboardSystem gameBoard;

        private static Vector2 hiddenPosition;
        public static Vector2 HiddenPosition
        {
            get
            {
                return hiddenPosition;
            }
        }

        protected override void initialize()
        {
            gameBoard = GetComponent<GameboardSystem>();

            GameEvents.OnTileExplored += onTileExplored;
        }

        protected override void destructor()
        {
            GameEvents.OnTileExplored -= onTileExplored;
        }

        private void onTileExplored()
        {
            StartCoroutine("exploreCoroutine");
        }

        private IEnumerator exploreCoroutine()
        {
            float animationHalfTime = 0.25f;

            // Read before the first yield, so this runs inside the TileExplored call and takes the
            // position the solver set for this tile.
            Vector2 position = SolverSystem.SolvedPosition;
            GameObject tile = gameBoard.getTile((int)position.x, (int)position.y);

            if (!SolverSystem.MistakeOccured)
            {
                GameObject effect = Instantiate(exploreEffectPrefab);
                effect.transform.position = GameboardSystem.boardToWorldPosition(position);
                Destroy(effect, 8f);
            }

            LeanTween.scaleY(tile, 0, animationHalfTime).setEase(LeanTweenType.easeOutQuad);
            LeanTween.scaleX(tile, 0, animationHalfTime).setEase(LeanTweenType.easeInBack);

            yield return new WaitForSeconds(animationHalfTime);
            // Set right before firing because listeners read it synchronously; a later explore
            // overwrites it.
            hiddenPosition = position;
            GameEvents.fireTileHidden();

            // Starting at 180 degrees and tweening to 0 turns the tile half a circle as it
            // regrows.
            tile.transform.eulerAngles = new Vector3(0, 0, 180);
            LeanTween.scale(tile, Vector3.one, animationHalfTime).setEase(LeanTweenType.easeOutBack);
            LeanTween.rotateZ(tile, 0, animationHalfTime);
        }
    }
}
