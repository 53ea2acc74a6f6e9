/*
 * Tracks what is known or marked about each board cell, with a separate state grid for every
 * solution layer. It also records which layer each filled cell was claimed for. postInitialize
 * builds one grid per layer and pre-crosses every row and column that holds no pixel of that
 * layer's colour. Each OnTileSolved event reads the selected layer, solved position and selected
 * button published by other systems, updates the grids, then fires OnTileExplored. Marking a cell
 * full reserves it on every layer, while clearing a full mark resets all layers and re-applies the
 * empty-line crossing for that one cell.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
    public class ExplorationSystem_Puzzle : BaseSystem
    {
        /// <summary>
        /// Button codes compared with TileSelectionSystem.SelectedButton; SolverSystem_Puzzle uses
        /// the same 1 and 0.
        /// </summary>
        private const int FULL_BUTTON = 1;
        private const int EMPTY_BUTTON = 0;

        /// <summary>
        /// EXPLORED_EMPTY is set automatically for cells in lines with no pixel of the layer,
        /// RESERVED marks a cell filled on another layer, and the MARKED states hold the player's
        /// own marks.
        /// </summary>
        public enum ExploredState { NOT_EXPLORED, EXPLORED_EMPTY, RESERVED, MARKED_FULL, MARKED_EMPTY }

        /// <summary>
        /// One grid per solution layer, indexed [x, y], with x below BOARD_WIDTH and y below
        /// BOARD_HEIGHT.
        /// </summary>
        private class LayerExplorationState
        {
            public ExploredState[,] explored = new ExploredState[Const.BOARD_WIDTH, Const.BOARD_HEIGHT];
            public int[,] exploredLayers = new int[Const.BOARD_WIDTH, Const.BOARD_HEIGHT];

            public LayerExplorationState()
            {
                for (int i = 0; i < Const.BOARD_WIDTH; i++)
                {
                    for (int j = 0; j < Const.BOARD_HEIGHT; j++)
                    {
                        // Written explicitly, though NOT_EXPLORED is the first enum member and
                        // therefore already the default.
                        explored[i, j] = ExploredState.NOT_EXPLORED;
                    }
                }
            }
        };

        /// <summary>
        /// Board-wide layer index a cell was last marked full on; every cell starts at 0
        /// (EMPTY_BUTTON) and keeps its value after unmarking.
        /// </summary>
        private int[,] exploredLayers;

        private List<LayerExplorationState> layers;
        private SolutionImageSystem solution;

        public ExplorationSystem_Puzzle()
        {
        }

        override protected void initialize()
        {
            exploredLayers = new int[Const.BOARD_WIDTH, Const.BOARD_HEIGHT];
            for (int i = 0; i < Const.BOARD_WIDTH; i++)
            {
                for (int j = 0; j < Const.BOARD_HEIGHT; j++)
                {
                    exploredLayers[i, j] = EMPTY_BUTTON;
                }
            }
            // Subscribed here and removed in destructor, so the handler is attached once per
            // lifetime.
            GameEvents.OnTileSolved += onTileSolved;
        }

        override protected void destructor()
        {
            GameEvents.OnTileSolved -= onTileSolved;
        }

        override protected void postInitialize()
        {
            // The grids must exist before any onTileSolved call indexes them, and their count
            // follows the solution's layer count.
            layers = new List<LayerExplorationState>();
            solution = GetComponent<SolutionImageSystem>();
            for (int i = 0; i < solution.getLayerCount(); i++)
            {
                LayerExplorationState state = new LayerExplorationState();
                layers.Add(state);
            }
            exploreEmptyRowsAndColumns();
        }

        private void onTileSolved()
        {
            // With the chisel active, the solved tile is cleared instead of marked, whatever
            // button was used.
            if (systems.getFlag(Systems.Flag.CHISEL_IS_ACTIVATED))
            {
                unmarkTile();
                return;
            }

            int activeLayer = LayerSystem.SelectedLayer;
            Vector2 pos = SolverSystem_Puzzle.SolvedPosition;
            int x = (int)pos.x;
            int y = (int)pos.y;
            int solvedButton = TileSelectionSystem.SelectedButton;

            // Example: a cell marked full on layer 1 is then marked empty; all layers reset to
            // NOT_EXPLORED, layers whose row or column is empty get re-crossed, then the active
            // layer becomes MARKED_EMPTY.
            if (solvedButton == EMPTY_BUTTON) 
            {
                // If was marked full, then the tile was part of empty clusters
                if (layers[activeLayer].explored[x, y] == ExploredState.MARKED_FULL)
                {
                    setExplorationStatusOnAllLayers(ExploredState.NOT_EXPLORED, x, y);
                    exploreIfPartOfEmptyRowOrColumn(x, y);
                }
                // Overwrites, on the active layer only, any EXPLORED_EMPTY just written by
                // exploreIfPartOfEmptyRowOrColumn.
                layers[activeLayer].explored[x, y] = ExploredState.MARKED_EMPTY;
            }
            if (solvedButton == FULL_BUTTON)
            {
                // Order matters: all layers become RESERVED first, then the active layer is
                // overwritten with MARKED_FULL, so only the other layers see the lock.
                setExplorationStatusOnAllLayers(ExploredState.RESERVED, x, y);
                layers[activeLayer].explored[x, y] = ExploredState.MARKED_FULL;
                exploredLayers[x, y] = activeLayer;
            }

            // Fired after both paths, including when the button matches neither code.
            GameEvents.fireTileExplored();
        }

        private void unmarkTile()
        {
            int activeLayer = LayerSystem.SelectedLayer;
            Vector2 pos = SolverSystem_Puzzle.SolvedPosition;
            int x = (int)pos.x;
            int y = (int)pos.y;

            // If was marked full, then the tile was part of empty clusters
            if (layers[activeLayer].explored[x, y] == ExploredState.MARKED_FULL)
            {
                setExplorationStatusOnAllLayers(ExploredState.NOT_EXPLORED, x, y);
                exploreIfPartOfEmptyRowOrColumn(x, y);
            }

            layers[activeLayer].explored[x, y] = ExploredState.NOT_EXPLORED;

            GameEvents.fireTileExplored();
        }

        /// <summary>
        /// True for EXPLORED_EMPTY, MARKED_EMPTY and RESERVED; false for NOT_EXPLORED and
        /// MARKED_FULL.
        /// </summary>
        public bool isSeparated(int x, int y, int layer)
        {
            bool isExploredEmpty = getExploredStatus(x, y, layer) == ExploredState.EXPLORED_EMPTY;
            bool isMarkedEmpty = getExploredStatus(x, y, layer) == ExploredState.MARKED_EMPTY;  
            bool isReserved = getExploredStatus(x, y, layer) == ExploredState.RESERVED;
            return isExploredEmpty || isMarkedEmpty || isReserved;
        }

        public ExploredState getExploredStatus(int x, int y, int layer)
        {
            return layers[layer].explored[x, y];
        }

        /// <summary>
        /// Returns 0 for a cell never marked full.
        /// </summary>
        public int getExploredLayer(int x, int y)
        {
            return exploredLayers[x, y];
        }

        private void setExplorationStatusOnAllLayers(ExploredState status, int x, int y)
        {
            foreach(LayerExplorationState layer in layers)
            {
                layer.explored[x, y] = status;
            }
        }

        /// <summary>
        /// Per-cell repeat of the start-up crossing, used after a full mark is removed.
        /// </summary>
        private void exploreIfPartOfEmptyRowOrColumn(int x, int y)
        {
            for (int layer = 0; layer < solution.getLayerCount(); layer++)
            {
                if (isColumnEmpty(x, layer) || isRowEmpty(y, layer))
                {
                    layers[layer].explored[x, y] = ExploredState.EXPLORED_EMPTY;
                }
            }
        }

        /// <summary>
        /// Columns and rows write the same state, so their order does not change the result.
        /// </summary>
        private void exploreEmptyRowsAndColumns()
        {
            for (int layer = 0; layer < solution.getLayerCount(); layer++)
            {
                for (int i = 0; i < Const.BOARD_WIDTH; i++)
                {
                    exploreEmptyColumn(i, layer);
                }
                for (int j = 0; j < Const.BOARD_HEIGHT; j++)
                {
                    exploreEmptyRow(j, layer);
                }
            }
        }

        private void exploreEmptyColumn(int x, int layer)
        {
            if (!isColumnEmpty(x, layer))
            {
                return;
            }

            for (int y = 0; y < Const.BOARD_HEIGHT; y++)
            {
                layers[layer].explored[x, y] = ExploredState.EXPLORED_EMPTY;
            }
        }

        /// <summary>
        /// A column is empty for a layer when no pixel in it equals the layer colour; null pixels
        /// are skipped. For example, pixels red, null, blue against a green layer give true.
        /// </summary>
        private bool isColumnEmpty(int x, int layer)
        {
            Color layerColor = solution.getLayerColor(layer);
            bool empty = true;
            for (int j = 0; j < Const.BOARD_HEIGHT; j++)
            {
                Color? color = solution.getPixelColor(x, j);
                if (!color.HasValue)
                {
                    continue;
                }

                if (layerColor == color)
                {
                    empty = false;
                }
            }
            return empty;
        }

        private void exploreEmptyRow(int y, int layer)
        {
            if (!isRowEmpty(y, layer))
            {
                return;
            }

            for (int x = 0; x < Const.BOARD_WIDTH; x++)
            {
                layers[layer].explored[x, y] = ExploredState.EXPLORED_EMPTY;
            }
        }

        /// <summary>
        /// Mirror of isColumnEmpty along a row.
        /// </summary>
        private bool isRowEmpty(int y, int layer)
        {
            bool empty = true;
            Color layerColor = solution.getLayerColor(layer);
            for (int i = 0; i < Const.BOARD_WIDTH; i++)
            {
                Color? color = solution.getPixelColor(i, y);
                if (!color.HasValue)
                {
                    continue;
                }

                if (layerColor == color)
                {
                    empty = false;
                }
            }
            return empty;
        }
    }
}
