/*
 * Applies a tile selection one tile at a time. selectedTilesSolving records the button and the
 * positions; an active chisel replaces the button with CHISEL_BUTTON, or finishes at once if the
 * empty button was used. Update then handles one position each time delayTime elapses. Blocked
 * tiles are skipped without waiting, and the others publish SolvedPosition and fire OnTileSolved.
 * When the list empties, OnTileSolvingFinish fires if anything was solved, and GAME_IS_IDLE is set
 * back to true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
    public class SolverSystem_Puzzle : BaseSystem
    {
        /// <summary>
        /// Set internally for the chisel and never read from SelectedButton.
        /// </summary>
        private const int CHISEL_BUTTON = 2;
        private const int FULL_BUTTON = 1;
        private const int EMPTY_BUTTON = 0;

        [SerializeField] private float delayTime;
        [SerializeField] private AudioClip solveSound;

        private List<Vector2> positionsToSolve;
        private ExplorationSystem_Puzzle exploration;
        private float timer;
        private bool isSolving;
        private int buttonPressed;
        private bool atLeastOneSolved;

        /// <summary>
        /// Static so listeners of OnTileSolved can read the position during the event.
        /// </summary>
        private static Vector2 solvedPosition;
        public static Vector2 SolvedPosition { get { return solvedPosition; } }

        public SolverSystem_Puzzle()
        {
        }

        override protected void initialize()
        {
            exploration = GetComponent<ExplorationSystem_Puzzle>();
            GameEvents.OnTilesSelected += selectedTilesSolving;
        }

        override protected void destructor()
        {
            GameEvents.OnTilesSelected -= selectedTilesSolving;
        }

        private void selectedTilesSolving()
        {
            if (systems.getFlag(Systems.Flag.CHISEL_IS_ACTIVATED))
            {
                if (TileSelectionSystem.SelectedButton == EMPTY_BUTTON)
                {
                    GameEvents.fireTileSolvingFinish();
                    return;
                }
                buttonPressed = CHISEL_BUTTON;
            }
            else
            {
                buttonPressed = TileSelectionSystem.SelectedButton;
            }

            // Positions are removed from the front of this list as they are processed.
            positionsToSolve = TileSelectionSystem.SelectedPositions;
            isSolving = true;
            atLeastOneSolved = false;
            systems.setFlag(Systems.Flag.GAME_IS_IDLE, false);
            // Starting at delayTime makes the first tile solve on the next Update without waiting.
            timer = delayTime;
        }

        void Update()
        {
            if (!isSolving)
            {
                return;
            }

            // Example: three tiles with delayTime 0.1 solve on the next frame, then about every
            // 0.1 s, and finish on the frame after the last.
            if (positionsToSolve.Count == 0)
            {
                isSolving = false;
                if (atLeastOneSolved)
                {
                    GameEvents.fireTileSolvingFinish();
                }
                systems.setFlag(Systems.Flag.GAME_IS_IDLE, true);
                return;
            }

            timer += Time.deltaTime;
            if (timer >= delayTime)
            {
                timer = 0;
                solvePosition();
            }
        }

        private void solvePosition()
        {
            Vector2 position = positionsToSolve[0];
            int layer = LayerSystem.SelectedLayer;
            
            if (isTileBlockedForMatking(position, layer))
            {
                // A blocked tile costs no delay: the next one is handled on the next frame.
                timer = delayTime;
                positionsToSolve.RemoveAt(0);
                return;
            }

            AudioSystem.PlayEffect(solveSound, 1f);
            // Set before firing, because listeners read SolvedPosition synchronously.
            solvedPosition = new Vector2(position.x, position.y);
            atLeastOneSolved = true;
            GameEvents.fireTileSolved();
            positionsToSolve.RemoveAt(0);
        }

        /// <summary>
        /// Checks if solving is posible on this tile. Tiles are marked with certain status based on the action to be performed on them.
        /// </summary>
        private bool isTileBlockedForMatking(Vector2 position, int layer)
        {
            // EXPLORED_EMPTY and RESERVED block every button, repeating the same mark is blocked,
            // and the chisel is blocked on untouched tiles. For example, the full button on a
            // MARKED_EMPTY tile passes and overwrites it.
            ExplorationSystem_Puzzle.ExploredState marking = exploration.getExploredStatus((int)position.x, (int)position.y, layer);
            if(marking == ExplorationSystem_Puzzle.ExploredState.EXPLORED_EMPTY)
            {
                return true;
            }

            if(marking == ExplorationSystem_Puzzle.ExploredState.RESERVED)
            {
                return true;
            }
            
            if(buttonPressed == EMPTY_BUTTON && marking == ExplorationSystem_Puzzle.ExploredState.MARKED_EMPTY)
            {
                return true;
            }

            if(buttonPressed == FULL_BUTTON && marking == ExplorationSystem_Puzzle.ExploredState.MARKED_FULL)
            {
                return true;
            }

            if(buttonPressed == CHISEL_BUTTON && marking == ExplorationSystem_Puzzle.ExploredState.NOT_EXPLORED)
            {
                return true;
            }

            return false;
        }
    }
}
