using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
    /**
    * This system is responcible for crossing hints when the group they describe is divided.
    */
    public class HintCrossingSystem : BaseSystem
    {
        /* Simple class to store infromation about crossed hints. */
        private class Crossed {
            public int positionIndex;
            public bool column;
            public int clusterIndex;

            /// <summary>
            /// Identifies one hint by line, orientation and position within the line.
            /// </summary>
            public Crossed(int positionIndex, bool column, int clusterIndex) {
                this.positionIndex = positionIndex;
                this.column = column;
                this.clusterIndex = clusterIndex;
            }
        }

        /* used to corss hints in requested layer only. */
        private int currentLayer;

        /* used to make sure that hints are not crossed more than once */
        private List<Crossed> alreadyCrossed;

        /* references to the required systems */
        private ExplorationSystem exploration;
        private HintSystem hints;
        private ClusterSystem clusters;


        /* constructor: initializes all objects and data */
        public HintCrossingSystem()
        {

        }

        /** initialize object (happens once) **/
        protected override void initialize()
        {
            // allocate resources
            alreadyCrossed = new List<Crossed>();

            // fetch other components
            exploration = GetComponent<ExplorationSystem>();
            clusters = GetComponent<ClusterSystem>();
            hints = GetComponent<HintSystem>();

            // register for necessary events
            GameEvents.OnHintsComposed += onHintsComposed;
            GameEvents.OnTileSolvingFinish += onSolvingFinish;
            GameEvents.OnTileRevealingFinish += onSolvingFinish;
        }

        /** destructor (happens once) **/
        protected override void destructor()
        {
            GameEvents.OnHintsComposed -= onHintsComposed;
            GameEvents.OnTileSolvingFinish -= onSolvingFinish;
            GameEvents.OnTileRevealingFinish -= onSolvingFinish;
        }

        /* called when all hints are updated */
        private void onHintsComposed()
        {
            currentLayer = LayerSystem.SelectedLayer;

            // A fresh composition replaces every hint object, so the record of crossed hints must
            // be cleared before crossing again.
            alreadyCrossed.Clear();
            crossSeparatedHints();
        }

        /* called after a tile has been solved or revealed */
        private void onSolvingFinish()
        {
            // if game is over - leave all hints uncrossed
            if (systems.getFlag(Systems.Flag.GAME_FINISHED))
                return;

            // Runs after every solved or revealed tile; already crossed hints are skipped so each
            // hint gets at most one cross object.
            crossSeparatedHints();
        }

        /* called to iterate trough all hints and cross the ones related to
         separated cluster groups. */
        private void crossSeparatedHints() {
            foreach (ClusterSystem.Cluster cluster in clusters.getAllClusters()) {
                if (cluster.layer != currentLayer)
                    continue;
                
                // if cluster is already crossed - skip it.
                Crossed crossedHint = alreadyCrossed.Find(myItem => myItem.positionIndex == cluster.positionIndex
                    && myItem.column == cluster.isColumn
                    && myItem.clusterIndex == cluster.clusterIndex);
                // Without this check addCross would fetch another pooled cross for the same hint
                // each time a tile finishes.
                if (crossedHint != null)
                    continue;
                
                // Only separated clusters are crossed; a cross is never removed here once added.
                if (clusters.isClusterSepareted(cluster)) {
                    this.hints.addCross(cluster.positionIndex, cluster.isColumn, 
                        cluster.clusterIndex);

                    alreadyCrossed.Add(new Crossed(cluster.positionIndex,
                        cluster.isColumn,
                        cluster.clusterIndex));
                }
            }
        }
    }
}
