using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// The settings button of the gameplay screen and the panel it opens (sound, music, quit). While
/// the panel is open the level is paused, so the board takes no touches.
/// </summary>
public class SettingsPanelGameplay : MonoBehaviour
{
	public static SettingsPanelGameplay instance;

	public Transform SettingContent;
	[HideInInspector]
	public bool isPanelOpen;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Toggles the panel. ignoreTouch lets code open or close it while input is locked.
	/// </summary>
	public void OnSettingsMainButtonPressed(bool ignoreTouch = false)
	{
		if (InputController.canInput || ignoreTouch)
		{
			InputController.instance.DisableInputForDelay(0.6f);
			GameUIController.instance.OnButtonTap(transform.Find("btn-settings-main"), true);

			if (!isPanelOpen)
			{
				// The panel stays closed while a tutorial is on screen.
				if (!GamePlayUI.instance.isHelpOnScreen)
					ActivateSettingsPanel();
			}
			else
				DeactivateSettingsPanel();
		}
	}

	public void ActivateSettingsPanel()
	{
		isPanelOpen = true;
		if (SettingContent != null)
			SettingContent.gameObject.SetActive(true);
		GamePlayUI.instance.isGamePaused = true;
	}

	public void DeactivateSettingsPanel()
	{
		// A closed panel is left as it is, so hiding the gameplay panels does not unpause a level
		// paused by something else.
		if (isPanelOpen)
		{
			isPanelOpen = false;
			if (SettingContent != null)
				SettingContent.gameObject.SetActive(false);
			GamePlayUI.instance.isGamePaused = false;
		}
	}
}
