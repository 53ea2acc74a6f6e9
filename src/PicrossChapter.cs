/*
 * XML-serialized chapter entry holding a chapter string and five level strings.
 */
using System.Xml.Serialization;

[XmlType("chapter")]
public class PicrossChapter
{
	public string chapter;
	public string level1;
	public string level2;
	public string level3;
	public string level4;
	public string level5;
}
