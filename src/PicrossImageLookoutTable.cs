using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps a list of image names in imageLookoutTable.xml under Application.dataPath, written and
/// read with XmlSerializer.
/// </summary>
public class PicrossImageLookoutTable
{
	[XmlArray("images")]
	public List<string> images;

	public PicrossImageLookoutTable()
	{
		this.images = new List<string>();
	}

	public void Save()
	{
		// Save overwrites any existing file through FileMode.Create.
		var path = Path.Combine(Application.dataPath, "imageLookoutTable.xml");
		var serializer = new XmlSerializer(typeof(PicrossImageLookoutTable));
		using (var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}

	public static PicrossImageLookoutTable Load()
	{
		var path = Path.Combine(Application.dataPath, "imageLookoutTable.xml");
		var serializer = new XmlSerializer(typeof(PicrossImageLookoutTable));
		// FileMode.Open throws FileNotFoundException if the file is missing, for example when Save
		// has never run.
		using (var stream = new FileStream(path, FileMode.Open))
		{
			return serializer.Deserialize(stream) as PicrossImageLookoutTable;
		}
	}
}
