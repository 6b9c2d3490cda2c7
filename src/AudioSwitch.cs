using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The music or the sound switch of a settings drawer: a Toggle whose onValueChanged is wired to
/// OnSwitchChanged. AudioManager keeps the choice in PlayerPrefs; turning music off stops the
/// music playing, turning it on starts the music of the screen shown.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class AudioSwitch : MonoBehaviour
{
	public bool isMusicSwitch;

	void OnEnable()
	{
		// Shows the kept choice without raising the toggle's event.
		GetComponent<Toggle>().SetIsOnWithoutNotify(isMusicSwitch ? AudioManager.isMusicEnabled : AudioManager.isSoundEnabled);
	}

	public void OnSwitchChanged(bool isOn)
	{
		if (!isMusicSwitch)
		{
			AudioManager.isSoundEnabled = isOn;
		}
		else
		{
			AudioManager.isMusicEnabled = isOn;
			if (!isOn)
			{
				if (Bg_Sound.instance != null)
					Bg_Sound.instance.StopSound();
				GameUIController.instance.PauseBackgroundSound();
			}
			else if (GameUIController.instance.isGamePlay)
				GameUIController.instance.PlayBackgroundSound(false);
			else if (Bg_Sound.instance != null)
			{
				if (GameObject.Find("EpisodeScreen") != null)
					Bg_Sound.instance.StartEpisodeSound();
				else
					Bg_Sound.instance.StartmainmenuSound();
			}
		}
		GameUIController.instance.OnButtonTap(transform, true);
	}
}
