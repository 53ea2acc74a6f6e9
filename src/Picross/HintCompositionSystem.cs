using UnityEngine;

using Random = UnityEngine.Random;

namespace Picross
{
    /**
    * This system is responsible for composing all hints that are shown when
    * solving a picross puzzle.
    */
    public class HintCompositionSystem : BaseSystem
    {
        /** used to compose hint that is related to the selected layer **/
        private int activeLayer;

        /** references to easily acces other systems **/
        private HintSystem hints;

        /** used to easily fetch solution images **/
        private UnityEngine.Color layerColor;
        private PicrossPalette palette;
        private SolutionImageSystem solution;
        private ExplorationSystem exploration;
        private ClusterSystem clusters;

        /** used to compensate camera.ScreenToWorldPoint() function's underlying bugs **/
        private Vector3 oreginalCameraPosition;

        /* Constructor : Initializes all objects and data */
        public HintCompositionSystem()
        {
        }

        /** initialize object (happens once) **/
        protected override void initialize()
        {
            // The camera position is captured once here and written back before every hint is
            // placed, so world-to-screen conversions always use this starting position.
            oreginalCameraPosition = Camera.main.transform.position;

            hints = GetComponent<HintSystem>();
            solution = GetComponent<SolutionImageSystem>();
            exploration = GetComponent<ExplorationSystem>();
            clusters = GetComponent<ClusterSystem>();
            palette = Resources.Load<PicrossPalette>("Palette");

            // register for necessary events
            GameEvents.OnHintsInvalidated += composeNumberHints;
            // Switching layer, quitting and completing the level all only shrink the current
            // hints; they are removed when the next composition calls removeAllHints.
            GameEvents.OnLayerSwitched += layerSwitched;
            GameEvents.OnLevelQuiting += layerSwitched;
            GameEvents.OnLevelCompleted += layerSwitched;
        }

        /** destructor (happens once) **/
        protected override void destructor()
        {
            GameEvents.OnHintsInvalidated -= composeNumberHints;
            GameEvents.OnLayerSwitched -= layerSwitched;
            GameEvents.OnLevelQuiting -= layerSwitched;
            GameEvents.OnLevelCompleted -= layerSwitched;
        }

        /** callback when layer switched **/
        private void layerSwitched()
        {
            hints.fadeHints();
        }

        /** called to compose numberic hints */
        private void composeNumberHints()
        {
            // The layer is read at composition time, so hints always match the layer selected when
            // OnHintsInvalidated fired.
            activeLayer = LayerSystem.SelectedLayer;
            layerColor = solution.getLayerColor(activeLayer);

            // remove all existing hints
            hints.removeAllHints();

            // put up the new set of hints
            composeClusterHints();

            // HintCrossingSystem listens for this event and rebuilds its crossed list, so it must
            // fire after all hints exist or no cross can find its hint.
            GameEvents.fireHintsComposed();
        }

        /** called to iterate trough all clusters and compose hints **/
        private void composeClusterHints() {
            // Clusters of other layers are skipped; only the active layer gets hints.
            foreach (ClusterSystem.Cluster cluster in clusters.getAllClusters()) {
                if (cluster.layer != activeLayer)
                    continue;

                showHintText(cluster.clusterSize,
                    cluster.clusterIndex,
                    cluster.positionIndex,
                    cluster.isColumn);
            }
        }

        /* convert a cluster to a HintText and add it to active hints. */
        private void showHintText(int clusterSize, int clusterIndex,
            int positionIndex, bool column) {
            // compesate a possible bug introduced by Camera.ScreenToWorldPoint() function.
            Camera.main.transform.position = oreginalCameraPosition;

            // calculate initial cursor position.
            Vector3 cursor;
            // Grid coordinates are shifted into world space: column hints sit above the grid at
            // world y 8, row hints to its right at world x 10. For example column 3 maps to world
            // x -7.
            if (column == true)
                cursor = Camera.main.WorldToScreenPoint(
                    new Vector3(positionIndex - 10, 8, 0));
            else
                cursor = Camera.main.WorldToScreenPoint(
                    new Vector3(10, positionIndex - 7, 0));

            // calculate indent between two hints of the same row or column.
            // keep in mind Resolution Independency stuff.
            float rowIndent = (Screen.height /
                (Camera.main.orthographicSize * 2)) / (1.6f);

            // The indent is a fraction of one world unit in pixels; with a screen height of 1080
            // and orthographic size 6, one unit is 90 pixels, so columns step 60 pixels and rows
            // 56.25.
            float colIndent = (Screen.height /
                (Camera.main.orthographicSize * 2)) / (1.5f);

            // calculate hint position
            Vector3 position;
            // The explored result is computed but not used in placing or coloring the hint.
            bool explored = false;
            if (column == true) {
                explored = exploration.isColumnExplored(positionIndex, activeLayer);
                position = new Vector3(cursor.x,
                    cursor.y + (clusterIndex * colIndent), 0);
            }
            else {
                explored = exploration.isRowExplored(positionIndex, activeLayer);
                position = new Vector3(cursor.x + (clusterIndex * rowIndent),
                    cursor.y, 0);
            }

            // calculate hint color
            Color color = new Color(layerColor.r,
                layerColor.g, layerColor.b, 1);

            // The hint is keyed by line index, orientation and cluster index; addCross and
            // removeCross look it up by the same three values.
            this.hints.addHint(clusterSize + string.Empty, position,
                color, positionIndex, column, clusterIndex);
        }
    }
}
