/*
 * Crosses out hints whose clusters ClusterSystem_Puzzle reports as separated, and removes the
 * cross when that stops being true. alreadyCrossed mirrors the crosses drawn for the current
 * layer, so each one is added or removed only once. The list is emptied whenever hints are
 * recomposed. Otherwise it is re-checked after every tile solving or revealing finish, unless the
 * game has finished.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
    public class HintCrossingSystem_Puzzle : BaseSystem
    {
        /// <summary>
        /// Key of a drawn cross: line index, orientation and cluster order.
        /// </summary>
        private class Crossed
        {
            public int positionIndex;
            public bool column;
            public int clusterIndex;

            public Crossed(int positionIndex, bool column, int clusterIndex)
            {
                this.positionIndex = positionIndex;
                this.column = column;
                this.clusterIndex = clusterIndex;
            }
        }

        private int currentLayer;
        private List<Crossed> alreadyCrossed;
        private ExplorationSystem exploration;
        private HintSystem hints;
        private ClusterSystem_Puzzle clusters;

        public HintCrossingSystem_Puzzle()
        {
        }

        override protected void initialize()
        {
            alreadyCrossed = new List<Crossed>();
            exploration = GetComponent<ExplorationSystem>();
            clusters = GetComponent<ClusterSystem_Puzzle>();
            hints = GetComponent<HintSystem>();

            GameEvents.OnHintsComposed += onHintsComposed;
            GameEvents.OnTileSolvingFinish += onSolvingFinish;
            GameEvents.OnTileRevealingFinish += onSolvingFinish;
        }

        override protected void destructor()
        {
            GameEvents.OnHintsComposed -= onHintsComposed;
            GameEvents.OnTileSolvingFinish -= onSolvingFinish;
            GameEvents.OnTileRevealingFinish -= onSolvingFinish;
        }

        private void onHintsComposed()
        {
            currentLayer = LayerSystem.SelectedLayer;
            // Composition has just replaced all hints, so the list is emptied and every separated
            // cluster gets crossed afresh.
            alreadyCrossed.Clear();
            crossSeparatedHints();
        }

        private void onSolvingFinish()
        {
            // After completion, crosses are left as they are.
            if (systems.getFlag(Systems.Flag.GAME_FINISHED))
            {
                return;
            }

            currentLayer = LayerSystem.SelectedLayer;
            crossSeparatedHints();
        }

        private void crossSeparatedHints()
        {
            // Recalculated before reading, so separation reflects the latest marks.
            clusters.calculateMarkedClusters();
            foreach (ClusterSystem_Puzzle.Cluster cluster in clusters.getAllClusters())
            {
                if (cluster.layer != currentLayer)
                {
                    continue;
                }

                // Linear search on the three keys; null when this cluster has no cross.
                Crossed crossedHint = alreadyCrossed.Find(
                    myItem => myItem.positionIndex == cluster.positionIndex &&
                        myItem.column == cluster.isColumn &&
                        myItem.clusterIndex == cluster.clusterIndex);

                if (clusters.isClusterSepareted(cluster))
                {
                    // Already crossed, so addCross is not repeated.
                    if (crossedHint != null)
                    {
                        continue;
                    }

                    hints.addCross(cluster.positionIndex, cluster.isColumn, cluster.clusterIndex);
                    alreadyCrossed.Add(new Crossed(cluster.positionIndex, cluster.isColumn, cluster.clusterIndex));
                }
                else
                {
                    // A cross is removed only if one was drawn.
                    if (crossedHint != null)
                    {
                        hints.removeCross(cluster.positionIndex, cluster.isColumn, cluster.clusterIndex);
                        alreadyCrossed.Remove(crossedHint);
                    }
                }
            }
        }
    }
}
