/*
 * Shows the event's remaining time as HH:MM:SS, read once from the timer controller on enable and
 * then replaced by each string the controller sends through its update event.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LevelGiftEventTimer : MonoBehaviour 
{

	public Text txtTimer;

	private void OnEnable()
	{
		LevelGiftEventTimerController.OnLevelGiftTimerUpdateEvent += LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent;
		
		if(txtTimer == null)
		{
			txtTimer = GetComponent<Text>();
		}
		
		double totalSeconds = Singleton<LevelGiftEventTimerController>.Instance.RemainingTime;
		
		// For example, 3725 seconds gives 01:02:05; hours are not wrapped, so 90000 gives
		// 25:00:00.
		int hrs = (int)(totalSeconds/3600);
		int mins = (int)(totalSeconds % 3600)/60;
		int secs = (int) (totalSeconds%3600)%60;
		LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent(hrs.ToString("00") + ':' + mins.ToString("00") + ':' + secs.ToString("00"));
	}
	
	void LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent (string obj)
	{
		txtTimer.text = obj;
	}
	
	private void OnDisable()
	{
		LevelGiftEventTimerController.OnLevelGiftTimerUpdateEvent -= LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent;
	}
}
