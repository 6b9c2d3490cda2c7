/*
 * Popup that announces a new level gift event. On enable it labels the three gift texts from the
 * controller's list by box type, then listens for the event-completed signal to close itself. On
 * disable it either marks the start screen as seen and refreshes the episode map's gift boxes, or
 * spawns the LevelGiftEventClose popup when the controller has doShowCloseScreen set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGiftEventStart : MonoBehaviour 
{
	[SerializeField] private Text txt_Gift1;
	[SerializeField] private Text txt_Gift2;
	[SerializeField] private Text txt_Gift3;
	
	private void OnEnable()
	{
		// Gold goes to the third text, silver to the second, and every other type to the first.
		// Each label shows the level plus one, with English appending it and other locales
		// replacing "###".
		foreach(LevelGiftEventRewards item in Singleton<LevelGiftEventController>.Instance.lstLevelGiftDetails)
		{
			if(LocaleManager.instance.currentLocale.languageLocale == "EN")
			{
				if(item.GiftType == LevelGiftEventController.GiftboxType.Gold)
				{
					txt_Gift3.text = LocaleManager.instance.GetTextFromID("txt_level") + " " + (item.Level+1);
				}
				else if(item.GiftType == LevelGiftEventController.GiftboxType.Silver)
				{
					txt_Gift2.text = LocaleManager.instance.GetTextFromID("txt_level") + " " + (item.Level+1);
				}
				else
				{
					txt_Gift1.text = LocaleManager.instance.GetTextFromID("txt_level") + " " + (item.Level+1);
				}
			}
			else 
			{
				if(item.GiftType == LevelGiftEventController.GiftboxType.Gold)
				{
					txt_Gift3.text = LocaleManager.instance.GetTextFromID("txt_level").Replace("###",(item.Level+1).ToString());
				}
				else if(item.GiftType == LevelGiftEventController.GiftboxType.Silver)
				{
					txt_Gift2.text = LocaleManager.instance.GetTextFromID("txt_level").Replace("###",(item.Level+1).ToString());
				}
				else
				{
					txt_Gift1.text = LocaleManager.instance.GetTextFromID("txt_level").Replace("###",(item.Level+1).ToString());
				}
			}
		}
	
		LevelGiftEventController.OnLevelGiftEventCompleted += HandleOnLevelGiftEventCompleted;
	}

	private void HandleOnLevelGiftEventCompleted ()
	{
		OnClose();
	}


	public void OnOkPressed(Transform clickedButton)
	{
		// Ignored while input is blocked; otherwise input is held for half a second before the
		// popup closes.
		if(LannoLin.Controllers.InputController.canInput)
		{
			LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
			LannoLin.Controllers.GameUIController.instance.OnButtonTap((Button)null,true);
			OnClose();
		}
	}

	private void OnClose()
	{
		LannoLin.Controllers.StackManager.instance.OnBackButtonPressed(true);
	}

	private void OnDisable()
	{
		LevelGiftEventController.OnLevelGiftEventCompleted -= HandleOnLevelGiftEventCompleted;
		if(!Singleton<LevelGiftEventController>.Instance.doShowCloseScreen)
		{
			Singleton<LevelGiftEventController>.Instance.doShowStartScreen = false;
			if(EpisodeScreenManager.instance != null)
			{
				EpisodeScreenManager.instance.SetLevelGiftboxes(0,true);
			}
		}
		else
		{
			LannoLin.Controllers.StackManager.instance.SpawnUIScreen("LevelGiftEventClose",false); // for closing screen
		}
	}
}
