/*
 * Each frame hides the hover border and the row and column highlighters. Then, when the game is
 * idle and unfinished, it shows them over the Tile-tagged collider under the mouse. The static
 * IsTileHighlighted and HighlightedPosition expose the result, which ChiselSystem reads to decide
 * whether to defer a cancel.
 */
using UnityEngine;

namespace Picross
{
    public class TileHiglightingSystem : BaseSystem
    {
        [SerializeField]
        private GameObject hoverBorder;

        [SerializeField]
        private GameObject rowHighlighter;

        [SerializeField]
        private GameObject columnHighlighter;

        [SerializeField]
        private AudioClip hoverSound;

        private Vector2 lastPosition;

        private static Vector2 highlightedPosition;

        private static bool isTileHighlighted = false;
        public static bool IsTileHighlighted { get { return isTileHighlighted; } }
        public static Vector2 HighlightedPosition { get { return highlightedPosition; } }

        protected override void initialize()
        {
            hoverBorder.SetActive(false);
            rowHighlighter.SetActive(false);
            columnHighlighter.SetActive(false);
        }

        private void Update()
        {
            hoverBorder.SetActive(false);
            rowHighlighter.SetActive(false);
            columnHighlighter.SetActive(false);

            isTileHighlighted = false;

            if (systems.getFlag(Systems.Flag.GAME_FINISHED) || !systems.getFlag(Systems.Flag.GAME_IS_IDLE))
                return;

            // A raycast with zero direction tests only the point itself, so it returns the
            // collider under the cursor.
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePosition.z = 0;

            RaycastHit2D hit = Physics2D.Raycast(new Vector2(mousePosition.x, mousePosition.y), Vector2.zero);
            if (hit.collider != null && hit.collider.tag.Equals("Tile"))
            {
                Vector3 tilePosition = hit.collider.transform.position;

                highlightedPosition = new Vector2(tilePosition.x, tilePosition.y);

                // lastPosition is kept when nothing is highlighted, so leaving a tile and coming
                // back to the same one plays no sound.
                if (highlightedPosition != lastPosition)
                    AudioSystem.PlayEffect(hoverSound, 0.75f);

                hoverBorder.SetActive(true);
                rowHighlighter.SetActive(true);
                columnHighlighter.SetActive(true);

                isTileHighlighted = true;

                hoverBorder.transform.position = tilePosition;
                // The row bar keeps x at -0.5 and the column bar keeps y at 0; only the coordinate
                // taken from the tile changes.
                rowHighlighter.transform.position = new Vector3(-0.5f, tilePosition.y, 0);
                columnHighlighter.transform.position = new Vector3(tilePosition.x, 0, 0);

                lastPosition = highlightedPosition;
            }
        }
    }
}
