/*
 * XML model of one puzzle image: a list of palette indices plus coloured pixels. It is saved to a
 * file path and loaded from a TextAsset's text.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class PicrossImage
{
	public string name;
	[XmlArray("palette")]
	public List<int> colorPalette;
	/// <summary>
	/// Each pixel's colorIndex points into colorPalette, not straight into PicrossPalette.colors.
	/// </summary>
	[XmlArray("pixels")]
	public List<PicrossPixel> pixels;

	public PicrossImage()
	{
		this.colorPalette = new List<int>();
		this.pixels = new List<PicrossPixel>();
	}

	public void Save(string path)
	{
		var serializer = new XmlSerializer(typeof(PicrossImage));
		using (var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}

	public static PicrossImage Load(TextAsset asset)
	{
		var serializer = new XmlSerializer(typeof(PicrossImage));
		using (var reader = new StringReader(asset.text))
		{
			return serializer.Deserialize(reader) as PicrossImage;
		}
	}
}
