/*
 * A pause-and-quit confirmation panel: enabling it sets the shared GamePlayUI pause flag,
 * refreshes a row of level icons when a special theme is running, and shows either the
 * infinite-timer or the normal container based on LifeController. Each button handler acts only
 * while input is allowed and the game is paused. It then clears the pause flag, blocks input for
 * one second, plays the tap feedback and pops the panel through StackManager.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin;
using DG.Tweening;
using LannoLin.Controllers;
using System;

public class QuitConfirmLevel : MonoBehaviour {
	public Sprite icon_CompletedLevel;
	public Sprite icon_CurrentLevel;
	public Transform LevelContainer;
	public Transform infiniteContainer;
	public Transform nonInfiniteContainer;
	private void Update()
	{
		// Escape only clears the pause flag and leaves the panel open, so the button handlers'
		// pause guard then rejects presses.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GamePlayUI.instance.isGamePaused = false;

		}
	}
	private void OnEnable()
	{
		GamePlayUI.instance.isGamePaused = true;
		// A non-empty theme name means a special theme is running, and only then are the level
		// icons refreshed.
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
		{
			DisplayLevelStatus();
		}
		if (infiniteContainer != null)
		{
			infiniteContainer.gameObject.SetActive(LifeController.Instance.isInfiniteTimer);
		}
		if (nonInfiniteContainer != null)
		{
			nonInfiniteContainer.gameObject.SetActive(!LifeController.Instance.isInfiniteTimer);
		}
	}

	public void DisplayLevelStatus()
	{
		if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
		{
			if (LevelContainer != null)
			{
				foreach (Transform levelIcon in LevelContainer.Find("Level-Back"))
				{
					if (levelIcon.name.Contains("level-"))
					{
						// The text after the first hyphen is parsed, so "level-3" gives 3; icons
						// whose number reads as 0 are left as they are.
						int levelNumber = levelIcon.name.Split('-')[1].TryParseInt(0);
						if (levelNumber != 0)
						{
							// With last unlocked level 3, levels 1 and 2 show the completed sprite
							// and a check mark, level 3 the current sprite without one, and levels
							// 4 and up hide both.
							if (levelNumber < UserProfile.Theme_LastUnlokedLevel)
							{
								levelIcon.Find("enable").gameObject.SetActive(true);
								levelIcon.Find("checkMark").gameObject.SetActive(true);
								levelIcon.Find("enable").GetComponent<Image>().sprite = icon_CompletedLevel;
							}
							else if (levelNumber == UserProfile.Theme_LastUnlokedLevel)
							{
								levelIcon.Find("enable").gameObject.SetActive(true);
								levelIcon.Find("checkMark").gameObject.SetActive(false);
								levelIcon.Find("enable").GetComponent<Image>().sprite = icon_CurrentLevel;
							}
							else
							{
								levelIcon.Find("enable").gameObject.SetActive(false);
								levelIcon.Find("checkMark").gameObject.SetActive(false);
							}
						}
					}
				}
			}
		}
	}

	public void OnCloseButtonPressed()
	{
		if (InputController.canInput && GamePlayUI.instance.isGamePaused)
		{
			// Clearing the static flag first makes any further tap fail the guard above.
			InputController.canInput = false;
			GamePlayUI.instance.isGamePaused = false;
			InputController.instance.DisableInputForDelay(1f);
			GameUIController.instance.OnButtonTap(null, true);
			StackManager.instance.OnBackButtonPressed(true);
		}
	}

	public void OnKeepPlayingButtonPressed()
	{
		if (InputController.canInput && GamePlayUI.instance.isGamePaused)
		{
			InputController.canInput = false;
			GamePlayUI.instance.isGamePaused = false;
			InputController.instance.DisableInputForDelay(1f);
			GameUIController.instance.OnButtonTap(null, true);
			StackManager.instance.OnBackButtonPressed(true);
		}
	}

	public void OnQuitButtonPressed()
	{
		if (InputController.canInput && GamePlayUI.instance.isGamePaused)
		{
			GamePlayUI.instance.isGamePaused = false;
			InputController.instance.DisableInputForDelay(1f);
			GameUIController.instance.OnButtonTap(null, true);
			StackManager.instance.OnBackButtonPressed(true);
			if (GamePlayUI.instance != null)
			{
				// Quitting the level is requested with a 0.4 second argument after the panel has
				// been popped.
				GamePlayUI.instance.OnLevelQuit(0.4f);
			}
		}
	}

}
