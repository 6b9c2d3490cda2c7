/*
 * Builds the closing popup for the level gift event from the controller's stored gift levels, then
 * ends the event. Each of the three comma-separated entries in GiftEventLevels drives one gift
 * widget. An entry of "0", which ClaimLevelGift writes for a claimed gift, shows that box open
 * with its check mark; any other value shows it closed with a level label. Only after all three
 * entries are read does it call CallOnGiftTimerComplete, which empties GiftEventLevels and the
 * gift list.
 */
using LannoLin;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class LevelGiftEventClose : MonoBehaviour 
{
	public Sprite	 	Gift_1_Open;
	public Sprite 		Gift_2_Open;
	public Sprite 		Gift_3_Open;
	public Image 		LevelGift_1;
	public Image 		LevelGift_2;
	public Image 		LevelGift_3;
	
	private void OnEnable()
	{
		// Needs at least three entries, since indexes 0, 1 and 2 are read below.
		string[] Level = Singleton<LevelGiftEventController>.Instance.GiftEventLevels.Split(',');

		// Open state: the animator, the open-box child and the rays child are switched on, the
		// image is resized for the open sprite, and its parent is doubled in scale.
		if(Level[0] == "0")
		{
			LevelGift_1.sprite 		 = Gift_1_Open;
			LevelGift_1.GetComponent<Animator>().enabled = true;
			LevelGift_1.transform.Find("treasure_box_open").gameObject.SetActive(true);
			LevelGift_1.transform.Find("Image-rays").gameObject.SetActive(true);
			LevelGift_1.GetComponent<RectTransform>().sizeDelta = new Vector2(133,106);
			LevelGift_1.transform.parent.localScale = new Vector3(2,2,2);
			LevelGift_1.transform.parent.Find("Image-Check").gameObject.SetActive(true);
		}
		else
		{
			LevelGift_1.transform.Find("treasure_box_close").gameObject.SetActive(true);
			// English appends the number after the localized word, while other locales put it in
			// place of "###" in the localized text. The number shown is the stored level plus one,
			// so "12,0,30" labels the first gift 13.
			if(LocaleManager.instance.currentLocale.languageLocale == "EN")
				LevelGift_1.transform.parent.Find("Text-level").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_level") + " " + (Level[0].TryParseInt(0)+1);
			else
				LevelGift_1.transform.parent.Find("Text-level").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_level").Replace("###",(Level[0].TryParseInt(0)+1).ToString());
		}

		if(Level[1] == "0")
		{
			LevelGift_2.sprite 		 = Gift_2_Open;
			LevelGift_2.GetComponent<Animator>().enabled = true;
			LevelGift_2.transform.Find("treasure_box_open").gameObject.SetActive(true);
			LevelGift_2.transform.Find("Image-rays").gameObject.SetActive(true);
			LevelGift_2.GetComponent<RectTransform>().sizeDelta = new Vector2(140,125);
			LevelGift_2.transform.parent.localScale = new Vector3(2,2,2);
			LevelGift_2.transform.parent.Find("Image-Check").gameObject.SetActive(true);
		}
		else
		{
			LevelGift_2.transform.Find("treasure_box_close").gameObject.SetActive(true);
			if(LocaleManager.instance.currentLocale.languageLocale == "EN")
				LevelGift_2.transform.parent.Find("Text-level").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_level") + " " + (Level[1].TryParseInt(0)+1);
			else 
				LevelGift_2.transform.parent.Find("Text-level").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_level").Replace("###",(Level[1].TryParseInt(0)+1).ToString()); 
		}

		if(Level[2] == "0")
		{
			LevelGift_3.sprite 		 = Gift_3_Open;
			LevelGift_3.GetComponent<Animator>().enabled = true;
			LevelGift_3.transform.Find("treasure_box_open").gameObject.SetActive(true);
			LevelGift_3.transform.Find("Image-rays").gameObject.SetActive(true);
			LevelGift_3.GetComponent<RectTransform>().sizeDelta = new Vector2(166,144);
			LevelGift_3.transform.parent.localScale = new Vector3(2,2,2);
			LevelGift_3.transform.parent.Find("Image-Check").gameObject.SetActive(true);
		}
		else
		{
			LevelGift_3.transform.Find("treasure_box_close").gameObject.SetActive(true);
			if(LocaleManager.instance.currentLocale.languageLocale == "EN")
				LevelGift_3.transform.parent.Find("Text-level").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_level") + " " + (Level[2].TryParseInt(0)+1);
			else
				LevelGift_3.transform.parent.Find("Text-level").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_level").Replace("###",(Level[2].TryParseInt(0)+1).ToString());
		}

		// Must stay after the three reads above, because it clears GiftEventLevels, the list and
		// the stored prefs that those reads use.
		Singleton<LevelGiftEventController>.Instance.CallOnGiftTimerComplete();
	}

	/// <summary>
	/// Ignored while input is blocked; otherwise input is blocked for half a second so repeat taps
	/// in that time are ignored, then the screen is popped from the stack.
	/// </summary>
	public void OnOkPressed(Transform clickedButton)
	{
		if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton,true);
			OnClose();
		}
	}

	private void OnClose()
	{
		StackManager.instance.OnBackButtonPressed(true);
	}

	/// <summary>
	/// When the tournament controller has its close flag set, its reward-viewed flag is cleared and
	/// the tournament closed screen is spawned as this popup goes away.
	/// </summary>
	private void OnDisable()
	{
		if(Singleton<TournamentController>.Instance.doShowCloseScreen)
		{
			Singleton<TournamentController>.Instance.isRewardpopupViewed = false;
			StackManager.instance.SpawnUIScreen("TournamentClosedScreen",false); // for closing screen
		}
	}
}
