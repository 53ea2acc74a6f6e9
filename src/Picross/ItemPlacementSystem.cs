using UnityEngine;
using UnityEngine.UI;

namespace Picross
{
    /**
    * This system is responisble for putting an item on the map
    */
    public class ItemPlacementSystem : BaseSystem
    {
        /* references to easily access other systems **/
        private ItemSystem items;
        private PicrossPalette palette;


        /* the simple icon that follows cursor when item is picked. **/
        [SerializeField]
        private Image itemPlacementIcon;

        /* placement shadow is a shadow of picked item **/
        [SerializeField]
        private GameObject hammerPlacementShadow;

        [SerializeField]
        private GameObject bombPlacementShadow;

        [SerializeField]
        private GameObject canPlacementShadow;

        /* the item that is being placed */
        private Item placedItem;

        private GameObject placementShadow;

        /* used to ensure that both left and right mouse buttons are 
released before the placement is finally canceled. */
        private bool itemPlacementCancelationProcess;


        /*  Consturctor : Initialize fields with default values */
        public ItemPlacementSystem()
        {
        }

        /** initialize object (happens once) **/
        protected override void initialize()
        {
            items = GetComponent<ItemSystem>();

            // A default shadow is set so stopItemPlacement and Update never see a null shadow
            // before the first selection.
            placementShadow = hammerPlacementShadow;
            hammerPlacementShadow.SetActive(false);
            bombPlacementShadow.SetActive(false);
            canPlacementShadow.SetActive(false);

            itemPlacementIcon.gameObject.SetActive(false);

            palette = Resources.Load<PicrossPalette>("Palette");


            GameEvents.OnItemSelected += startItemPlacement;
            GameEvents.OnLevelCompleted += stopItemPlacement;
            GameEvents.OnEscapePressed += stopItemPlacement;
            // Running out of the item being placed ends placement; postInitialize also fires this
            // for items starting at zero.
            GameEvents.OnItemDepleted += stopItemPlacement;
        }

        /** destructor (happens once) **/
        protected override void destructor()
        {
            GameEvents.OnItemSelected -= startItemPlacement;
            GameEvents.OnLevelCompleted -= stopItemPlacement;
            GameEvents.OnEscapePressed -= stopItemPlacement;
            GameEvents.OnItemDepleted -= stopItemPlacement;
        }

        /* starts object placement */
        private void startItemPlacement()
        {
            placedItem = ItemSelectionSystem.SelectedItem;

            // show the item icon at the cursor
            itemPlacementIcon.transform.position = Input.mousePosition;
            itemPlacementIcon.sprite = getItemIcon();
            itemPlacementIcon.gameObject.SetActive(true);

            // The returned shadow is only shown once a tile is highlighted.
            placementShadow = getItemPlacementShadow();
        }

        /* returns the sprite of picked item */
        private Sprite getItemIcon()
        {
            // Any item other than hammer or bomb gets the can sprite.
            if (placedItem.Equals(Item.HAMMER))
            {
                return palette.hammerSprite;
            }
            else if (placedItem.Equals(Item.BOMB))
            {
                return palette.bombSprite;
            }
            else
            {
                return palette.canSprite;
            }
        }

        /* returns the item shadow based on picked item. */
        private GameObject getItemPlacementShadow()
        {
            if (placedItem.Equals(Item.HAMMER))
            {
                return hammerPlacementShadow;
            }
            else if (placedItem.Equals(Item.BOMB))
            {
                return bombPlacementShadow;
            }
            else
            {
                return canPlacementShadow;
            }
        }

        /* called to stop item placement */
        private void stopItemPlacement()
        {
            // do nothing if item is not being placed
            if (!systems.getFlag(Systems.Flag.ITEM_IS_BEING_ACTIVATED))
                return;

            // The cursor icon is not hidden here, only the shadow.
            placementShadow.gameObject.SetActive(false);
            GameEvents.fireItemPlacingCanceled();

            systems.setFlag(Systems.Flag.ITEM_IS_BEING_ACTIVATED, false);
        }

        void Update()
        {
            // if item placement is being cancelled - don't execute any other code
            if (itemPlacementCancelationProcess)
            {
                // While cancelling, placement input is ignored until both mouse buttons are up, so
                // the release of a button cannot place an item.
                tryCancelItemPlacement();

                return;
            }

            if (!systems.getFlag(Systems.Flag.ITEM_IS_BEING_ACTIVATED))
                return;

            // listen for right mouse button input
            if (Input.GetMouseButtonDown(1))
            {
                // Right click starts cancelling; the same frame still runs the code below, so a
                // left click in this frame can still place.
                itemPlacementCancelationProcess = true;
            }

            // update item position on the screen
            itemPlacementIcon.transform.position = Input.mousePosition;

            if (TileHiglightingSystem.IsTileHighlighted)
            {
                updatePlacementPosition();

                // place an item if left mouse button was pressed
                if (Input.GetMouseButtonDown(0))
                    GameEvents.fireItemPlaced();
            }
            else
            {
                placementShadow.gameObject.SetActive(false);
            }
        }

        /* tries to cancel item placement */
        private void tryCancelItemPlacement()
        {
            if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1))
            { // if neither left nor right mouse buttons are pressed
                itemPlacementCancelationProcess = false;

                stopItemPlacement();
            }
        }

        /* update position to snap eventual mouse movement */
        private void updatePlacementPosition()
        {
            placementShadow.gameObject.SetActive(true);

            Vector2 itemPosition = TileHiglightingSystem.HighlightedPosition;

            if (placedItem.Equals(Item.HAMMER))
            {
                // don't snap hammer
                placementShadow.transform.position = itemPosition;
            }

            if (placedItem.Equals(Item.BOMB))
            {
                // clamp bomb inside the puzzle
                itemPosition.x = Mathf.Clamp(itemPosition.x, -9, 8);
                itemPosition.y = Mathf.Clamp(itemPosition.y, -6, 6);

                // don't snap bomb
                placementShadow.transform.position = itemPosition;
            }

            if (placedItem.Equals(Item.CAN))
            {
                // snap water can
                itemPosition.x = -0.5f;
                placementShadow.transform.position = itemPosition;
            }
        }
    }
}
