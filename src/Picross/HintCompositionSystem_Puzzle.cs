/*
 * Builds the number hints for the selected layer from ClusterSystem_Puzzle's clusters.
 * composeNumberHints runs on OnHintsInvalidated, or when OnLayerModified reports a layer other
 * than the last one composed. It clears HintSystem, adds one text per cluster of the active layer,
 * then fires OnHintsComposed. Switching layers, quitting and completing the level only fade the
 * hints. Screen positions come from the main camera, moved back to the position captured at
 * initialize before each projection.
 */
using UnityEngine;

namespace Picross
{
    public class HintCompositionSystem_Puzzle : BaseSystem
    {
        /// <summary>
        /// Last composed layer; starts at 0, so a modification while layer 0 is selected composes
        /// nothing until hints are invalidated.
        /// </summary>
        private int activeLayer;
        private HintSystem hints;
        private Color layerColor;
        private PicrossPalette palette;
        private SolutionImageSystem solution;
        private ExplorationSystem exploration;
        private ClusterSystem_Puzzle clusters;

        private Vector3 oreginalCameraPosition;

        public HintCompositionSystem_Puzzle()
        {
        }

        override protected void initialize()
        {
            // Captured once; showHintText restores it before projecting, so later camera moves do
            // not shift hint positions.
            oreginalCameraPosition = Camera.main.transform.position;

            hints = GetComponent<HintSystem>();
            clusters = GetComponent<ClusterSystem_Puzzle>();
            solution = GetComponent<SolutionImageSystem>();
            exploration = GetComponent<ExplorationSystem>();
            palette = Resources.Load<PicrossPalette>("Palette");

            GameEvents.OnHintsInvalidated += composeNumberHints;
            GameEvents.OnLayerModified += checkLayerChange;
            GameEvents.OnLayerSwitched += layerSwitched;
            GameEvents.OnLevelQuiting += layerSwitched;
            GameEvents.OnLevelCompleted += layerSwitched;
        }

        override protected void destructor()
        {
            GameEvents.OnHintsInvalidated -= composeNumberHints;
            GameEvents.OnLayerModified -= checkLayerChange;
            GameEvents.OnLayerSwitched -= layerSwitched;
            GameEvents.OnLevelQuiting -= layerSwitched;
            GameEvents.OnLevelCompleted -= layerSwitched;
        }

        private void checkLayerChange()
        {
            int layer = LayerSystem.SelectedLayer;
            if (layer != activeLayer)
            {
                composeNumberHints();
            }
        }

        private void layerSwitched()
        {
            hints.fadeHints();
        }

        private void composeNumberHints()
        {
            activeLayer = LayerSystem.SelectedLayer;
            layerColor = solution.getLayerColor(activeLayer);

            // Removing everything first keeps hints from being duplicated on recomposition.
            hints.removeAllHints();
            composeClusterHints();

            GameEvents.fireHintsComposed();
        }

        private void composeClusterHints()
        {
            foreach (ClusterSystem_Puzzle.Cluster cluster in clusters.getAllClusters())
            {
                if (cluster.layer != activeLayer)
                {
                    continue;
                }
                // positionIndex is the row or column; clusterIndex is the cluster's order within
                // that line.
                showHintText(cluster.clusterSize, cluster.clusterIndex, cluster.positionIndex, cluster.isColumn);
            }
        }

        private void showHintText(int clusterSize, int clusterIndex, int positionIndex, bool column)
        {
            Camera.main.transform.position = oreginalCameraPosition;
            Vector3 roughPosition;
            if (column)
            {
                // Column hints sit above the board at world y 8; the x offset centres the index,
                // e.g. with BOARD_WIDTH 20, column 0 maps to x -10 (integer division).
                roughPosition = Camera.main.WorldToScreenPoint(new Vector3(positionIndex - Const.BOARD_WIDTH / 2, 8, 0));
            }
            else
            {
                // Row hints sit at world x 10 with y centred, e.g. with BOARD_HEIGHT 20, row 5
                // maps to y -5.
                roughPosition = Camera.main.WorldToScreenPoint(new Vector3(10, positionIndex - Const.BOARD_HEIGHT / 2, 0));
            }

            // Spacing in pixels per world unit: screen height over the view's world height, with
            // different divisors for rows and columns.
            float rowIndent = Screen.height / (Camera.main.orthographicSize * 2) / 1.6f;
            float colIndent = Screen.height / (Camera.main.orthographicSize * 2) / 1.5f;

            Vector3 position;
            if (column)
            {
                // Column hints stack upward, colIndent pixels per cluster index above the first.
                position = new Vector3(roughPosition.x, roughPosition.y + clusterIndex * colIndent, 0);
            }
            else
            {
                // Row hints extend rightward, rowIndent pixels per cluster index.
                position = new Vector3(roughPosition.x + clusterIndex * rowIndent, roughPosition.y, 0);
            }

            // Keeps the layer's RGB but forces full opacity.
            Color currentColor = new Color(layerColor.r, layerColor.g, layerColor.b, 1);
            // positionIndex, column and clusterIndex identify the hint later for addCross and
            // removeCross.
            hints.addHint(clusterSize + "", position, currentColor, positionIndex, column, clusterIndex);
        }
    }
}
