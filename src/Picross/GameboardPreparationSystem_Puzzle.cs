/*
 * Repaints board tiles from the selected layer's exploration state. The whole board is repainted
 * on first update, on layer modification and on level completion. A single tile is repainted on
 * OnTileHidden, at the position TileExploreAnimationSystem_Puzzle publishes, so the new look
 * appears while that tile is scaled to zero. initTile maps each ExploredState to a sprite, colour
 * and border visibility.
 */
using UnityEngine;

namespace Picross
{
    public class GameboardPreparationSystem_Puzzle : BaseSystem
    {
        private SolutionImageSystem solution;
        private ExplorationSystem_Puzzle exploration;
        private GameboardSystem gameboard;
        private PicrossPalette palette;

        public GameboardPreparationSystem_Puzzle()
        {
        }

        override protected void initialize()
        {
            // The palette supplies the sprites and the crossed colour used by initTile.
            palette = Resources.Load<PicrossPalette>("Palette");
            solution = GetComponent<SolutionImageSystem>();
            exploration = GetComponent<ExplorationSystem_Puzzle>();
            gameboard = GetComponent<GameboardSystem>();

            GameEvents.OnFirstUpdate += prepareLayer;
            GameEvents.OnLayerModified += prepareLayer;
            GameEvents.OnLevelCompleted += prepareLayer;
            GameEvents.OnTileHidden += prepareTile;
        }

        override protected void destructor()
        {
            GameEvents.OnFirstUpdate -= prepareLayer;
            GameEvents.OnLayerModified -= prepareLayer;
            GameEvents.OnLevelCompleted -= prepareLayer;
            GameEvents.OnTileHidden -= prepareTile;
        }

        private void prepareLayer()
        {
            int activeLayer = LayerSystem.SelectedLayer;
            for(int i = 0; i < Const.BOARD_WIDTH; i++)
            {
                for(int j = 0; j < Const.BOARD_HEIGHT; j++)
                {
                    // i is the x index and j the y index.
                    initTile(i, j, activeLayer);
                }
            }
        }

        private void prepareTile()
        {
            int activeLayer = LayerSystem.SelectedLayer;
            // The hidden position is static and set just before OnTileHidden fires.
            Vector2 pos = TileExploreAnimationSystem_Puzzle.HiddenPosition;
            initTile((int)pos.x, (int)pos.y, activeLayer);
        }

        /// <summary>
        /// Each branch sets sprite, colour and border together, so no value from a previous state
        /// is left on the tile.
        /// </summary>
        private void initTile(int x, int y, int layer)
        {
            ExplorationSystem_Puzzle.ExploredState status = exploration.getExploredStatus(x, y, layer);
            // EXPLORED_EMPTY uses palette.crossedColor while MARKED_EMPTY uses white with the same
            // sprite, so automatic and player crosses differ only in colour.
            if(status == ExplorationSystem_Puzzle.ExploredState.EXPLORED_EMPTY)
            {
                gameboard.setTileSprite(x, y, palette.crossedSprite);
                gameboard.setTileColor(x, y, palette.crossedColor);
                gameboard.setBorderVisibility(x, y, false);
            }else
            if(status == ExplorationSystem_Puzzle.ExploredState.RESERVED)
            {
                // RESERVED and MARKED_FULL take the colour of the layer stored by
                // getExploredLayer, not the viewed layer. A cell filled on layer 2 shows layer 2's
                // colour with the locked sprite while layer 0 is viewed.
                Color solutionColor = solution.getLayerColor(exploration.getExploredLayer(x, y));
                gameboard.setTileSprite(x, y, palette.lockedSprite);
                gameboard.setTileColor(x, y, solutionColor);
                gameboard.setBorderVisibility(x, y, false);
            }else
            if(status == ExplorationSystem_Puzzle.ExploredState.MARKED_FULL)
            {
                Color solutionColor = solution.getLayerColor(exploration.getExploredLayer(x, y));
                gameboard.setTileSprite(x, y, palette.fullSprite);
                gameboard.setTileColor(x, y, solutionColor);
                // Only MARKED_FULL shows a border.
                gameboard.setBorderVisibility(x, y, true);
            }else
            if(status == ExplorationSystem_Puzzle.ExploredState.MARKED_EMPTY)
            {
                gameboard.setTileSprite(x, y, palette.crossedSprite);
                gameboard.setTileColor(x, y, Color.white);
                gameboard.setBorderVisibility(x, y, false);
            }else
            if(status == ExplorationSystem_Puzzle.ExploredState.NOT_EXPLORED)
            {
                gameboard.setTileSprite(x, y, palette.emptySprite);
                gameboard.setTileColor(x, y, Color.white);
                gameboard.setBorderVisibility(x, y, false);
            }
        }
    }
}
