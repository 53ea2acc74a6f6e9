/*
 * Tracks which board tiles have been explored on each solution layer, as one width-by-height bool
 * grid per layer. OnTileSolved marks a tile only on the selected layer. OnTileRevealed marks it on
 * all layers. After each mark, every row or column whose pixels of a layer's colour are all
 * explored is filled in completely on that layer. ClusterSystem queries this state through
 * isExploredOrRevealed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Picross{
	public class ExplorationSystem : BaseSystem{
		private List<LayerExplorationState> layers;
		private SolutionImageSystem solution;

		protected override void initialize(){
			GameEvents.OnTileSolved += exploreTileOnLayer;
			GameEvents.OnTileRevealed += completlyExploreTile;
		}

		protected override void destructor(){
			GameEvents.OnTileSolved -= exploreTileOnLayer;
			GameEvents.OnTileRevealed -= completlyExploreTile;
		}

		/// <summary>
		/// The grids are created here rather than in initialize, so no query may run before
		/// postInitialize. The first sweep also marks every line that holds no pixel of a layer's
		/// colour, because such a line passes the all-explored check with nothing to check.
		/// </summary>
		protected override void postInitialize(){
			layers = new List<LayerExplorationState>();
			solution = GetComponent<SolutionImageSystem>();
			
			for(int i = 0; i < solution.getLayerCount(); ++i){
				LayerExplorationState state = new LayerExplorationState();
				layers.Add(state);
			}
			revealExploredRowsAndColumns();
		}

		public bool isExplored(int x, int y, int layer){
			return layers[layer].explored[x,y];
		}

		/// <summary>
		/// Uses the explored flag of the layer that owns this pixel. Empty pixels have no layer and
		/// are never counted as revealed.
		/// </summary>
		public bool isRevealed(int x, int y){
			int? layer = solution.getPixelLayer(x,y);
			if(layer.HasValue){
				return layers[layer.Value].explored[x,y];
			}
			return false;
		}
		public bool isExploredOrRevealed(int x, int y, int layer){
			return isExplored(x,y,layer) || isRevealed(x,y);
		}

		/// <summary>
		/// Returns true only if the tile is explored on every layer. With zero layers the loop
		/// never runs, so it returns true.
		/// </summary>
		public bool isCompletlyExplored(int x, int y){
			for(int i = 0; i < solution.getLayerCount(); ++i){
				if(!layers[i].explored[x, y]){
					return false;
				}
			}
			return true;
		}

		public bool isLayerExplored(int layer){
			for(int x = 0; x < Const.BOARD_WIDTH; ++x){
				for(int y = 0; y < Const.BOARD_HEIGHT; ++y){
					if(!layers[layer].explored[x, y]){
						return false;
					}
				}
			}
			return true;
		}

		public bool isRowExplored(int row, int layer){
			for(int x = 0; x < Const.BOARD_WIDTH; ++x){
				if(!isExplored(x, row, layer)){
					return false;
				}
			}
			return true;
		}

		public bool isColumnExplored(int column, int layer){
			for(int y = 0; y < Const.BOARD_HEIGHT; ++y){
				if(!isExplored(column, y, layer)){
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reads the selected layer and the solved position from static fields on LayerSystem and
		/// SolverSystem, so both must be set before OnTileSolved fires. OnTileExplored fires after
		/// the sweep, so listeners already see any lines that were filled in.
		/// </summary>
		private void exploreTileOnLayer(){
			int layer = LayerSystem.SelectedLayer;
			Vector2 clicked = SolverSystem.SolvedPosition;
			int x = (int) clicked.x;
			int y = (int) clicked.y;
			layers[layer].explored[x,y] = true;
			revealExploredRowsAndColumns();
			GameEvents.fireTileExplored();
		}
		/// <summary>
		/// Marks the tile on every layer but fires no OnTileExplored, unlike exploreTileOnLayer.
		/// </summary>
		private void completlyExploreTile(){
			Vector2 position = RevealerSystem.RevealedPosition;
			for(int i = 0; i < solution.getLayerCount(); ++i){
				layers[i].explored[(int) position.x, (int) position.y] = true;
			}
			revealExploredRowsAndColumns();
		}

		private void revealExploredRowsAndColumns(){
			for(int i = 0; i < solution.getLayerCount(); ++i){
				for(int x = 0; x < Const.BOARD_WIDTH; ++x){
					revealExploredColumn(x, i);
				}
				for(int y = 0; y < Const.BOARD_HEIGHT; ++y){
					revealExploredRow(y, i);
				}
			}
		}
		/// <summary>
		/// Matches pixels to the layer by colour, not by layer index. If none of the matching
		/// pixels is unexplored, the whole column is marked explored on this layer, including
		/// pixels of other colours. For example, if the layer's pixels sit at y=2 and y=5 and both
		/// are explored, every y in the column becomes explored.
		/// </summary>
		private void revealExploredColumn(int x, int layer){
			bool hasToReveal = true;

			Color color = solution.getLayerColor(layer);
			for(int y = 0; y < Const.BOARD_HEIGHT; ++y){
				Color? pixelColor = solution.getPixelColor(x, y);
				if(!pixelColor.HasValue){continue;}
				if(color != pixelColor.Value){continue;}
				if(!layers[layer].explored[x, y]){
					hasToReveal = false;
				}
			}
			
			if(!hasToReveal){return;}

			for(int y = 0; y < Const.BOARD_HEIGHT; ++y){
				layers[layer].explored[x, y] = true;
			}
		}
		private void revealExploredRow(int y, int layer){
			bool hasToReveal = true;

			Color color = solution.getLayerColor(layer);
			for(int x = 0; x < Const.BOARD_WIDTH; ++x){
				Color? pixelColor = solution.getPixelColor(x, y);
				if(!pixelColor.HasValue){continue;}
				if(color != pixelColor.Value){continue;}
				if(!layers[layer].explored[x, y]){
					hasToReveal = false;
				}
			}

			if(!hasToReveal){return;}

			for(int x = 0; x < Const.BOARD_WIDTH; ++x){
				layers[layer].explored[x, y] = true;
			}
		}

		private class LayerExplorationState{
			public bool[,] explored;
			public LayerExplorationState(){
				explored = new bool[Const.BOARD_WIDTH,Const.BOARD_HEIGHT];

				for(int x = 0; x < Const.BOARD_WIDTH; ++x){
					for(int y = 0; y < Const.BOARD_HEIGHT; ++y){
						explored[x,y] = false;
					}
				}
			}
		}
	}
}
