using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Picross
{
    /**
    * This system is responsible for caltulating positions of activated items.
    */
    public class ItemActivationSystem : BaseSystem
    {
        /* references to easily access other systems **/
        private ItemSystem items;
        private ExplorationSystem exploration;

        /* don't calculate these vars more than once per frame **/
        private Vector2 centerPosition;

        /* encapsulates the activated cooridnates **/
        private static List<Vector2> activatedPositions;

        /*  Consturctor : Initialize fields with default values */
        public ItemActivationSystem()
        {
        }

        /// <summary>
        /// Shared statically so other systems can read the tiles hit by the last activation.
        /// </summary>
        public static List<Vector2> ActivatedPositions
        {
            get { return activatedPositions; }
        }

        /** initialize object (happens once) **/
        protected override void initialize()
        {
            items = GetComponent<ItemSystem>();
            exploration = GetComponent<ExplorationSystem>();
            activatedPositions = new List<Vector2>();
            
            GameEvents.OnItemPlaced += tryActivateItem;
        }

        /** destructor (happens once) **/
        protected override void destructor()
        {
            GameEvents.OnItemPlaced -= tryActivateItem;
        }

        /* called when placed item was placed on the grid */
        private void tryActivateItem()
        {
            calculateCenterPosition();
            calculateActivatedPositions();

            // An item placed where nothing is left to explore is not activated and the idle flag
            // stays unchanged.
            if (activatedPositions.Count == 0)
                return;

            // first of all wake the game up
            systems.setFlag(Systems.Flag.GAME_IS_IDLE, false);

            GameEvents.fireItemActivated();
        }

        private void calculateCenterPosition()
        {
            // calculate imaginary bias because of the ui implementation
            centerPosition = TileHiglightingSystem.HighlightedPosition;
            // Highlighted positions are world coordinates; adding 10 and 7 converts them to grid
            // indices, e.g. world (-10, -7) becomes tile (0, 0).
            centerPosition.x += 10;
            centerPosition.y += 7;
        }

        /* calculates all activated positions based on item selected */
        private void calculateActivatedPositions()
        {
            activatedPositions.Clear();

            switch (ItemSelectionSystem.SelectedItem)
            {
                case Item.HAMMER:
                    calculateHammerPosition();
                    break;
                case Item.BOMB:
                    calculateBombPosition();
                    break;
                case Item.CAN:
                    calculateCanPosition();
                    break;
            }
        }

        /* calculates all activated position when hammer is selected */
        private void calculateHammerPosition()
        {
            // The hammer only hits its own tile, and only if that tile is not yet explored.
            if(!exploration.isCompletlyExplored((int)centerPosition.x,
                (int)centerPosition.y))
            activatedPositions.Add(centerPosition);
        }

        /* calculates all activated position when bomb is selected */
        private void calculateBombPosition()
        {
            // The centre is kept inside the puzzle, as the placement shadow is.
            centerPosition.x = Mathf.Clamp(centerPosition.x, 1, 18);
            centerPosition.y = Mathf.Clamp(centerPosition.y, 1, 13);
            for (int i = 0; i < Const.BOARD_WIDTH; i++)
            {
                for (int j = 0; j < Const.BOARD_HEIGHT; j++)
                {
                    // Picks the 3 by 3 block around the centre.
                    if (Mathf.Abs(centerPosition.x - i) > 1)
                        continue;
                    if (Mathf.Abs(centerPosition.y - j) > 1)
                        continue;

                    if (exploration.isCompletlyExplored(i, j) == false)
                        activatedPositions.Add(new Vector2(i,j));
                }
            }
        }

        /* calculates all activated position when can is selected */
        private void calculateCanPosition()
        {
            for (int i = 0; i < Const.BOARD_WIDTH; i++)
            {
                // The can hits every unexplored tile of the centre row across all 20 columns.
                if (exploration.isCompletlyExplored(i,
                    (int)centerPosition.y) == false)
                    activatedPositions.Add(new Vector2(i, 
                        (int)centerPosition.y));
            }
        }
    }
}
