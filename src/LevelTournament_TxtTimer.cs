/*
 * Copies the tournament countdown text into a Text, using its own Text component when none is
 * assigned. It shows "00:00:00" until the first timer event and listens only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTournament_TxtTimer : MonoBehaviour {

    public Text txtTimer;
    
	void OnEnable()
    {
        LevelTournamentTimer.OnLevelTournamentTimerUpdateEvent += LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent;
        if (txtTimer == null) txtTimer = GetComponent<Text>();
        txtTimer.text = "00:00:00";
    }

    void LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent(string obj)
    {
        txtTimer.text = obj;
    }

    void OnDisable()
    {
        LevelTournamentTimer.OnLevelTournamentTimerUpdateEvent -= LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent;
    }
}
