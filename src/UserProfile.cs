using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The player's state. Levels (score, stars, status and statistics of every unlocked level,
/// tournament levels included) are kept in persistentDataPath/LevelData.xml; the profile's
/// statistics (first/active playing days, spent amount, installed games, purchases) in
/// persistentDataPath/UserData.xml; coins, powers, counters, the last unlocked level, the name
/// and the avatar in PlayerPrefs. Everything is loaded when the profile wakes.
/// </summary>
public partial class UserProfile : MonoBehaviour
{
	public enum XmlToSave
	{
		LevelXml,
		UserXml
	}

	const string LevelXmlName = "LevelData.xml";
	const string UserXmlName = "UserData.xml";

	static UserProfile _instance;

	/// <summary>
	/// The profile of the running game; made on first use when no scene object carries it.
	/// </summary>
	public static UserProfile instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<UserProfile>();
				if (_instance == null)
					_instance = new GameObject("UserProfile").AddComponent<UserProfile>();
			}
			if (!_instance.isLoaded)
				_instance.LoadProfile();
			return _instance;
		}
	}

	#region LEVEL_STATE
	public static int CurrentLevel = 1;
	public static int LastUnlokedLevel = 1;
	public static int Theme_LastUnlokedLevel = 1;
	/// <summary>Levels shipped in Resources (Xmls/Levels/Level-1, Level-2, ...), known before any screen is built.</summary>
	public static int TotalLevels = ShippedLevels();
	public static int EpisodeTotalLevels = 25;
	/// <summary>Name of the level the level editor opens; empty when none.</summary>
	public static string LevelName = string.Empty;

	public static List<LevelData> LevelDetails = new List<LevelData>();
	public static List<LevelData> ThemelevelDetails = new List<LevelData>();

	public List<EpisodeLastLevelDetails> AllEpisodeLastLevelDetails = new List<EpisodeLastLevelDetails>();
	public int TotalEpisodes;

	XDocument xdoc_levelData;
	bool isLoaded;
	#endregion

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		if (!isLoaded)
			LoadProfile();
	}

	/// <summary>
	/// Reads the whole stored profile into the statics and lists.
	/// </summary>
	void LoadProfile()
	{
		isLoaded = true;
		LoadUserPrefs();
		FillEpisodeDetails();
		ReadLevelXml();
		LoadUserXml();
		CurrentLevel = LastUnlokedLevel;
		Theme_LastUnlokedLevel = 1;
	}

	#region EPISODES
	/// <summary>
	/// TotalLevels is the number of level files shipped, from Level-1 up to the first gap; the
	/// map cuts them into episodes of EpisodeTotalLevels.
	/// </summary>
	static int ShippedLevels()
	{
		int levels = 0;
		while (Resources.Load<TextAsset>("Xmls/Levels/Level-" + (levels + 1)) != null)
			levels++;
		return Mathf.Max(1, levels);
	}

	void FillEpisodeDetails()
	{
		TotalLevels = ShippedLevels();

		AllEpisodeLastLevelDetails = new List<EpisodeLastLevelDetails>();
		int episode = 0;
		for (int first = 1; first <= TotalLevels; first += EpisodeTotalLevels)
		{
			episode++;
			int last = Mathf.Min(first + EpisodeTotalLevels - 1, TotalLevels);
			AllEpisodeLastLevelDetails.Add(new EpisodeLastLevelDetails(episode, last - first + 1, last));
		}
		TotalEpisodes = episode;
	}

	public int GetEpisodeNumberFromLevelNumber(int level)
	{
		if (level > TotalLevels)
			return TotalEpisodes;
		EpisodeLastLevelDetails details = AllEpisodeLastLevelDetails.Find(o => level <= o._lastLevelNumber);
		return details != null ? details._episodeNumber : 1;
	}
	#endregion

	#region UNLOCKED_LEVELS
	public static void SetCurrentLevel(int level)
	{
		CurrentLevel = level;
	}

	/// <summary>
	/// Unlocks the levels up to this one: every level below it gets its row, so the map shows
	/// them open.
	/// </summary>
	public static void SetLastUnlokedLevel(int level)
	{
		LastUnlokedLevel = Mathf.Clamp(level, 1, TotalLevels);
		PlayerPrefs.SetInt("LastUnlokedLevel", LastUnlokedLevel);
		PlayerPrefs.Save();
		instance.AddMissingLevelRows(LastUnlokedLevel, string.Empty);
	}

	/// <summary>
	/// Unlocks the running tournament's levels up to this one.
	/// </summary>
	public static void SetThemeLastUnlokedLevel(int level)
	{
		Theme_LastUnlokedLevel = Mathf.Max(1, level);
		string theme = instance.GetCurrentRunningSpecialTheme();
		if (theme != string.Empty)
			instance.AddMissingLevelRows(Theme_LastUnlokedLevel, theme);
	}

	void AddMissingLevelRows(int lastLevel, string theme)
	{
		bool added = false;
		for (int level = 1; level <= lastLevel; level++)
		{
			if (GetLevelData(level, theme) == null)
			{
				AddLevelRow(NewLevelData(level, theme));
				added = true;
			}
		}
		if (added)
			SaveAllXML(XmlToSave.LevelXml);
	}
	#endregion

	#region LEVEL_DATA
	static readonly PropertyInfo[] levelDataProperties = typeof(LevelData).GetProperties(BindingFlags.Public | BindingFlags.Instance);

	static string ThemeOf(string theme)
	{
		return theme ?? string.Empty;
	}

	List<LevelData> ListFor(string theme)
	{
		return ThemeOf(theme) == string.Empty ? LevelDetails : ThemelevelDetails;
	}

	LevelData NewLevelData(int level, string theme)
	{
		return new LevelData
		{
			LevelNo = level,
			EpisodeNumber = GetEpisodeNumberFromLevelNumber(level),
			Unique_Id = uniqueId,
			TotalCoins = CurrencyBalance,
			Theme = ThemeOf(theme)
		};
	}

	/// <summary>
	/// The stored row of a level (of the given tournament theme, or of the map when empty);
	/// null when the level has no row yet.
	/// </summary>
	public LevelData GetLevelData(int level, string theme = "")
	{
		theme = ThemeOf(theme);
		return ListFor(theme).Find(o => o.LevelNo == level && ThemeOf(o.Theme) == theme);
	}

	/// <summary>
	/// Stores the changed row of a level; with doSave the file is written at once.
	/// </summary>
	public void UpdateLevelData(LevelData data, bool doSave, string theme)
	{
		if (data == null)
			return;
		data.Theme = ThemeOf(theme);
		KeepInList(data);
		UpdateXmlData(data);
		if (doSave)
			SaveAllXML(XmlToSave.LevelXml);
	}

	/// <summary>
	/// Writes a new row into the level file (the caller has usually listed it already).
	/// </summary>
	public void AddNewDataToXML(LevelData data, bool doSave, string theme)
	{
		UpdateLevelData(data, doSave, theme);
	}

	/// <summary>
	/// Gives a level its first row, with default values, and saves it.
	/// </summary>
	public void CreatenodeWithDefaultValue(int level, string theme)
	{
		if (GetLevelData(level, theme) == null)
			AddLevelRow(NewLevelData(level, theme));
		SaveAllXML(XmlToSave.LevelXml);
	}

	/// <summary>
	/// Copies the row's current values into its element of the level file (not yet saved).
	/// </summary>
	public void UpdateXmlData(LevelData data)
	{
		if (data == null)
			return;
		XElement row = FindLevelElement(data.LevelNo, ThemeOf(data.Theme));
		XElement values = ToElement("Level", data, levelDataProperties);
		if (row == null)
			xdoc_levelData.Root.Add(values);
		else
			row.ReplaceAttributes(values.Attributes());
	}

	void AddLevelRow(LevelData data)
	{
		ListFor(data.Theme).Add(data);
		UpdateXmlData(data);
	}

	void KeepInList(LevelData data)
	{
		List<LevelData> list = ListFor(data.Theme);
		if (list.Contains(data))
			return;
		LevelData old = list.Find(o => o.LevelNo == data.LevelNo && ThemeOf(o.Theme) == ThemeOf(data.Theme));
		if (old != null)
			list[list.IndexOf(old)] = data;
		else
			list.Add(data);
	}

	XElement FindLevelElement(int level, string theme)
	{
		return xdoc_levelData.Root.Elements("Level").FirstOrDefault(e =>
			(string)e.Attribute("LevelNo") == level.ToString(CultureInfo.InvariantCulture) && ((string)e.Attribute("Theme") ?? string.Empty) == theme);
	}

	/// <summary>
	/// Adds (or updates) a level's score and status, as the Facebook level merge does.
	/// </summary>
	public void Insert_Level_Data(int level, int score, int status)
	{
		LevelData data = GetLevelData(level, string.Empty);
		if (data == null)
		{
			data = NewLevelData(level, string.Empty);
			AddLevelRow(data);
		}
		data.LevelScore = score;
		data.Status = status;
		UpdateXmlData(data);
	}

	/// <summary>
	/// Takes the score and status of the given row into the stored row of that level (a new row
	/// when it has none); with doSave the file is written at once.
	/// </summary>
	public void Update_Level_Data(LevelData data, bool doSave)
	{
		Insert_Level_Data(data.LevelNo, data.LevelScore, data.Status);
		if (doSave)
			SaveAllXML(XmlToSave.LevelXml);
	}

	/// <summary>
	/// Forgets every map level (not yet saved); used before another player's levels are taken.
	/// </summary>
	public void Delete_All_Level_Data()
	{
		LevelDetails.Clear();
		xdoc_levelData.Root.Elements("Level").Where(e => ((string)e.Attribute("Theme") ?? string.Empty) == string.Empty).Remove();
	}

	/// <summary>
	/// After the Facebook level merge the last level with a row is the last unlocked one.
	/// </summary>
	public void FBLevelUpdateSucessfully()
	{
		if (LevelDetails.Count > 0)
			SetLastUnlokedLevel(LevelDetails.Max(o => o.LevelNo));
		SaveAllXML(XmlToSave.LevelXml);
	}

	/// <summary>
	/// Deletes the level file and starts again from level 1.
	/// </summary>
	public void DeleteLevelData()
	{
		System.IO.File.Delete(System.IO.Path.Combine(Application.persistentDataPath, LevelXmlName));
		LevelDetails = new List<LevelData>();
		ThemelevelDetails = new List<LevelData>();
		xdoc_levelData = NewLevelXml();
		PlayerPrefs.DeleteKey("LastUnlokedLevel");
		LastUnlokedLevel = 1;
		CurrentLevel = 1;
		Theme_LastUnlokedLevel = 1;
		AddMissingLevelRows(1, string.Empty);
	}

	/// <summary>
	/// Reads the level file into LevelDetails and ThemelevelDetails (yield it from a coroutine).
	/// </summary>
	public IEnumerator LoadLevelData()
	{
		ReadLevelXml();
		yield return null;
	}

	static XDocument NewLevelXml()
	{
		return new XDocument(new XElement("LevelData"));
	}

	void ReadLevelXml()
	{
		xdoc_levelData = XMLParser.ParseXML(LevelXmlName, XMLParser.FileLocation.PersistantResource, false, "None");
		if (xdoc_levelData == null || xdoc_levelData.Root == null)
			xdoc_levelData = NewLevelXml();

		LevelDetails = new List<LevelData>();
		ThemelevelDetails = new List<LevelData>();
		foreach (XElement row in xdoc_levelData.Root.Elements("Level"))
		{
			LevelData data = new LevelData();
			FillFromElement(row, data, levelDataProperties);
			data.Theme = ThemeOf(data.Theme);
			ListFor(data.Theme).Add(data);
		}

		// The unlocked level is the later of the stored one and the last level with a row.
		if (LevelDetails.Count > 0)
			LastUnlokedLevel = Mathf.Max(LastUnlokedLevel, LevelDetails.Max(o => o.LevelNo));
		LastUnlokedLevel = Mathf.Clamp(LastUnlokedLevel, 1, TotalLevels);
		AddMissingLevelRows(LastUnlokedLevel, string.Empty);
	}

	/// <summary>
	/// Writes the level file or the profile file to persistentDataPath.
	/// </summary>
	public void SaveAllXML(XmlToSave xmlToSave)
	{
		if (xmlToSave == XmlToSave.LevelXml)
			XMLParser.SaveXML(xdoc_levelData, LevelXmlName);
		else
			XMLParser.SaveXML(xdoc_userData, UserXmlName);
	}

	/// <summary>
	/// A level sent by the server for this player, saved under its encrypted name in the given
	/// folder; null when there is none.
	/// </summary>
	public XDocument CheckIfLevelExists(string levelName, string directory)
	{
		string fileName = DataEncryptor.Encrypt(levelName + ".xml").Replace('/', '#');
		return XMLParser.ParseXML(fileName, XMLParser.FileLocation.PersistantResource, true, directory);
	}

	static XElement ToElement(string name, object source, PropertyInfo[] properties)
	{
		XElement element = new XElement(name);
		foreach (PropertyInfo property in properties)
		{
			object value = property.GetValue(source, null);
			if (value != null)
				element.SetAttributeValue(property.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		return element;
	}

	static void FillFromElement(XElement element, object target, PropertyInfo[] properties)
	{
		foreach (PropertyInfo property in properties)
		{
			XAttribute attribute = element.Attribute(property.Name);
			if (attribute == null || !property.CanWrite)
				continue;
			if (property.PropertyType == typeof(int))
			{
				int number;
				if (int.TryParse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
					property.SetValue(target, number, null);
			}
			else if (property.PropertyType == typeof(string))
			{
				property.SetValue(target, attribute.Value, null);
			}
		}
	}
	#endregion

	#region TOURNAMENT_LEVELS
	/// <summary>
	/// The tournament whose levels are being played, or empty on the normal map.
	/// </summary>
	public string GetCurrentRunningSpecialTheme()
	{
		TournamentManager tournament = Singleton<TournamentManager>.Instance;
		if (tournament != null && tournament.IsTournamentLevelRunning && !string.IsNullOrEmpty(tournament.RunningTournamentName))
			return tournament.RunningTournamentName;
		return string.Empty;
	}

	/// <summary>
	/// The rows of a tournament's levels; its first level is always open.
	/// </summary>
	public List<LevelData> GetThemeLevelDetails(string theme)
	{
		if (GetLevelData(1, theme) == null)
			CreatenodeWithDefaultValue(1, theme);
		return ThemelevelDetails.FindAll(o => o.Theme == theme);
	}

	/// <summary>
	/// The last unlocked level of a tournament (its highest level with a row).
	/// </summary>
	public int GetThemeLastLevel(string theme)
	{
		List<LevelData> levels = ThemelevelDetails.FindAll(o => o.Theme == theme);
		return levels.Count > 0 ? levels.Max(o => o.LevelNo) : 1;
	}

	/// <summary>
	/// Drops a tournament's progress: it starts again from its first level.
	/// </summary>
	public void DeleteLevelProgress_Tournament(TournamentTypes tournamentType, bool doSave)
	{
		string theme = tournamentType.ToString();
		RemoveThemeRows(o => o == theme);
		Theme_LastUnlokedLevel = 1;
		if (GetLevelData(1, theme) == null)
			AddLevelRow(NewLevelData(1, theme));
		if (doSave)
			SaveAllXML(XmlToSave.LevelXml);
	}

	/// <summary>
	/// Drops the progress of every tournament.
	/// </summary>
	public void DeleteAllProgress_Tournament()
	{
		RemoveThemeRows(o => o != string.Empty);
		Theme_LastUnlokedLevel = 1;
		SaveAllXML(XmlToSave.LevelXml);
	}

	void RemoveThemeRows(Func<string, bool> isRemoved)
	{
		ThemelevelDetails.RemoveAll(o => isRemoved(ThemeOf(o.Theme)));
		xdoc_levelData.Root.Elements("Level").Where(e => isRemoved((string)e.Attribute("Theme") ?? string.Empty)).Remove();
	}
	#endregion
}
