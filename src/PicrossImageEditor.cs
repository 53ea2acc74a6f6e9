/*
 * Edits a picross image on a grid of EditorTile objects: the left mouse button paints the tile
 * under the cursor with the active color slot, and the right button clears it. Tiles store slot
 * positions into the ColorSelection received from ColorSelector, and their shown color is
 * palette.colors[colorIndexes[slot]], so changing a slot's contents recolors painted tiles.
 * Loading raises OnPicrossImageLoaded so ColorSelector sets up the slots before pixels are placed;
 * saving and testing write the painted tiles and slots to XML. Painting, saving and testing do
 * nothing until a ColorSelection has arrived.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PicrossImageEditor : MonoBehaviour
{
    public delegate void PicrossImageAction(PicrossImage image);
    public static event PicrossImageAction OnPicrossImageLoaded;

    private const int GRID_WIDTH = Const.BOARD_WIDTH;
    private const int GRID_HEIGHT = Const.BOARD_HEIGHT;
    protected const string IMAGE_FOLDER = "Assets/Resources/PicrossImages/";
    protected const string RESOURCE_PATH = Const.IMAGE_RESOURCE_PATH;

    public InputField nameInput;
    public InputField levelTitleInput;

    private PicrossPalette palette;
    private ColorSelector.ColorSelection colorSelection;
    private List<EditorTile> tiles;

    // Use this for initialization
    void Start()
    {
        tiles = new List<EditorTile>();
        palette = Resources.Load<PicrossPalette>("Palette");

        composeEditorGrid();
        nameInput.text = "edited";

        ColorSelector.OnColorSelectionChanged += onColorSelectionChanged;
    }

    private void OnDestroy()
    {
        ColorSelector.OnColorSelectionChanged -= onColorSelectionChanged;
    }

    // Update is called once per frame
    void Update()
    {
        if(colorSelection == null)
        {
            return;
        }

        if (Input.GetMouseButton(0))
        {
            EditorTile tile = raycastEditorTile();
            if (tile != null)
            {
                setTileColorIndex(tile, colorSelection.activeColorIndex);
            }
        }
        // Checked after the left button, so with both buttons held the tile ends the frame erased.
        if (Input.GetMouseButton(1))
        {
            EditorTile tile = raycastEditorTile();
            if (tile != null)
            {
                setTileColorIndex(tile, -1);
            }
        }
    }

    public void onNewImage()
    {
        foreach(EditorTile tile in tiles)
        {
            tile.colorIndex = -1;
            tile.Sprite = palette.emptySprite;
            tile.Color = Color.white;
        }
    }

    public void onLoadImage()
    {
        // A missing resource leaves the grid untouched.
        TextAsset picrossFile = Resources.Load<TextAsset>(RESOURCE_PATH + nameInput.text);
        if(picrossFile == null)
        {
            return;
        }
        PicrossImage image = PicrossImage.Load(picrossFile);
        onNewImage();

        // Listeners run synchronously: ColorSelector's handler rebuilds and sends the
        // ColorSelection, and onColorSelectionChanged stores it before the pixel loop below reads
        // colorSelection.
        if(OnPicrossImageLoaded != null)
        {
            OnPicrossImageLoaded(image);
        }

        foreach (PicrossPixel pixel in image.pixels)
        {
            // Linear search over all tiles for each pixel.
            EditorTile tile = tiles.Find((myTile) => { 
                return myTile.x == pixel.x && myTile.y == pixel.y; 
            });
            tile.colorIndex = pixel.colorIndex;
            tile.Sprite = palette.fullSprite;
            // pixel.colorIndex is a slot, mapped through the loaded slots to a palette color.
            tile.Color = palette.colors[colorSelection.colorIndexes[pixel.colorIndex]];
        }
    }

    public void onSaveImage()
    {
        if(colorSelection == null)
        {
            return;
        }

        //Create new Picross Image
        PicrossImage image = new PicrossImage();

        image.name = levelTitleInput.text;
        // The slots become the image palette in order, so the saved pixel slots stay valid against
        // it.
        foreach (int colorIndex in colorSelection.colorIndexes)
        {
            image.colorPalette.Add(colorIndex);
        }

        foreach (EditorTile tile in tiles)
        {
            if(tile.colorIndex != -1)
            {
                PicrossPixel pixel = new PicrossPixel();
                pixel.x = tile.x;
                pixel.y = tile.y;
                pixel.colorIndex = tile.colorIndex;
                image.pixels.Add(pixel);
            }
        }

        // Written as a file under the project's Assets folder, with the name input as the file
        // name.
        image.Save(IMAGE_FOLDER + nameInput.text + ".xml");
    }

    public void onTestImage()
    {
        if(colorSelection == null)
        {
            return;
        }

        PicrossImage image = new PicrossImage();
        foreach (int colorIndex in colorSelection.colorIndexes)
        {
            image.colorPalette.Add(colorIndex);
        }

        foreach (EditorTile tile in tiles)
        {
            if (tile.colorIndex != -1)
            {
                PicrossPixel pixel = new PicrossPixel();
                pixel.x = tile.x;
                pixel.y = tile.y;
                pixel.colorIndex = tile.colorIndex;
                image.pixels.Add(pixel);
            }
        }

        // The test image always goes to edited.xml, and the editorTest preference is set to 1
        // before the puzzle scene loads.
        image.Save(IMAGE_FOLDER + "edited.xml");
        PlayerPrefs.SetInt("editorTest", 1);
        SceneManager.LoadScene(Const.PUZZLE_SCENE_INDEX);
    }

    private void setTileColorIndex(EditorTile tile, int index)
    {
        tile.colorIndex = index;
        if(index !=-1)
        {
            tile.Sprite = palette.fullSprite;
            // index is a slot position into colorIndexes, not a palette index.
            tile.Color = palette.colors[colorSelection.colorIndexes[index]];
        }
        else
        {
            tile.Sprite = palette.emptySprite;
            tile.Color = Color.white;
        }
    }

    private void composeEditorGrid()
    {
        GameObject tilePrefab = Resources.Load<GameObject>("PicrossEditor/EditorTile");
        for (int x = 0; x < GRID_WIDTH; ++x)
        {
            for(int y = 0; y < GRID_HEIGHT; ++y)
            {
                GameObject tile = Instantiate(tilePrefab);
                // Integer division centers the grid: for a width of 10, x values 0 to 9 are placed
                // at -5 to 4.
                tile.transform.position = new Vector3(x-GRID_WIDTH/2, y-GRID_HEIGHT/2, 0);

                EditorTile editorTile = tile.GetComponent<EditorTile>();
                editorTile.x = x;
                editorTile.y = y;
                tiles.Add(editorTile);
            }
        }
    }

    private EditorTile raycastEditorTile()
    {
        Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A zero-direction ray only tests colliders at the cursor point itself.
        RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero);
        if (hit.collider != null)
        {
            EditorTile tile = hit.collider.gameObject.GetComponent<EditorTile>();
            if (tile != null)
            {
                return tile;
            }
        }
        return null;
    }

    private void onColorSelectionChanged(ColorSelector.ColorSelection colorSelection)
    {
        // The parameter shadows the field; the stored object is the one ColorSelector keeps
        // refilling, so later changes show up here.
        this.colorSelection = colorSelection;
        foreach (EditorTile tile in tiles)
        {
            if (tile.colorIndex != -1)
            {
                tile.Color = palette.colors[colorSelection.colorIndexes[tile.colorIndex]];
            }
        }
    }
}
