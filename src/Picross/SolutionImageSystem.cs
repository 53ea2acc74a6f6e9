/*
 * Loads the level image at startup and answers queries about its layers and pixels. The level
 * comes from a fixed resource name when loadFixedLevel is set. Otherwise it comes from the editor
 * test resource when the editorTest preference is 1, and from the roster entry whose index is
 * stored in the level-to-load preference in all other cases.
 */
using UnityEngine;

namespace Picross
{
    public class SolutionImageSystem : BaseSystem
    {
        [SerializeField]
        private bool loadFixedLevel;

        [SerializeField]
        private string fixedLevelName;

        private PicrossImage image;

        private PicrossPalette palette;

        private LevelRosterSystem levels;

        protected override void initialize()
        {
            levels = GetComponent<LevelRosterSystem>();

            TextAsset currentLevel = null;
            palette = Resources.Load<PicrossPalette>("Palette");

            string path = string.Empty;
            if (loadFixedLevel)
                currentLevel = Resources.Load<TextAsset>(Const.IMAGE_RESOURCE_PATH + fixedLevelName);
            else
            {
                // Check if we are testing editor edited level or just playing game
                if (PlayerPrefs.GetInt("editorTest") == 1)
                {
                    path = "edited";
                    currentLevel = Resources.Load<TextAsset>(Const.IMAGE_RESOURCE_PATH + path);
                }
                else
                {
                    // Grabing the consumable level
                    path = levels.getLevelName(PlayerPrefs.GetInt(Const.LEVEL_TO_LOAD_PREF)) ;
                    // PlayerPrefs.GetInt returns 0 for a missing key, so with no stored choice the
                    // roster's index 0 is requested.
                    currentLevel = Resources.Load<TextAsset>(Const.IMAGE_RESOURCE_PATH + path);
                }
            }

            image = PicrossImage.Load(currentLevel);
        }

        public string getSolutionName()
        {
            return image.name;
        }

        /// <summary>
        /// A layer is an index into the image's own colour palette, whose entries in turn index the
        /// shared palette's colours.
        /// </summary>
        public int getLayerCount()
        {
            return image.colorPalette.Count;
        }

        public Color getLayerColor(int layer)
        {
            return palette.colors[image.colorPalette[layer]];
        }

        /// <summary>
        /// Does a linear search over the image's pixels. Null means no pixel is stored at that
        /// cell, which callers treat as an empty cell.
        /// </summary>
        public int? getPixelLayer(int x, int y)
        {
            PicrossPixel pixel = image.pixels.Find(match => match.x == x && match.y == y);

            if (pixel == null)
                return null;

            return pixel.colorIndex;
        }

        public Color? getPixelColor(int x, int y)
        {
            PicrossPixel pixel = image.pixels.Find(match => match.x == x && match.y == y);

            if (pixel == null)
                return null;

            return palette.colors[image.colorPalette[pixel.colorIndex]];
        }
    }
}
