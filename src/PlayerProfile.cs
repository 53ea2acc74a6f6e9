/*
 * Stores one player's volumes, game mode, solved-level count and item counts. They are kept as an
 * XML file named after the player, in a folder under the user's documents directory. Static
 * helpers check, load, count and delete profile files by name. getSaveFolder alone builds that
 * folder path from the product name.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class PlayerProfile
{
	public const int JURNEY_GAME_MODE = 0;
	public const int TEA_TIME_GAME_MODE = 1;
	public const int BRAIN_HEAT_MODE = 2;
	/// <summary>
	/// The enum values reuse the int constants, so casting the stored gameMode int to GameMode
	/// gives the matching member.
	/// </summary>
	public enum GameMode { STANDART = JURNEY_GAME_MODE, TEA_TIME = TEA_TIME_GAME_MODE, BRAIN_BREAKER = BRAIN_HEAT_MODE }

	public string playerName;
	public float audioVolume;
	public float musicVolume;
	public int gameMode;
	public int solvedLevels;
	public int hammerCount;
	public int bombCount;
	public int canCount;

	public void Save()
	{
		// playerName becomes the file name, so Save and a later Load with the same name refer to
		// the same file.
		var filePath = Path.Combine(getSaveFolder(), playerName + ".xml");
		var serializer = new XmlSerializer(typeof(PlayerProfile));
		using (var stream = new FileStream(filePath, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}

	public static PlayerProfile Load(string profileName)
	{
		var path = Path.Combine(getSaveFolder(), profileName + ".xml");
		var serializer = new XmlSerializer(typeof(PlayerProfile));
		using (var stream = new FileStream(path, FileMode.Open))
		{
			return serializer.Deserialize(stream) as PlayerProfile;
		}
	}

	/// <summary>
	/// Creates the folder if it is missing, then looks for an exact, case-sensitive string match on
	/// the full file name.
	/// </summary>
	public static bool Exist(string profileName)
	{
		var profilesFolder = getSaveFolder();
		if (!Directory.Exists(profilesFolder))
		{
			Directory.CreateDirectory(profilesFolder);
		}

		var directory = new DirectoryInfo(profilesFolder);
		var myFiles = new List<FileInfo>(directory.GetFiles("*.xml"));

		var searchedFile = myFiles.Find(myFile => myFile.Name == profileName + ".xml");
		if (searchedFile != null)  //the file really exist
			return true;

		return false;
	}

	public static void Delete(string profileName)
	{
		var profilePath = Path.Combine(getSaveFolder(), profileName + ".xml");
		File.Delete(profilePath);
	}

	public static int Count()
	{
		// CreateDirectory returns the existing directory when there is one, so this call also
		// creates the folder on first use; every .xml file in it is counted.
		var directory = Directory.CreateDirectory(getSaveFolder());
		var myFiles = new List<FileInfo>(directory.GetFiles("*.xml"));
		return myFiles.Count;
	}

	public static string getSaveFolder()
	{
		var myDocuments = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
		return Path.Combine(myDocuments, Application.productName + Path.DirectorySeparatorChar);
	}
}
