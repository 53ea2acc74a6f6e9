/*
 * One cell of the editor grid: x and y are its grid coordinates and colorIndex is its color slot,
 * or -1 when empty; Sprite and Color write to the SpriteRenderer found in Start.
 */
using UnityEngine;

public class EditorTile : MonoBehaviour
{
    public int x;
    public int y;
    public int colorIndex = -1;

    private SpriteRenderer spriteRenderer;

    public Sprite Sprite
    {
        set
        {
            spriteRenderer.sprite = value;
        }
    }

    public Color Color
    {
        set
        {
            spriteRenderer.color = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    }
}
