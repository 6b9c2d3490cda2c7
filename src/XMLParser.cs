using System;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads XML shipped in Resources and reads/writes the player's XML files under
/// Application.persistentDataPath. Relative paths are relative to persistentDataPath. A directory
/// passed by name ("LeaderboardXMLs", "SpecialLevels", ...) is stored under its
/// DataEncryptor.GetEncryptedString key when the caller says it is encrypted; "None" means no
/// directory.
/// </summary>
public static class XMLParser
{
	public enum FileLocation
	{
		ApplicationResource,
		PersistantResource
	}

	public enum PersistantDirectory
	{
		SpecialLevels,
		Episodelevels
	}

	const string NoDirectory = "None";

	static string DirectoryPath(string directory, bool isDirectoryEncrypted)
	{
		if (string.IsNullOrEmpty(directory) || directory == NoDirectory)
			return Application.persistentDataPath;
		return Path.Combine(Application.persistentDataPath, isDirectoryEncrypted ? DataEncryptor.GetEncryptedString(directory) : directory);
	}

	static string PersistentPath(string relativePath)
	{
		return Path.Combine(Application.persistentDataPath, relativePath);
	}

	public static XDocument ParseXML(string name, FileLocation location)
	{
		return ParseXML(name, location, false, NoDirectory);
	}

	/// <summary>
	/// Returns the document, or null when the file is missing or is not valid XML.
	/// </summary>
	public static XDocument ParseXML(string name, FileLocation location, bool isDirectoryEncrypted, string directory = NoDirectory)
	{
		try
		{
			if (location == FileLocation.ApplicationResource)
			{
				string resourcePath = (string.IsNullOrEmpty(directory) || directory == NoDirectory) ? name : directory + "/" + name;
				TextAsset asset = Resources.Load<TextAsset>(resourcePath);
				return asset == null ? null : XDocument.Parse(asset.text);
			}

			string path = Path.Combine(DirectoryPath(directory, isDirectoryEncrypted), name);
			return File.Exists(path) ? XDocument.Load(path) : null;
		}
		catch (Exception e)
		{
			Debug.LogError("XMLParser: cannot read " + name + ": " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// Writes the document to persistentDataPath/relativePath, creating its folder when asked.
	/// The file is written beside and then moved into place, so a crash never leaves half a file.
	/// </summary>
	public static void SaveXML(XDocument xDoc, string relativePath, bool createDirectory = true)
	{
		if (xDoc == null)
			return;
		WriteFile(xDoc, PersistentPath(relativePath), createDirectory);
	}

	public static void SaveXMLToPath(XDocument xDoc, string fileName, string directory, bool isDirectoryEncrypted)
	{
		if (xDoc == null)
			return;
		WriteFile(xDoc, Path.Combine(DirectoryPath(directory, isDirectoryEncrypted), fileName), true);
	}

	static void WriteFile(XDocument xDoc, string path, bool createDirectory)
	{
		string folder = Path.GetDirectoryName(path);
		if (createDirectory && !string.IsNullOrEmpty(folder))
			Directory.CreateDirectory(folder);
		string temp = path + ".tmp";
		xDoc.Save(temp);
		File.Move(temp, path, true);
	}

	public static bool FileExists(string name, FileLocation location)
	{
		if (location == FileLocation.ApplicationResource)
			return Resources.Load<TextAsset>(name) != null;
		return File.Exists(PersistentPath(name));
	}

	public static bool fileExists(string name, FileLocation location)
	{
		return FileExists(name, location);
	}

	/// <summary>
	/// Whether the folder kept under the encrypted form of this name exists.
	/// </summary>
	public static bool DirectoryExists(string directory)
	{
		return Directory.Exists(DirectoryPath(directory, true));
	}
}
