/*
 * Shows how many tournament levels remain, 0.2 s after enabling, while a level tournament runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTournamentTextSetter : MonoBehaviour
{
	public Text txtLevel;

	void OnEnable ()
	{
		Invoke ("SetText", 0.2f);
	}

	void SetText ()
	{
		if (TournamentManager.Instance.GetCurrentRunningLevelTournamentName () != string.Empty) {
			// With 10 levels and theme level 4 last unlocked, 10 - 3 gives 7 left; a result of
			// zero or less leaves the text unchanged.
			int levelLeft = LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels - (UserProfile.Theme_LastUnlokedLevel - 1);
			if (levelLeft > 0) {
				txtLevel.setFormattedTextWithID ("txtEvent_LevelLeft", new TextFormation ("###", levelLeft.ToString ()));
			}
		}
	}
}
