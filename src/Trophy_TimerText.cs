/*
 * Mirrors the tournament countdown into this object's Text, listening only while enabled and
 * showing 00:00:00 until the next tick arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trophy_TimerText : MonoBehaviour
{
	Text txtTimer_Repeat;
	void OnEnable()
	{
		Trophy_Timer.onTrophyTournamentTimerUpdateText += TrophyTimer_OnUpdateEvent;
		txtTimer_Repeat = transform.GetComponent<Text>();
		if (txtTimer_Repeat == null)
		{
			txtTimer_Repeat = GetComponent<Text>();
		}
		txtTimer_Repeat.text = "00:00:00";
	}

	private void TrophyTimer_OnUpdateEvent(string obj)
	{
		txtTimer_Repeat.text = obj;
	}

	private void OnDisable()
	{
		Trophy_Timer.onTrophyTournamentTimerUpdateText -= TrophyTimer_OnUpdateEvent;
	}
}
