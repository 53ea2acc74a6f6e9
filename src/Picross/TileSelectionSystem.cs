/*
 * Turns mouse drags over the board into a straight line of selected tiles. Update maps the held
 * button to an input state. A change of state is handled (a press starts a selection at the
 * cursor, a release finalizes it); otherwise the selection is refreshed while the button is held.
 * Each refresh rebuilds the selection from a raycast between the start point and the cursor, then
 * either shows pooled borders and order numbers or rejects a bent line. On release, the board
 * positions and the button are published statically and OnTilesSelected is fired for SolverSystem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Picross
{
    public class TileSelectionSystem : BaseSystem
    {
        private const int FULL_BUTTON = 1;
        private const int EMPTY_BUTTON = 0;

        /// <summary>
        /// INCORECT_SELECTION_HOLDING is entered only by updateSelection, when a drag stops being a
        /// straight line.
        /// </summary>
        private enum InputState
        {
            NO_BUTTON_HOLDING,
            FULL_BUTTON_HOLDING,
            EMPTY_BUTTON_HOLDING,
            INCORECT_SELECTION_HOLDING,
        }

        private class SelectedTileInfo
        {
            public GameObject tile;
            public GameObject border;
            public GameObject text;

            public SelectedTileInfo(GameObject tile)
            {
                this.tile = tile;
            }
        }

        private InputState lastInputState;

        private Vector3 startOfSelectionPosition;
        private Vector3 currentSelectionPosition;

        private GameObject borderPrefab;
        private List<GameObject> pooledBorders;
        private UIPrefabPool selectionOrderTextPool;

        List<SelectedTileInfo> selectedTiles;

        private static int selectedButton;
        private static List<Vector2> selectedPositions;

        public static int SelectedButton { get { return selectedButton; } }
        public static List<Vector2> SelectedPositions { get { return selectedPositions; } }

        /// <summary>
        /// One border per board column is created up front. The text pool is found by the scene
        /// object name SelectionOrderTextPool.
        /// </summary>
        protected override void initialize()
        {
            selectionOrderTextPool = GameObject.Find("SelectionOrderTextPool").GetComponent<UIPrefabPool>();
            selectedTiles = new List<SelectedTileInfo>();

            borderPrefab = Resources.Load<GameObject>("PicrossGame/SelectionBorder");

            pooledBorders = new List<GameObject>();
            for (int i = 0; i < Const.BOARD_WIDTH; i++)
            {
                GameObject border = Instantiate(borderPrefab);
                border.SetActive(false);
                pooledBorders.Add(border);
            }
        }

        private void Update()
        {
            if (systems.getFlag(Systems.Flag.GAME_FINISHED))
                return;

            if (!systems.getFlag(Systems.Flag.GAME_IS_IDLE))
                return;

            if (systems.getFlag(Systems.Flag.ITEM_IS_BEING_ACTIVATED))
                return;

            currentSelectionPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            currentSelectionPosition.z = 0;

            InputState inputState = InputState.NO_BUTTON_HOLDING;

            if (Input.GetMouseButton(0))
                inputState = InputState.FULL_BUTTON_HOLDING;
            // Checked after the left button, so holding both buttons counts as the empty button.
            if (Input.GetMouseButton(1))
                inputState = InputState.EMPTY_BUTTON_HOLDING;

            if (inputState != lastInputState)
                inputStateChanged(inputState);
            else
                inputStatePersist();
        }

        private void inputStateChanged(InputState newState)
        {
            // In the incorrect state, button switches are ignored; only a full release gets
            // through.
            if( lastInputState == InputState.INCORECT_SELECTION_HOLDING && newState != InputState.NO_BUTTON_HOLDING )
                return;

            // Only a press from no button sets a new start point; switching buttons mid-drag keeps
            // the existing one.
            if(lastInputState == InputState.NO_BUTTON_HOLDING)
            {
                startOfSelectionPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                startOfSelectionPosition.z = 0;
                updateSelection();
            }

            // This runs before lastInputState is overwritten below, so finalizeSelection still
            // sees the button that was held.
            if (newState == InputState.NO_BUTTON_HOLDING)
                finalizeSelection();

            lastInputState = newState;
        }

        private void inputStatePersist()
        {
            if (lastInputState != InputState.NO_BUTTON_HOLDING)
                updateSelection();
        }

        private void updateSelection()
        {
            // The selection is rebuilt from nothing each frame, so the previous frame's borders
            // and texts go back to their pools first.
            clearSelection();

            Vector3 direction = currentSelectionPosition - startOfSelectionPosition;
            float distance = direction.magnitude;

            RaycastHit2D[] hits = Physics2D.RaycastAll(startOfSelectionPosition, direction, distance);

            foreach(RaycastHit2D hit in hits)
            {
                if (hit.collider != null && hit.collider.tag.Equals("Tile"))
                    selectedTiles.Add(new SelectedTileInfo(hit.collider.gameObject));
            }

            if (!isSelectionCorrect())
            {
                lastInputState = InputState.INCORECT_SELECTION_HOLDING;
                clearSelection();
            }
            else
                showSelectedTilesBorders();
        }

        /// <summary>
        /// Every tile must share a board x or y with the first tile. Example: with the first tile
        /// at (2,3), (2,5) passes on x, while (4,5) shares neither and fails.
        /// </summary>
        private bool isSelectionCorrect()
        {
            if (selectedTiles.Count <= 1)
                return true;

            Vector2 positionCheck = GameboardSystem.worldToBoardPosition(selectedTiles[0].tile.transform.position);

            for (int i = 1; i < selectedTiles.Count; i++)
            {
                Vector2 position = GameboardSystem.worldToBoardPosition(selectedTiles[i].tile.transform.position);
                if (position.x != positionCheck.x && position.y != positionCheck.y)
                    return false;
            }

            return true;
        }

        private void showSelectedTilesBorders()
        {
            int index = 0;

            foreach (SelectedTileInfo selectedTile in selectedTiles)
            {
                Vector3 position = selectedTile.tile.transform.position;
                // Borders are taken from the front of the pool and returned by clearSelection.
                GameObject border = pooledBorders[0];

                border.SetActive(true);
                border.transform.position = new Vector3(position.x, position.y, 0);
                pooledBorders.Remove(border);
                selectedTile.border = border;

                // Order numbers appear only for selections of two or more tiles. They are placed
                // in screen space and counted from 1, in the order of the raycast hits.
                if( selectedTiles.Count > 1 )
                {
                    GameObject text = selectionOrderTextPool.fetch();
                    Vector3 worldPosition = new Vector3(position.x, position.y, 0);

                    text.transform.position = Camera.main.WorldToScreenPoint(worldPosition);
                    text.GetComponent<Text>().text = (index + 1) + string.Empty;
                    text.transform.localScale = new Vector3(1, 1, 1);

                    selectedTile.text = text;
                }

                index++;
            }
        }

        /// <summary>
        /// Returns borders and texts to their pools before the list is emptied, so none are lost.
        /// </summary>
        private void clearSelection()
        {
            foreach(SelectedTileInfo selectedTileInfo in selectedTiles)
            {
                if(selectedTileInfo.text != null)
                    selectionOrderTextPool.store(selectedTileInfo.text);

                if(selectedTileInfo.border != null)
                {
                    selectedTileInfo.border.SetActive(false);
                    pooledBorders.Add(selectedTileInfo.border);
                }
            }

            selectedTiles.Clear();
        }

        private void finalizeSelection()
        {
            // FULL_BUTTON is reported unless the state being left is the empty button.
            selectedButton = TileSelectionSystem.FULL_BUTTON;
            if (lastInputState == InputState.EMPTY_BUTTON_HOLDING)
                selectedButton = TileSelectionSystem.EMPTY_BUTTON;

            // A new list is made each time because SolverSystem consumes the published one by
            // removing entries.
            selectedPositions = new List<Vector2>();

            foreach(SelectedTileInfo selectedTile in selectedTiles)
                selectedPositions.Add(GameboardSystem.worldToBoardPosition(selectedTile.tile.transform.position));

            // An empty selection fires no event.
            if (selectedPositions.Count > 0)
                GameEvents.fireTileSelected();

            clearSelection();
        }
    }
}
