/*
 * After each batch of tile solving, decides whether the puzzle is complete. Every cell with a
 * pixel layer must be reserved or marked full on layer 0, and claimed for its own layer. The first
 * failing cell returns early; otherwise GAME_FINISHED is set and level completion is fired.
 */
using UnityEngine;

namespace Picross
{
    public class PuzzleCompletitionSystem : BaseSystem
    {
        private ExplorationSystem_Puzzle exploration;
        private SolutionImageSystem solution;

        public PuzzleCompletitionSystem()
        {
        }

        override protected void initialize()
        {
            exploration = GetComponent<ExplorationSystem_Puzzle>();
            solution = GetComponent<SolutionImageSystem>();
            GameEvents.OnTileSolvingFinish += onTileSolvingFinish;
        }

        override protected void destructor()
        {
            GameEvents.OnTileSolvingFinish -= onTileSolvingFinish;
        }

        private void onTileSolvingFinish()
        {
            for (int i = 0; i < Const.BOARD_WIDTH; i++)
            {
                for (int j = 0; j < Const.BOARD_HEIGHT; j++)
                {
                    // Cells with no pixel layer are skipped, so marks on them never block
                    // completion.
                    int? layer = solution.getPixelLayer(i, j);

                    if(layer == null)
                    {
                        continue;
                    }

                    // Only layer 0 is read; marking full reserves a cell on every layer, so a
                    // claimed cell is RESERVED or MARKED_FULL there whichever layer claimed it.
                    ExplorationSystem_Puzzle.ExploredState state = exploration.getExploredStatus(i, j, 0);
                    
                    if(state == ExplorationSystem_Puzzle.ExploredState.NOT_EXPLORED)
                    {
                        return;
                    }

                    if(state == ExplorationSystem_Puzzle.ExploredState.EXPLORED_EMPTY)
                    {
                        return;
                    }

                    if(state == ExplorationSystem_Puzzle.ExploredState.MARKED_EMPTY)
                    {
                        return;
                    }

                    // Example: a pixel of layer 2 claimed on layer 1 ends the check as incomplete.
                    int exploredLayer = exploration.getExploredLayer(i, j);
                    if(layer.Value != exploredLayer)
                    {
                        return;
                    }
                }
            }

            systems.setFlag(Systems.Flag.GAME_FINISHED, true);

            GameEvents.fireLevelCompleted();
        }
    }
}
