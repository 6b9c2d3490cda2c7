using UnityEngine;

/// <summary>
/// Chooses which file of a level is played. The server may give the player a different version
/// of the next level (DataBaseManager stores it as "NextLevelDifficulty" = "&lt;level&gt;_&lt;suffix&gt;",
/// e.g. "12_MP"); that level then loads Level-12_MP. Every other level, or a version that is not
/// shipped, plays the regular Level-N.
/// </summary>
public class LevelLoader
{
	static LevelLoader _instance;

	public static LevelLoader instance
	{
		get
		{
			if (_instance == null)
				_instance = new LevelLoader();
			return _instance;
		}
	}

	public LevelType GetLevelType(int level)
	{
		string[] next = PlayerPrefs.GetString("NextLevelDifficulty", string.Empty).Split('_');
		if (next.Length < 2 || next[0] != level.ToString())
			return LevelType.Regular;

		LevelType type;
		switch (next[1])
		{
		case "1":
			type = LevelType.Alternate;
			break;
		case "MP":
			type = LevelType.MediumPlus;
			break;
		case "SP":
			type = LevelType.SuperEasy;
			break;
		default:
			return LevelType.Regular;
		}

		// A version that is not shipped falls back to the regular level.
		return Resources.Load<TextAsset>("Xmls/Levels/Level-" + level + "_" + next[1]) != null ? type : LevelType.Regular;
	}
}
