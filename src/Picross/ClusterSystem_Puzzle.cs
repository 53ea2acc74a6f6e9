/*
 * Splits the puzzle into clusters: maximal runs of consecutive cells in one row or column whose
 * cell belongs to a given colour layer. The solution's clusters are built once in postInitialize
 * from SolutionImageSystem. The player's clusters are rebuilt on demand by
 * calculateMarkedClusters, from cells that ExplorationSystem_Puzzle reports as MARKED_FULL on that
 * layer. Both lists are filled in the same order (layer, then rows, then columns, each line
 * scanned from index 0 up), which lets isClusterSepareted compare them entry by entry for one
 * line.
 */
using System.Collections.Generic;

namespace Picross
{
    public class ClusterSystem_Puzzle : BaseSystem
    {
        /// <summary>
        /// One run within a line. positionIndex is the row number for row runs and the column
        /// number for column runs. startingIndex and endingIndex are inclusive cell indices along
        /// the line, and clusterIndex counts the runs of the same line and layer from 0.
        /// </summary>
        public class Cluster
        {
            public int positionIndex;
            public bool isColumn;
            public int layer;

            public int clusterIndex;
            public int startingIndex;
            public int endingIndex;
            public int clusterSize;

            public Cluster(int positionIndex, bool isColumn, int layer, int clusterIndex, int startingIndex, int endingIndex)
            {
                this.positionIndex = positionIndex;
                this.isColumn = isColumn;
                this.layer = layer;

                this.clusterIndex = clusterIndex;
                this.startingIndex = startingIndex;
                this.endingIndex = endingIndex;
                // The bounds are inclusive, so a run from 3 to 5 has size 3 and a single cell has
                // size 1.
                this.clusterSize = endingIndex - startingIndex + 1;
            }
        }

        private List<Cluster> clusters;
        private List<Cluster> markedClusters;

        private SolutionImageSystem solution;
        private ExplorationSystem_Puzzle exploration;

        /// <summary>
        /// Reads the image loaded in SolutionImageSystem.initialize, which therefore has to have
        /// run before this.
        /// </summary>
        protected override void postInitialize()
        {
            clusters = new List<Cluster>();
            markedClusters = new List<Cluster>();

            solution = GetComponent<SolutionImageSystem>();
            exploration = GetComponent<ExplorationSystem_Puzzle>();

            for (int i = 0; i < solution.getLayerCount(); i++)
            {
                for (int j = 0; j < Const.BOARD_HEIGHT; j++)
                    addRowClusters(j, i);

                for (int j = 0; j < Const.BOARD_WIDTH; j++)
                    addColumnClusters(j, i);
            }
        }

        /// <summary>
        /// Returns the internal list itself, so changes made by a caller alter this system's
        /// solution clusters.
        /// </summary>
        public List<Cluster> getAllClusters()
        {
            return clusters;
        }

        /// <summary>
        /// Scans one row from left to right. A run opens at the first cell of this layer and closes
        /// at the first cell that is empty or of another layer. Example with width 5 and layer 0 at
        /// columns 1, 2 and 4: cluster 0 spans 1..2 (size 2) and cluster 1 spans 4..4 (size 1).
        /// </summary>
        private void addRowClusters(int row, int layer)
        {
            bool readingCluster = false;

            int clusterStarting = 0;
            int clusterIndex = 0;

            for(int column = 0; column < Const.BOARD_WIDTH; column++)
            {
                int? pixel = solution.getPixelLayer(column, row);

                bool isPixelFull = false;
                if (pixel != null && pixel.Value == layer)
                    isPixelFull = true;

                if(isPixelFull)
                {
                    if(!readingCluster)
                    {
                        readingCluster = true;
                        clusterStarting = column;
                    }
                }
                else
                {
                    if(readingCluster)
                    {
                        readingCluster = false;
                        Cluster cluster = new Cluster(row, false, layer, clusterIndex, clusterStarting, column-1);
                        clusters.Add(cluster);

                        clusterIndex++;
                    }
                }
            }

            // A run that reaches the last column has no following cell to close it, so it is
            // flushed here. In the example above, the run at column 4 is added by this branch.
            if(readingCluster)
            {
                Cluster cluster = new Cluster(row, false, layer, clusterIndex, clusterStarting, Const.BOARD_WIDTH - 1);
                clusters.Add(cluster);
            }
        }

        /// <summary>
        /// Same scan as addRowClusters, but down a column, with the row number as the index along
        /// the line.
        /// </summary>
        private void addColumnClusters(int column, int layer)
        {
            bool readingCluster = false;

            int clusterStarting = 0;
            int clusterIndex = 0;

            for (int row = 0; row < Const.BOARD_HEIGHT; row++)
            {
                int? pixel = solution.getPixelLayer(column, row);

                bool isPixelFull = false;
                if (pixel != null && pixel.Value == layer)
                    isPixelFull = true;

                if (isPixelFull)
                {
                    if (!readingCluster)
                    {
                        readingCluster = true;
                        clusterStarting = row;
                    }
                }
                else
                {
                    if (readingCluster)
                    {
                        readingCluster = false;
                        Cluster cluster = new Cluster(column, true, layer, clusterIndex, clusterStarting, row-1);
                        clusters.Add(cluster);

                        clusterIndex++;
                    }
                }
            }

            if (readingCluster)
            {
                Cluster cluster = new Cluster(column, true, layer, clusterIndex, clusterStarting, Const.BOARD_HEIGHT - 1);
                clusters.Add(cluster);
            }
        }

        /// <summary>
        /// Must be called after the player's marks change and before isClusterSepareted, which
        /// otherwise compares against stale marks. The loop order matches postInitialize so that
        /// both lists line up.
        /// </summary>
        public void calculateMarkedClusters()
        {
            markedClusters.Clear();

            for (int i = 0; i < solution.getLayerCount(); i++)
            {
                for (int j = 0; j < Const.BOARD_HEIGHT; j++)
                    addRowMarkedClusters(j, i);

                for (int j = 0; j < Const.BOARD_WIDTH; j++)
                    addColumnMarkedClusters(j, i);
            }
        }

        /// <summary>
        /// Same run detection as addRowClusters, but a cell counts only when its explored state for
        /// this layer is MARKED_FULL.
        /// </summary>
        private void addRowMarkedClusters(int row, int layer)
        {
            bool readingCluster = false;

            int clusterStarting = 0;
            int clusterIndex = 0;

            for (int column = 0; column < Const.BOARD_WIDTH; column++)
            {
                ExplorationSystem_Puzzle.ExploredState state = exploration.getExploredStatus(column, row, layer);

                if (state == ExplorationSystem_Puzzle.ExploredState.MARKED_FULL)
                {
                    if (!readingCluster)
                    {
                        readingCluster = true;
                        clusterStarting = column;
                    }
                }
                else
                {
                    if (readingCluster)
                    {
                        readingCluster = false;
                        Cluster cluster = new Cluster(row, false, layer, clusterIndex, clusterStarting, column - 1);
                        markedClusters.Add(cluster);

                        clusterIndex++;
                    }
                }
            }

            if (readingCluster)
            {
                Cluster cluster = new Cluster(row, false, layer, clusterIndex, clusterStarting, Const.BOARD_WIDTH - 1);
                markedClusters.Add(cluster);
            }
        }

        private void addColumnMarkedClusters(int column, int layer)
        {
            bool readingCluster = false;

            int clusterStarting = 0;
            int clusterIndex = 0;

            for (int row = 0; row < Const.BOARD_HEIGHT; row++)
            {
                ExplorationSystem_Puzzle.ExploredState state = exploration.getExploredStatus(column, row, layer);

                if (state == ExplorationSystem_Puzzle.ExploredState.MARKED_FULL)
                {
                    if (!readingCluster)
                    {
                        readingCluster = true;
                        clusterStarting = row;
                    }
                }
                else
                {
                    if (readingCluster)
                    {
                        readingCluster = false;
                        Cluster cluster = new Cluster(column, true, layer, clusterIndex, clusterStarting, row - 1);
                        markedClusters.Add(cluster);

                        clusterIndex++;
                    }
                }
            }

            if (readingCluster)
            {
                Cluster cluster = new Cluster(column, true, layer, clusterIndex, clusterStarting, Const.BOARD_HEIGHT - 1);
                markedClusters.Add(cluster);
            }
        }

        /// <summary>
        /// True when the cluster's line has as many marked runs as solution runs on that layer, and
        /// each pair, matched by position in the list, has equal size. Only counts and sizes are
        /// compared, not start positions. Example: solution sizes 2 and 1 with marked sizes 2 and 1
        /// give true; a single marked run of 3 fails the count check.
        /// </summary>
        public bool isClusterSepareted(Cluster cluster)
        {
            List<Cluster> sameMarkedClusters = markedClusters.FindAll(match => match.positionIndex == cluster.positionIndex
                                                                        && match.isColumn == cluster.isColumn
                                                                        && match.layer == cluster.layer);

            List<Cluster> sameClusters = clusters.FindAll(match => match.positionIndex == cluster.positionIndex
                                                                        && match.isColumn == cluster.isColumn
                                                                        && match.layer == cluster.layer);

            // Checking the counts first also keeps the index loop below within the bounds of both
            // lists.
            if (sameMarkedClusters.Count != sameClusters.Count)
                return false;

            bool sizeCorrectness = true;
            for(int i=0;i<sameClusters.Count;i++)
            {
                if (sameMarkedClusters[i].clusterSize != sameClusters[i].clusterSize)
                    sizeCorrectness = false;
            }

            if (sizeCorrectness)
                return true;

            return false;
        }
    }
}
