/*
 * Editor-creatable asset that bundles shared colours, cell and item sprites, hint backgrounds and
 * audio clips.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Palette", menuName = "Picross/ColorPalette", order = 1)]
public class PicrossPalette : ScriptableObject
{
	/// <summary>
	/// UtilityTasksSystem indexes this list with values taken from an image's colorPalette, so each
	/// of those values must be a valid index here.
	/// </summary>
	public List<Color> colors;
	public Sprite emptySprite;
	public Sprite fullSprite;
	public Sprite lockedSprite;
	public Sprite crossedSprite;
	public Sprite separatorSprite;
	public Sprite bombSprite;
	public Sprite hammerSprite;
	public Sprite canSprite;
	
	public Color crossedColor;
	public Color whiteHintBackground;
	public Color blackHintBackground;

	public AudioClip correctRevealSound;
	public AudioClip errorRevealSound;
	public AudioClip themeMusic;
	public List<AudioClip> musicTracks;
	public AudioClip victoryMusic;
}
