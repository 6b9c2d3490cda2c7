/*
 * Shows the repeat tournament countdown in this object's Text component. The label subscribes to
 * the timer's event while enabled and starts at "00:00:00".
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelTournament_TxtTimer_Repeat : MonoBehaviour
{
    Text txtTimer_Repeat;

    void OnEnable()
    {
        LevelTournamentTimer_Repeat.OnLevelTournamentRepeatModeTimerUpdateEvent += LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent;

        txtTimer_Repeat = transform.GetComponent<Text>();
        if (txtTimer_Repeat == null)
            txtTimer_Repeat = GetComponent<Text>();

        txtTimer_Repeat.text = "00:00:00";
    }

    void LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent(string obj)
    {
        // Shows zeros whenever the timer has no time left, whatever string arrives.
        if (LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat > 0)
            txtTimer_Repeat.text = obj;
        else
            txtTimer_Repeat.text = "00:00:00";
    }

    void OnDisable()
    {
        LevelTournamentTimer_Repeat.OnLevelTournamentRepeatModeTimerUpdateEvent -= LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent;
    }
}
