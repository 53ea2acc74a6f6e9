/*
 * Runs optional maintenance tasks when the system initializes, each switched on by a serialized
 * flag. The tasks are clearing all PlayerPrefs, writing the image lookout table and rendering a
 * PNG thumbnail for each image asset. They run in that order and do not depend on each other.
 */
using UnityEngine;

namespace Picross.Menu
{
	public class UtilityTasksSystem : BaseSystem
	{
		[SerializeField]
		private bool deletePlayerPreferences;
		[SerializeField]
		private bool initializeImageLookoutTable;
		[SerializeField]
		private bool createImageThumbnails;

		protected override void initialize()
		{
			if (deletePlayerPreferences)
			{
				PlayerPrefs.DeleteAll();
			}

			if (initializeImageLookoutTable)
			{
				initLookoutTable();
			}

			if (createImageThumbnails)
			{
				assambleImageThumbnails();
			}
		}

		/// <summary>
		/// Records every TextAsset name under the image resource path, in LoadAll order, and writes
		/// imageLookoutTable.xml under Application.dataPath.
		/// </summary>
		private void initLookoutTable()
		{
			var table = new PicrossImageLookoutTable();

			var imageAssets = Resources.LoadAll<TextAsset>(Const.IMAGE_RESOURCE_PATH);
			for (int i = 0; i < imageAssets.Length; i++)
			{
				table.images.Add(imageAssets[i].name);
			}
			table.Save();
		}

		private void assambleImageThumbnails()
		{
			var palette = Resources.Load<PicrossPalette>("Palette");
			var imageAssets = Resources.LoadAll<TextAsset>(Const.IMAGE_RESOURCE_PATH);
			for (int i = 0; i < imageAssets.Length; i++)
			{
				PicrossImage currentImage = PicrossImage.Load(imageAssets[i]);
				var newTexture = new Texture2D(Const.BOARD_WIDTH, Const.BOARD_HEIGHT, TextureFormat.RGBA32, false);

				// Clears every cell first, so cells that have no entry in pixels come out
				// transparent.
				for (int h = 0; h < Const.BOARD_WIDTH; h++)
				{
					for (int v = 0; v < Const.BOARD_HEIGHT; v++)
					{
						newTexture.SetPixel(h, v, Color.clear);
					}
				}

				foreach (var pixel in currentImage.pixels)
				{
					// The colour is found in two steps: colorIndex picks an entry of the image's
					// colorPalette, and that entry indexes palette.colors.
					newTexture.SetPixel(pixel.x, pixel.y, palette.colors[currentImage.colorPalette[pixel.colorIndex]]);
				}

				newTexture.Apply();

				var bytes = newTexture.EncodeToPNG();
				// Writes into the Resources/Thumbnails folder under Application.dataPath, the
				// folder VictoryAnimationSystem loads from with "Thumbnails/" plus the level name.
				System.IO.File.WriteAllBytes(Application.dataPath + "/Resources/Thumbnails/" + imageAssets[i].name + ".png", bytes);
			}
		}
	}
}
