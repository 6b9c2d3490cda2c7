/*
 * Shows the cooldown in the localized txtNextFreeSpin string, filling its ##:##:## placeholder
 * from each Spin_Timer update while enabled, starting at 00:00:00.
 */
using UnityEngine;
using UnityEngine.UI;

public class Spin_TimerText : MonoBehaviour {

	public Text spinText;

	private void OnEnable()
	{
		Spin_Timer.OnSpinTimerTextUpdate += UpdateSpinTimerText;
		spinText = transform.GetComponent<Text>();
		spinText.text = LocaleManager.instance.GetFormattedTextFromID("txtNextFreeSpin", new TextFormation("##:##:##", "00:00:00"));
	}

	private void UpdateSpinTimerText(string obj)
	{
		if (spinText != null)
		{
			spinText.text =  LocaleManager.instance.GetFormattedTextFromID("txtNextFreeSpin",new TextFormation("##:##:##",obj));
		}
	}

	private void OnDisable()
	{
		Spin_Timer.OnSpinTimerTextUpdate -= UpdateSpinTimerText;
	}
}
