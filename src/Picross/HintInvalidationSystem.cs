using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
    /**
     * This system is responcible for invalidation of all hints (hiding all
     * hints and reset line completition).
     */
    public class HintInvalidationSystem : BaseSystem
    {
        /* used to view states of all rows and columns **/
        private Dictionary<int, bool> rowCompletitions;
        private Dictionary<int, bool> columnCompletitions;
        private int currentLayer;

        /* used to easily acces all systems */
        private ExplorationSystem exploration;


        /* Constructor: Initializes all objects and data*/
        public HintInvalidationSystem()
        {
        }

        /** initialize object (happens once) **/
        protected override void initialize()
        {
            // Allocate resorces
            rowCompletitions = new Dictionary<int, bool>();
            columnCompletitions = new Dictionary<int, bool>();

            // Fetch system references
            exploration = GetComponent<ExplorationSystem>();


            // Register for events
            GameEvents.OnFirstUpdate += onFirstUpdate;
            // Only a change of selected layer triggers invalidation; modifications within the same
            // layer leave hints in place.
            GameEvents.OnLayerModified += onLayerModified;
        }

        /** destructor (happens once) **/
        protected override void destructor()
        {
            GameEvents.OnFirstUpdate -= onFirstUpdate;
            GameEvents.OnLayerModified -= onLayerModified;
        }

        /* callback when level is loaded */
        private void onFirstUpdate()
        {
            initLineCompletitions();
        }

        private void onLayerModified()
        {
            // invalidate all hints if layer was modified
            int layer = LayerSystem.SelectedLayer;
            // currentLayer starts at 0, so the first modification on layer 0 does not invalidate
            // hints.
            if (layer != currentLayer)
            {
                currentLayer = layer;
                // Hints are recomposed before the completion maps are rebuilt for the new layer.
                GameEvents.fireHintsInvalidated();
                initLineCompletitions();
            }
        }

        /* called to initialize all completitions */
        private void initLineCompletitions()
        {
            rowCompletitions.Clear();
            columnCompletitions.Clear();

            // The grid is assumed to be 15 rows by 20 columns; both loops and the maps depend on
            // these sizes.
            for (int i = 0; i < Const.BOARD_HEIGHT; i++)
            {
                if (exploration.isRowExplored(i, currentLayer))
                    rowCompletitions.Add(i, true);
                else
                    rowCompletitions.Add(i, false);
            }

            // add all columns
            for (int i = 0; i < Const.BOARD_WIDTH; i++)
            {
                if (exploration.isColumnExplored(i, currentLayer))
                    columnCompletitions.Add(i, true);
                else
                    columnCompletitions.Add(i, false);
            }
        }

        /* tryies to determine if any row or column became completed since 
        the last check. */
        private bool isNewRowOrColumnCompleteted()
        {
            // A line only ever moves from incomplete to complete here; once true it is not
            // rechecked.
            bool changedState = false;

            // Look for new completed rows
            for (int i = 0; i < Const.BOARD_HEIGHT; i++)
            {
                if (rowCompletitions[i] == false)
                {
                    if (exploration.isRowExplored(i, currentLayer))
                    {
                        rowCompletitions[i] = true;
                        changedState = true;
                    }
                }
            }

            // look for new completed columns
            for (int i = 0; i < Const.BOARD_WIDTH; i++)
            {
                if (columnCompletitions[i] == false)
                {
                    if (exploration.isColumnExplored(i, currentLayer))
                    {
                        columnCompletitions[i] = true;
                        changedState = true;
                    }
                }
            }

            return changedState;
        }
    }
}
