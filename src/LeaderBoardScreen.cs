using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The leaderboard the level-complete screen shows: the stored scores of the rivals on the level just
/// won and the player's own best, ranked by score (1 = best), one LeaderBoardContainer row each. It also holds
/// the looks the rows take (the player's row background, colours, frames and score backgrounds by
/// rank: index 0-2 the top three, 3 every other rank, 4 the player's own row).
/// </summary>
public class LeaderBoardScreen : MonoBehaviour
{
	public Sprite UserContainerBG;
	public List<Color> lst_rankColor = new List<Color>();
	public List<Color> lst_scoreColor = new List<Color>();
	public List<Sprite> lst_userFrame = new List<Sprite>();
	public List<Sprite> lst_scoreBG = new List<Sprite>();
	public Color currentUserName;
	public Color normalUserName;

	/// <summary>
	/// The parent of the rows and the row every other row is copied from (kept hidden).
	/// </summary>
	public Transform rowsContent;
	public LeaderBoardContainer rowTemplate;

	readonly List<LeaderBoardContainer> rows = new List<LeaderBoardContainer>();

	void OnEnable()
	{
		// Players under 13, or who gave no age, have no leaderboard.
		if (LeaderBoardManager_LC.Instance == null || !LeaderBoardManager_LC.Instance.isLeaderboardEneabled)
		{
			gameObject.SetActive(false);
			return;
		}
		DataBaseManager.OnUserLevelScoreFetched += ShowLevelScores;
		ShowLevelScores();
		// Asks the cloud for rivals' scores when the fetched ones do not reach past the player's
		// progress; the rows are drawn again when they arrive.
		LeaderBoardManager_LC.Instance.GetNextSlotLevelData();
	}

	void OnDisable()
	{
		DataBaseManager.OnUserLevelScoreFetched -= ShowLevelScores;
	}

	void ShowLevelScores()
	{
		if (LeaderBoardManager_LC.Instance == null || rowTemplate == null)
		{
			return;
		}

		int levelNumber = UserProfile.CurrentLevel;
		LevelData levelData = UserProfile.instance.GetLevelData(levelNumber, string.Empty);
		int playerScore = levelData != null ? levelData.LevelScore : 0;

		LeaderBoardManager_LC.Instance.GetLevelDetailsOnlevelStart(levelNumber);
		List<LevelScoreDetails> scoreDetails = LeaderBoardManager_LC.Instance.GetLevelDetailsOnLevelComplete(levelNumber, playerScore);

		rows.ForEach(o => Destroy(o.gameObject));
		rows.Clear();
		rowTemplate.gameObject.SetActive(false);
		Transform parent = rowsContent != null ? rowsContent : rowTemplate.transform.parent;

		for (int i = 0; i < scoreDetails.Count; i++)
		{
			// The list comes sorted by score, best first, so the place in it is the rank.
			scoreDetails[i].rank = i + 1;
			scoreDetails[i].rankToDisplay_anim = i + 1;

			LeaderBoardContainer row = Instantiate(rowTemplate, parent, false);
			row.name = "Row-" + (i + 1);
			row.screenObj = this;
			row.currentUserDetails = scoreDetails[i];
			row.gameObject.SetActive(true);
			// Drawn at its rank; the player's own row also gets its avatar edit button here.
			row.UpdateUserDetailsWithSpecificRank(i + 1);
			rows.Add(row);
		}
	}
}
