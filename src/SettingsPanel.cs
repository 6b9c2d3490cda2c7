/*
 * Drives a drop-down settings menu: opening and closing replay DOTween animations by id on the
 * panel and on every animated child of SettingContent, and the isPanelOpen flag decides which way
 * a toggle goes. Menu buttons play their tap feedback, block input briefly, and then act after a
 * short Invoke delay, so the press animation is seen before the screen changes. While this
 * component is enabled, the episode level's "Particles" object is hidden.
 */
using LannoLin.Controllers;
using UnityEngine;
using DG.Tweening;
using LannoLin;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
	#region PUBLIC_VARS
	public Transform SettingContent;
	[HideInInspector]
	public bool isPanelOpen;
	#endregion

	#region UI_CALLBACKS
	/// <summary>
	/// ignoreTouch lets a caller bypass the canInput gate. Input stays blocked for 0.6s, which
	/// covers the open or close tween. Opening is refused while gameplay help is on screen, but
	/// closing is always allowed.
	/// </summary>
	public void OnSettingsMainButtonPressed(bool ignoreTouch = false)
	{
		if (InputController.canInput || ignoreTouch)
		{
			InputController.instance.DisableInputForDelay(0.6f);
			GameUIController.instance.OnButtonTap(transform.Find("btn-settings-main/Image"), true);

			if (!isPanelOpen)
			{
				if (GamePlayUI.instance != null)
				{
					if (!GamePlayUI.instance.isHelpOnScreen)
						ActivateSettingsPanel();
				}
				else
					ActivateSettingsPanel();
			}
			else
				DeactivateSettingsPanel();
		}
	}

	private void OnEnable()
	{
		if (EpisodeScreenManager.instance && EpisodeScreenManager.instance._container_episodeLevel.Find("Particles") != null)
		{
			EpisodeScreenManager.instance._container_episodeLevel.Find("Particles").gameObject.SetActive(false);
		}
	}

	private void OnDisable()
	{
		if (EpisodeScreenManager.instance)
		{
			EpisodeScreenManager.instance._container_episodeLevel.Find("Particles").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Unlike the main button handler, this skips the canInput check and the tap feedback, and it
	/// ignores the help overlay.
	/// </summary>
	public void ToggleSettingsPanel()
	{
		InputController.instance.DisableInputForDelay(0.6f);
		if (!isPanelOpen)
		{
			ActivateSettingsPanel();
		}
		else
		{
			DeactivateSettingsPanel();
		}
	}

	public void OnSettingsButtonPressed(UnityEngine.UI.Button clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, true);
			// Invoke looks methods up by name string, so renaming OnSettignTap silently stops this
			// call.
			Invoke("OnSettignTap",0.5f);

		}
	}

	void OnSettignTap()
	{
		DeactivateSettingsPanel();

		GameObject settingsScreenObject = null;
		// The spawned object is renamed to "Settings", so any lookup by name sees that name rather
		// than the prefab's name.
		settingsScreenObject = StackManager.instance.SpawnUIScreen("Settings_google", true, 0.7f);
		settingsScreenObject.name = "Settings";
	}

	public void OnHelpButtonPressed(UnityEngine.UI.Button clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, true);

			Invoke("OnHelp", 0.5f);

		}
	}

	void OnHelp()
	{
		StackManager.instance.SpawnUIScreen("Help", true, 0.7f);
	}

	public void OnReplayButtonPressed()
	{
	}

	public void OnExitButtonPressed()
	{
		if (InputController.canInput)
		{
			DeactivateSettingsPanel();
			InputController.instance.DisableInputForDelay(0.5f);
			if (AudioManager.isSoundEnabled)
				GameUIController.instance.transform.audioSource().Play();
			Invoke("ExitEpisode", 0.6f);
		}
	}

	public void ExitEpisode()
	{
		if (InputController.canInput)
		{
			StackManager.instance.OnBackButtonPressed(false);
			InputController.instance.DisableInputForDelay(0.5f);
		}
	}

	/// <summary>
	/// The content must be activated before GetComponentsInChildren runs, because that call skips
	/// inactive children by default, and their "SET-0" tweens would then never restart.
	/// </summary>
	public void ActivateSettingsPanel()
	{
		SettingContent.gameObject.SetActive(true);
		isPanelOpen = true;
		GetComponent<Image>().enabled = true;
		GetComponent<DOTweenAnimation>().DORestartById("0");
		DOTweenAnimation[] items = SettingContent.GetComponentsInChildren<DOTweenAnimation>();
		foreach (DOTweenAnimation item in items)
			item.DORestartById("SET-0");
	}

	/// <summary>
	/// The guard makes repeated close calls harmless. The background image stays enabled during the
	/// "1"/"SET-1" tweens, and it is only turned off when DisableSettingsContent runs 0.35s later.
	/// </summary>
	public void DeactivateSettingsPanel()
	{
		if (isPanelOpen)
		{
			isPanelOpen = false;
			GetComponent<Image>().enabled = true;
			GetComponent<DOTweenAnimation>().DORestartById("1");
			DOTweenAnimation[] items = SettingContent.GetComponentsInChildren<DOTweenAnimation>();
			foreach (DOTweenAnimation item in items)
				item.DORestartById("SET-1");
			Invoke("DisableSettingsContent", 0.35f);
		}
	}

	private void DisableSettingsContent()
	{
		GetComponent<Image>().enabled = false;
		SettingContent.gameObject.SetActive(false);
	}
	
	#endregion
}
