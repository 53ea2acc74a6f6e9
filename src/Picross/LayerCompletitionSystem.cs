using System.Collections.Generic;
using UnityEngine;


namespace Picross
{
    /**
     * This system is responceble for detecting when the layer is completed / modified.
     */
    public class LayerCompletitionSystem : BaseSystem
    {
        /* layer informations **/
        private LayerSystem layers;

        /* used to view the exploration state of requested layer **/
        private ExplorationSystem exploration;

        /* used to size the loop that checks for all completed layers **/
        private SolutionImageSystem solution;

        // list of modified layers
        private static List<int> completedLayers;


        /* Consturctor : Initialize fields with default values */
        public LayerCompletitionSystem()
        {
        }

        public static List<int> CompletedLayers
        {
            get { return completedLayers; }
        }

        /** initialize object (happens once) **/
        protected override void initialize()
        {
            completedLayers = new List<int>();

            layers = GetComponent<LayerSystem>();

            exploration = GetComponent<ExplorationSystem>();

            solution = GetComponent<SolutionImageSystem>();

            GameEvents.OnTileSolvingFinish += onTileSolvingFinish;
            GameEvents.OnTileRevealingFinish += onTileRevealingFinish;
        }

        /** destructor (happens once) **/
        protected override void destructor()
        {
            GameEvents.OnTileSolvingFinish -= onTileSolvingFinish;
            GameEvents.OnTileRevealingFinish -= onTileRevealingFinish;
        }

        /* called when layer is solved **/
        void onTileSolvingFinish()
        {
            int layer = LayerSystem.SelectedLayer;
            CheckLayerCompletition(layer);
        }

        /* called when a hit was made (hint is revealed) **/
        private void onTileRevealingFinish()
        {
            CheckAllLayersCompletition();
        }

        /* check if the layer is completed **/
        private void CheckLayerCompletition(int layer)
        {
            // The list holds only the result of the latest check, not every completed layer.
            completedLayers.Clear();

            if (exploration.isLayerExplored(layer)) {
               completedLayers.Add(layer);
               GameEvents.fireLayerCompleted();
            }
            else {
                // An unfinished layer fires a modified event, which HintInvalidationSystem uses to
                // detect a layer change.
                GameEvents.fireLayerModified();          
            }
        }

        /* check layers continiously */
        private void CheckAllLayersCompletition()
        {
           completedLayers.Clear();

           for (int i = 0; i < solution.getLayerCount(); i++) {
               // Layers already finished are skipped, so each one is reported as completed only
               // once here.
               if (layers.isLayerFinished(i)) // don't check already finished layers
                   continue;

               if (exploration.isLayerExplored(i)) {
                   completedLayers.Add(i);
               }
           }

            // A reveal can finish several layers at once; one completed event covers them all
            // through CompletedLayers.
            if (completedLayers.Count > 0) {
                GameEvents.fireLayerCompleted();
            }
            else {
                GameEvents.fireLayerModified();
            }
        }
    }
}
