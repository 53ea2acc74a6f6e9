/*
 * Holds the selected layer as a static and keeps a list of unfinished layers in ascending order.
 * Completion events and button taps update these, and the class then either switches layers,
 * refreshes the buttons or ends the level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Picross{
	public class LayerSystem : BaseSystem{
		private List<int> unfinishedlayers;
		private static int selectedLayer;

		public static int SelectedLayer{
			get{return selectedLayer;}
		}

		protected override void initialize(){
			selectedLayer = 0;
			GameEvents.OnLayerCompleted += onLayerCompleted;
			GameEvents.OnLayerSelectionButtonDown += onLayerSelectionButtonDown;
		}

		protected override void destructor(){
			GameEvents.OnLayerCompleted -= onLayerCompleted;
			GameEvents.OnLayerSelectionButtonDown -= onLayerSelectionButtonDown;
		}

		protected override void postInitialize(){
			unfinishedlayers = new List<int>();

			SolutionImageSystem solution = systems.GetComponent<SolutionImageSystem>();
			for(int i = 0; i < solution.getLayerCount(); ++i){
				unfinishedlayers.Add(i);
			}
		}

		/// <summary>
		/// If the selected layer was just completed, selection moves to the lowest-numbered
		/// unfinished layer. If none remain, the game-finished flag is set and OnLevelCompleted
		/// fires. When other layers are completed instead, only OnLayerModified fires so the
		/// buttons refresh.
		/// </summary>
		private void onLayerCompleted(){
			List<int> completedLayers = LayerCompletitionSystem.CompletedLayers;
			bool currentLayerCompleted = false;

			foreach(int layer in completedLayers){
				if(layer == selectedLayer){
					currentLayerCompleted = true;
				}
				unfinishedlayers.Remove(layer);
			}

			if(currentLayerCompleted){
				if(unfinishedlayers.Count == 0){
					systems.setFlag(Systems.Flag.GAME_FINISHED, true);
					GameEvents.fireLevelCompleted();
					return;
				}
				selectedLayer = unfinishedlayers[0];
				GameEvents.fireLayerSwitched();
				return;
			}
			GameEvents.fireLayerModified();
		}

		/// <summary>
		/// Taps on the current layer or on an already finished layer are ignored.
		/// </summary>
		private void onLayerSelectionButtonDown(){
			int clickedLayer = LayerSelectionSystem.SelectedButton;
			if(clickedLayer == selectedLayer){
				return;
			}
			if(isLayerFinished(clickedLayer)){
				return;
			}

			selectedLayer = clickedLayer;
			GameEvents.fireLayerSwitched();
		}

		public bool isLayerFinished(int index){
			return !unfinishedlayers.Contains(index);
		}
	}
}
