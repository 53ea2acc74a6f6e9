/*
 * Lets the user choose which palette entries an image uses. Each ColorIndexGroup pairs an input
 * holding a palette index with a button showing that color, and only the first numberOfColors
 * groups are enabled. An image load, an edited index or a new color count each updates the groups
 * and then calls modifyColorSelection, which rebuilds the shared ColorSelection from the enabled
 * inputs and raises OnColorSelectionChanged. Listeners receive the same ColorSelection object
 * every time, so a stored reference sees later rebuilds. Enabled groups always form a prefix of
 * colorIndexGroups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorSelector : MonoBehaviour
{
    public delegate void ColorSelectionAction(ColorSelection selection);

    public List<ColorIndexGroup> colorIndexGroups;
    public Text selectedColorText;

    private PicrossPalette palette;
    private ColorSelection colorSelection;

    private int numberOfColors;

    public static event ColorSelectionAction OnColorSelectionChanged;

    /// <summary>
    /// activeColorIndex is a slot position within colorIndexes, not a palette index; for
    /// colorIndexes [3, 7] and activeColorIndex 1, painting uses palette.colors[7].
    /// </summary>
    public class ColorSelection
    {
        public int activeColorIndex;
        public List<int> colorIndexes;

        public ColorSelection()
        {
            activeColorIndex = 0;
            colorIndexes = new List<int>();
        }
    }

    [System.Serializable]
    public class ColorIndexGroup
    {
        public int index;
        public InputField input;
        public Button button;
    }

    // Use this for initialization
    void Start()
    {
        colorSelection = new ColorSelection();
        foreach (ColorIndexGroup group in colorIndexGroups)
        {
            group.input.interactable = false;
            // The typed text is ignored; every enabled group is re-read on each edit.
            group.input.onEndEdit.AddListener((string str) =>
            {
                onColorIndexChanged();
            });
            group.button.interactable = false;
        }

        palette = Resources.Load<PicrossPalette>("Palette");
        PicrossImageEditor.OnPicrossImageLoaded += onPicrossImageLoaded;
    }

    private void OnDestroy()
    {
        PicrossImageEditor.OnPicrossImageLoaded -= onPicrossImageLoaded;
    }

    public void onPicrossImageLoaded(PicrossImage image)
    {
        // Not clamped to the group count; with more palette entries than groups, the loops below
        // stop at the last group.
        numberOfColors = image.colorPalette.Count;
        int index = 0;

        resetGroup();
        foreach (ColorIndexGroup group in colorIndexGroups)
        {
            if (index >= numberOfColors)
            {
                break;
            }

            group.input.interactable = true;
            group.button.interactable = true;
            int colorIndex = image.colorPalette[index];
            group.input.text = colorIndex + "";

            ColorBlock colors = group.button.colors;
            colors.normalColor = palette.colors[colorIndex];
            colors.highlightedColor = palette.colors[colorIndex];
            group.button.colors = colors;

            index++;
        }
        modifyColorSelection();
    }

    public void onColorIndexChanged()
    {
        foreach (ColorIndexGroup group in colorIndexGroups)
        {
            // Stops at the first disabled group, because enabled groups are a prefix.
            if (!group.input.interactable)
            {
                break;
            }

            int index;
            // Text that is no number, or an index outside the palette, is reset to 0 and the button
            // keeps its previous color.
            if (!int.TryParse(group.input.text, out index) || index < 0 || index >= palette.colors.Count)
            {
                group.input.text = "0";
                continue;
            }

            ColorBlock colors = group.button.colors;
            colors.normalColor = palette.colors[index];
            colors.highlightedColor = palette.colors[index];
            group.button.colors = colors;
        }
        modifyColorSelection();
    }

    public void onNumberOfColorsChanged(string value)
    {
        // Values above the number of groups enable every group.
        numberOfColors = System.Math.Min(int.Parse(value), colorIndexGroups.Count);
        // Everything is disabled first, so lowering the count turns off the trailing groups.
        resetGroup();
        
        for (int index = 0; index < numberOfColors; index++)
        {
            ColorIndexGroup group = colorIndexGroups[index];
            group.input.interactable = true;
            group.button.interactable = true;
        }
        // The enabled slots are read, checked and colored as after an edit.
        onColorIndexChanged();
    }

    public void onColorSelected(int index)
    {
        // Stored as a slot position; modifyColorSelection re-raises the event so listeners pick up
        // the new active slot.
        colorSelection.activeColorIndex = index;
        selectedColorText.text = "Selected Index: " + index;
        modifyColorSelection();
    }

    private void resetGroup()
    {
        foreach (ColorIndexGroup group in colorIndexGroups)
        {
            group.input.interactable = false;
            group.button.interactable = false;
        }
    }

    private void modifyColorSelection()
    {
        // Cleared and refilled in place rather than replaced, which keeps the object that
        // listeners already hold.
        colorSelection.colorIndexes.Clear();
        
        int index = 0;
        foreach (ColorIndexGroup group in colorIndexGroups)
        {
            if (index >= numberOfColors)
            {
                break;
            }
            // Values come from the enabled inputs in order, so slot i holds group i's palette
            // index.
            colorSelection.colorIndexes.Add(int.Parse(group.input.text));
            index++;
        }
        
        if (OnColorSelectionChanged != null)
        {
            OnColorSelectionChanged(colorSelection);
        }
    }
}
