/*
 * Paints board tiles to match the puzzle state for the selected layer. Whole-board repaints run on
 * the first update, on layer changes and on completion. Single-tile repaints run when an explored
 * tile is hidden mid-animation, at the position TileExploreAnimationSystem publishes. For each
 * tile, initTile asks ExplorationSystem for its state and SolutionImageSystem for its colour and
 * layer, then sets sprite, colour and border through GameboardSystem.
 */
using UnityEngine;

namespace Picross
{
    public class GameboardPreparationSystem : BaseSystem
    {
        private SolutionImageSystem solution;
        private ExplorationSystem exploration;
        private GameboardSystem gameboard;

        private PicrossPalette palette;
        
        protected override void initialize()
        {
            palette = Resources.Load<PicrossPalette>("Palette");

            solution = GetComponent<SolutionImageSystem>();
            exploration = GetComponent<ExplorationSystem>();
            gameboard = GetComponent<GameboardSystem>();

            // Painting waits for the first update, so the tiles built in
            // GameboardSystem.postInitialize exist when they are looked up.
            GameEvents.OnFirstUpdate += prepareLayer;
            GameEvents.OnLayerModified += prepareLayer;
            GameEvents.OnLevelCompleted += prepareLayer;
            GameEvents.OnTileHidden += prepareTile;
        }

        protected override void destructor()
        {
            GameEvents.OnFirstUpdate -= prepareLayer;
            GameEvents.OnLayerModified -= prepareLayer;
            GameEvents.OnLevelCompleted -= prepareLayer;
            GameEvents.OnTileHidden -= prepareTile;
        }

        private void prepareLayer()
        {
            int layer = LayerSystem.SelectedLayer;
            for (int x = 0; x < Const.BOARD_WIDTH; x++)
            {
                for (int y = 0; y < Const.BOARD_HEIGHT; y++)
                {
                    initTile(x, y, layer);
                }
            }
        }

        private void prepareTile()
        {
            int layer = LayerSystem.SelectedLayer;
            Vector2 pos = TileExploreAnimationSystem.HiddenPosition;

            initTile((int)pos.x, (int)pos.y, layer);
        }

        private void initTile(int x, int y, int layer)
        {
            // Revealed tiles take priority over the explored check. A tile on the selected layer
            // shows full in its solution colour with a border, while a tile from another layer
            // shows the locked sprite tinted with its own colour.
            if (exploration.isRevealed(x, y))
            {
                int? tileLayer = solution.getPixelLayer(x, y);
                Color? tileColor = solution.getPixelColor(x, y);

                if (tileLayer == layer && tileLayer != null)
                {
                    gameboard.setTileSprite(x, y, palette.fullSprite);
                    gameboard.setTileColor(x, y, (Color) tileColor);
                    gameboard.setBorderVisibility(x, y, true);
                }
                else
                {
                    gameboard.setTileSprite(x, y, palette.lockedSprite);
                    gameboard.setTileColor(x, y, (Color)tileColor);
                    gameboard.setBorderVisibility(x, y, false);
                }
            }
            else if (exploration.isExplored(x, y, layer))
            {
                // Explored on this layer but not revealed: the crossed mark in the palette's
                // crossed colour, without a border.
                gameboard.setTileSprite(x, y, palette.crossedSprite);
                gameboard.setTileColor(x, y, palette.crossedColor);
                gameboard.setBorderVisibility(x, y, false);
            }
            else
            {
                // Untouched tiles reset to the empty sprite in white, so a repaint clears any
                // earlier look.
                gameboard.setTileSprite(x, y, palette.emptySprite);
                gameboard.setTileColor(x, y, new Color(1, 1, 1));
                gameboard.setBorderVisibility(x, y, false);
            }
        }
    }
}
