using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Top-level XML model of the level list: a sequence of chapters under a "chapters" element. Save
/// writes it to a file path and replaces any existing file, while Load parses a TextAsset's text.
/// </summary>
public class PicrossLevels
{
	[XmlArray("chapters")]
	public List<PicrossChapter> chapters;

	public PicrossLevels()
	{
		this.chapters = new List<PicrossChapter>();
	}

	public void Save(string path)
	{
		var serializer = new XmlSerializer(typeof(PicrossLevels));
		using (var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}

	public static PicrossLevels Load(TextAsset asset)
	{
		var serializer = new XmlSerializer(typeof(PicrossLevels));
		using (var reader = new StringReader(asset.text))
		{
			return serializer.Deserialize(reader) as PicrossLevels;
		}
	}
}
