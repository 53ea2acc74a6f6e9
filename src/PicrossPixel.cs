/*
 * One coloured image cell, stored as x, y and color XML attributes.
 */
using System.Xml.Serialization;

[XmlType("pixel")]
public class PicrossPixel
{
	[XmlAttribute("x")]
	public int x;
	[XmlAttribute("y")]
	public int y;
	[XmlAttribute("color")]
	public int colorIndex;
}
