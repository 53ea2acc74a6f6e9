/*
 * Checks the player's selected tiles against the solution one at a time, spaced by delayTime. The
 * OnTilesSelected event copies TileSelectionSystem's button and positions and clears GAME_IS_IDLE.
 * Update then solves the head of the list each interval, firing a tile-solved event per checked
 * cell. When the list empties, it restores idle and fires the solving-finish event if any cell was
 * checked. A wrong move ends the run early and is exposed through MistakeOccured and
 * SolvedPosition.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
    public class SolverSystem : BaseSystem
    {
        /// <summary>
        /// These values must match the ones TileSelectionSystem reports in SelectedButton.
        /// </summary>
        private const int FULL_BUTTON = 1;
        private const int EMPTY_BUTTON = 0;

        [SerializeField]
        private float delayTime;

        [SerializeField]
        private AudioClip correctSound;

        private List<Vector2> positionsToSolve;

        private SolutionImageSystem solution;
        private ExplorationSystem exploration;
        private GameboardPreparationSystem layerPreparation;

        private float timer;

        private bool isSolving;

        private int buttonPressed;
        private bool atLeastOneSolved;

        private static Vector2 solvedPosition;
        private static bool mistakeOccured;

        public static Vector2 SolvedPosition { get { return solvedPosition; } }
        public static bool MistakeOccured { get { return mistakeOccured; } }

        protected override void initialize()
        {
            solution = GetComponent<SolutionImageSystem>();
            exploration = GetComponent<ExplorationSystem>();
            layerPreparation = GetComponent<GameboardPreparationSystem>();

            GameEvents.OnTilesSelected += selectedTilesSolving;
        }

        protected override void destructor()
        {
            GameEvents.OnTilesSelected -= selectedTilesSolving;
        }

        private void selectedTilesSolving()
        {
            mistakeOccured = false;

            buttonPressed = TileSelectionSystem.SelectedButton;
            // This is the same list object that TileSelectionSystem published. It allocates a new
            // one per selection, so removing entries here does not affect later selections.
            positionsToSolve = TileSelectionSystem.SelectedPositions;

            isSolving = true;
            atLeastOneSolved = false;

            systems.setFlag(Systems.Flag.GAME_IS_IDLE, false);
            // Starting at delayTime makes the first position solve on the next frame instead of
            // after a full delay.
            timer = delayTime;
        }

        private void Update()
        {
            if (!isSolving)
                return;

            if (positionsToSolve.Count == 0)
            {
                isSolving = false;

                if (atLeastOneSolved)
                    GameEvents.fireTileSolvingFinish();

                systems.setFlag(Systems.Flag.GAME_IS_IDLE, true);
                return;
            }

            timer += Time.deltaTime;

            if (timer >= delayTime)
            {
                timer = 0f;
                solvePosition();
            }
        }

        private void solvePosition()
        {
            Vector2 positionToSolve = positionsToSolve[0];
            int currentLayer = LayerSystem.SelectedLayer;

            // Cells already revealed, or explored on this layer, are dropped without a delay and
            // fire no event.
            if (exploration.isRevealed((int)positionToSolve.x, (int)positionToSolve.y) ||
                exploration.isExplored((int)positionToSolve.x, (int)positionToSolve.y, currentLayer))
            {
                timer = delayTime;
                positionsToSolve.RemoveAt(0);

                return;
            }

            bool shouldBeFull = false;
            int? solutionLayer = solution.getPixelLayer((int)positionToSolve.x, (int)positionToSolve.y);

            if (solutionLayer != null && solutionLayer.Value == currentLayer)
                shouldBeFull = true;

            bool correctMove = true;

            // A full press on a cell that is empty or of another layer is wrong, as is an empty
            // press on a cell of the current layer.
            if (!shouldBeFull && buttonPressed == FULL_BUTTON)
                correctMove = false;

            if (shouldBeFull && buttonPressed == EMPTY_BUTTON)
                correctMove = false;

            if (!correctMove)
            {
                // Clearing the queue discards the remaining tiles, so Update ends solving on its
                // next frame.
                positionsToSolve.Clear();
                mistakeOccured = true;
            }
            else
                AudioSystem.PlayEffect(correctSound);

            solvedPosition = new Vector2(positionToSolve.x, positionToSolve.y);
            atLeastOneSolved = true;

            GameEvents.fireTileSolved();

            // The head is removed only on a correct move, because the list was already cleared on
            // a mistake and RemoveAt(0) on an empty list throws.
            if (correctMove)
                positionsToSolve.RemoveAt(0);
        }
    }
}
