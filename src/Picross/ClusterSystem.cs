/*
 * Finds every run of consecutive pixels belonging to one layer in each row and column of the
 * solution image, and answers whether a run is cut off from a board edge by explored or revealed
 * tiles. postInitialize builds the cluster list once from SolutionImageSystem, so that system must
 * already hold the image at that point. isClusterSepareted reads live state from ExplorationSystem
 * on each call, so its answer changes as the player explores. Both systems are found with
 * GetComponent on the same GameObject.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Picross{
	public class ClusterSystem : BaseSystem{
		private List<Cluster> clusters;
		private SolutionImageSystem solution;
		private ExplorationSystem exploration;

		protected override void postInitialize(){
			clusters = new List<Cluster>();
			solution = GetComponent<SolutionImageSystem>();
			exploration = GetComponent<ExplorationSystem>();
			
			for(int i = 0; i < solution.getLayerCount(); ++i){               

				for(int y = 0; y < Const.BOARD_HEIGHT; ++y){
					addRowClusters(y, i);
				}
				for(int x = 0; x < Const.BOARD_WIDTH; ++x){
					addColumnClusters(x, i);
				}
			}
		}

		public List<Cluster> getAllClusters(){
			return clusters;
		}

		/// <summary>
		/// Scans one row left to right as a two-state machine: a pixel of the given layer opens a
		/// run, and the first pixel that is empty or on another layer closes it at x-1. For
		/// example, with layer A and the row A A . B A, the result is run [0,1] with index 0 and
		/// run [4,4] with index 1.
		/// </summary>
		private void addRowClusters(int row, int layer){
			bool readingCluster = false;
			int start = 0;
			int clusterIndex = 0;
			for(int x = 0; x < Const.BOARD_WIDTH; ++x){
				int? pixelLayer = solution.getPixelLayer(x,row);
				bool filledPixel = false;
				if(pixelLayer.HasValue && pixelLayer.Value == layer) {filledPixel = true;}

				if(filledPixel){
					if(readingCluster){continue;}
					readingCluster = true;
					start = x;
				}
				else{
					if(!readingCluster){continue;}
					readingCluster = false;
					Cluster cluster = new Cluster(row, false, layer, clusterIndex, start, x-1);
					clusters.Add(cluster);
					clusterIndex++;
				}
			}
			// A run that touches the right edge is never closed inside the loop, so it is added
			// here with its end set to BOARD_WIDTH - 1.
			if(readingCluster){
				Cluster cluster = new Cluster(row, false, layer, clusterIndex, start, Const.BOARD_WIDTH - 1);
				clusters.Add(cluster);
			}
		}

		/// <summary>
		/// Uses the same scan as addRowClusters, but walks down a column and marks the clusters
		/// with isColumn = true and y bounds.
		/// </summary>
		private void addColumnClusters(int column, int layer){
			bool readingCluster = false;
			int start = 0;
			int clusterIndex = 0;
			for(int y = 0; y < Const.BOARD_HEIGHT; ++y){
				int? pixelLayer = solution.getPixelLayer(column,y);
				bool filledPixel = false;
				if(pixelLayer.HasValue && pixelLayer.Value == layer) {filledPixel = true;}

				if(filledPixel){
					if(readingCluster){continue;}
					readingCluster = true;
					start = y;
				}
				else{
					if(!readingCluster){continue;}
					readingCluster = false;
					Cluster cluster = new Cluster(column, true, layer, clusterIndex, start, y-1);
					clusters.Add(cluster);
					clusterIndex++;
				}
			}
			if(readingCluster){
				Cluster cluster = new Cluster(column, true, layer, clusterIndex, start, Const.BOARD_HEIGHT - 1);
				clusters.Add(cluster);
			}
		}

		public bool isClusterSepareted(Cluster cluster){
			if(cluster.isColumn){
				return isClusterSeparatedInColumn(cluster);
			}
			else{
				return isClusterSeparatedInRow(cluster);
			}
		}

		/// <summary>
		/// Returns true when every tile from y = 0 through the cluster's end is explored or
		/// revealed, or when every tile from the cluster's start through the last row is. Both
		/// spans include the cluster's own tiles. One unexplored tile in each span makes the result
		/// false.
		/// </summary>
		private bool isClusterSeparatedInColumn(Cluster cluster){
			bool isSeparated = true;
			
			//Exploring top half
			for(int index = 0; index <= cluster.endingIndex; ++index){
				if(!exploration.isExploredOrRevealed(cluster.positionIndex, index, cluster.layer)){
					isSeparated = false;
				}
			}
			if(isSeparated){
				return true;
			}
			
			//Exploring from bottom
			isSeparated = true;
			for(int index = Const.BOARD_HEIGHT - 1; index >= cluster.startingIndex; --index){
				if(!exploration.isExploredOrRevealed(cluster.positionIndex, index, cluster.layer)){
					isSeparated = false;
				}
			}
			if(isSeparated){
				return true;
			}

			return false;
		}

		/// <summary>
		/// This is the row version: it checks x from 0 through endingIndex, then from the right
		/// edge back down to startingIndex.
		/// </summary>
		private bool isClusterSeparatedInRow(Cluster cluster){
			bool isSeparated = true;
			
			//Exploring half on left
			for(int index = 0; index <= cluster.endingIndex; ++index){
				if(!exploration.isExploredOrRevealed(index, cluster.positionIndex, cluster.layer)){
					isSeparated = false;
				}
			}
			if(isSeparated){
				return true;
			}
			
			//Exploring from right
			isSeparated = true;
			for(int index = Const.BOARD_WIDTH - 1; index >= cluster.startingIndex; --index){
				if(!exploration.isExploredOrRevealed(index, cluster.positionIndex, cluster.layer)){
					isSeparated = false;
				}
			}
			if(isSeparated){
				return true;
			}

			return false;
		}

		/// <summary>
		/// Describes one run. positionIndex is the row or column number, the bounds are inclusive
		/// positions along that line, and clusterIndex counts runs of that layer from the start
		/// edge. clusterSize is computed once in the constructor, so start 3 and end 5 give 3.
		/// Changing the public bounds afterwards leaves clusterSize stale.
		/// </summary>
		public class Cluster{
			public int positionIndex;
			public bool isColumn;
			public int layer;
			public int clusterIndex;
			public int startingIndex;
			public int endingIndex;
			public int clusterSize; 

			public Cluster(int positionIndex, bool isColumn, int layer, int clusterIndex, int startingIndex, int endingIndex){
				this.positionIndex = positionIndex;
				this.isColumn = isColumn;
				this.layer = layer;
				this.clusterIndex = clusterIndex;
				this.startingIndex = startingIndex;
				this.endingIndex = endingIndex;
				this.clusterSize = endingIndex - startingIndex + 1;
			}

		}
	}
}
