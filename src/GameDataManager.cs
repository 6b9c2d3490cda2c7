using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Takes level rows merged from the server into the player's levels (UserProfile), and gives
/// a score to a level missing from the server's rows.
/// </summary>
public class GameDataManager
{
	static GameDataManager _instance;

	public static GameDataManager instance
	{
		get
		{
			if (_instance == null)
				_instance = new GameDataManager();
			return _instance;
		}
	}

	static readonly PropertyInfo[] levelDataProperties = typeof(LevelData).GetProperties(BindingFlags.Public | BindingFlags.Instance);

	/// <summary>
	/// For each listed level, the merged row replaces the player's row of that level (or becomes
	/// it). The caller saves the level file afterwards.
	/// </summary>
	public void Update_Level_Data(List<int> levelNumbers, List<LevelData> mergedData)
	{
		foreach (int levelNo in levelNumbers)
		{
			LevelData merged = mergedData.Find(o => o.LevelNo == levelNo);
			if (merged == null)
				continue;

			LevelData stored = UserProfile.instance.GetLevelData(levelNo, string.Empty);
			if (stored == null)
			{
				UserProfile.LevelDetails.Add(merged);
				UserProfile.instance.AddNewDataToXML(merged, false, string.Empty);
			}
			else
			{
				if (stored != merged)
					foreach (PropertyInfo property in levelDataProperties)
						if (property.CanWrite)
							property.SetValue(stored, property.GetValue(merged, null), null);
				UserProfile.instance.UpdateLevelData(stored, false, string.Empty);
			}
		}
	}

	/// <summary>
	/// The score given to a level the player passed but whose score was lost: the level's
	/// one-star score (10000 when the level sets none).
	/// </summary>
	public int Reset_Server_Score(int levelNo)
	{
		TextAsset level = Resources.Load<TextAsset>("Xmls/Levels/Level-" + levelNo);
		if (level == null)
			return 0;
		XElement star = XDocument.Parse(level.text).Root.Element("Star");
		int oneStar = star == null ? 0 : star.Value.Split(',').Select(s => s.Trim()).Select(s => { int v; return int.TryParse(s, out v) ? v : 0; }).FirstOrDefault();
		return oneStar == 0 ? 10000 : oneStar;
	}
}
