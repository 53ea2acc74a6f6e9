/*
 * Builds the board of tile objects and gives coordinate-based access to their sprite, colour and
 * border. postInitialize instantiates one prefab per cell of BOARD_WIDTH by BOARD_HEIGHT and
 * parents it under tilesFolder. It records each tile's cell and renderer, and takes the first
 * child as the border. Every setter and getTile finds the tile by a linear search of the list. Two
 * static helpers translate between board cells and world positions with a fixed offset of 10 on x
 * and 7 on y.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
    public class GameboardSystem : BaseSystem
    {
        /// <summary>
        /// Keeps a tile's cell together with the parts the setters touch, so lookups need no
        /// GetComponent calls.
        /// </summary>
        private class GameboardTile
        {
            public int x;
            public int y;
            public GameObject gameObject;
            public GameObject border;
            public SpriteRenderer renderer;
        }

        [SerializeField]
        private GameObject tilePrefab;

        [SerializeField]
        private Transform tilesFolder;

        private List<GameboardTile> tiles;

        /// <summary>
        /// Holds the tile being announced by TileCreated, since the event cannot pass it as an
        /// argument.
        /// </summary>
        private static GameObject createdTile;
        public static GameObject CreatedTile
        {
            get
            {
                return createdTile;
            }
        }

        protected override void postInitialize()
        {
            tiles = new List<GameboardTile>();
            generateGameboard();
        }

        /// <summary>
        /// Converts world position into board position.
        /// </summary>
        /// <param name="position">Position in Unity position system</param>
        /// <returns>Position in board system</returns>
        public static Vector2 worldToBoardPosition(Vector3 position)
        {
            // No rounding happens here: world (3.4, 2) gives board (13.4, 9), so callers cast if
            // they need a cell.
            return new Vector2(position.x + 10, position.y + 7);
        }

        /// <summary>
        /// Converts board position into world position.
        /// </summary>
        /// <param name="position">Position in board system</param>
        /// <returns>Position in Unity position system</returns>
        public static Vector3 boardToWorldPosition(Vector2 position)
        {
            return new Vector3(position.x - 10, position.y - 7, 0);
        }

        public void setTileColor(int x, int y, Color color)
        {
            // Find returns null when no tile has these coordinates, so an off-board cell makes the
            // next line throw NullReferenceException; the other lookups behave the same way.
            GameboardTile retrieved = tiles.Find(match => match.x == x && match.y == y);
            retrieved.renderer.color = color;
        }

        public void setTileSprite(int x, int y, Sprite sprite)
        {
            GameboardTile retrieved = tiles.Find(match => match.x == x && match.y == y);
            retrieved.renderer.sprite = sprite;
        }

        public GameObject getTile(int x, int y)
        {
            GameboardTile retrieved = tiles.Find(match => match.x == x && match.y == y);
            return retrieved.gameObject;
        }

        public void setBorderVisibility(int x, int y, bool visible)
        {
            GameboardTile retrieved = tiles.Find(match => match.x == x && match.y == y);
            retrieved.border.SetActive(visible);
        }

        private void generateGameboard()
        {
            for (int x = 0; x < Const.BOARD_WIDTH; x++)
            {
                for (int y = 0; y < Const.BOARD_HEIGHT; y++)
                {
                    GameObject created = UnityEngine.Object.Instantiate(tilePrefab);
                    created.name = "Tile[" + x + "," + y + "]";
                    // Same offset as boardToWorldPosition, so cell (0,0) sits at world (-10,-7).
                    created.transform.position = new Vector3(x - 10, y - 7, 0);
                    created.transform.SetParent(tilesFolder);

                    GameboardTile data = new GameboardTile();
                    data.x = x;
                    data.y = y;
                    data.gameObject = created;
                    data.renderer = created.GetComponent<SpriteRenderer>();
                    // The prefab's first child is taken as the border that setBorderVisibility
                    // toggles.
                    data.border = created.transform.GetChild(0).gameObject;

                    createdTile = created;
                    GameEvents.fireTileCreated();

                    // The tile joins the list after TileCreated fires, so handlers reach it
                    // through CreatedTile, not getTile.
                    tiles.Add(data);
                }
            }
        }
    }
}
