/*
 * Runs a daily-reward box screen. Tapping a box picks a reward from a weighted list, flies an
 * animation object from that box to the centre, opens it, grants the reward and then leaves.
 * OnBoxpressed builds the weighted list lstShuffle from the player's power status and starts the
 * iTween move. When the move completes it calls BoxAnimation, which shuffles that same list, shows
 * and grants the item at index 0, and finally calls the stack manager's back handler. Input is
 * disabled at the tap, and only a null button re-enables it here.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using LannoLin.Controllers;
using UnityEngine;

public class DailyRewards: MonoBehaviour {
	private bool hasPressedBox;

	/// <summary>
	/// Searched by name for the children "BoxContainer" (holding "Box-N" entries) and
	/// "AnimationObjects"; those names must match the hierarchy or Find returns null.
	/// </summary>
	public Transform BoxContainer;
	/// <summary>
	/// Sounds
	/// </summary>
	public AudioClip bagTouch,bagOpen,bagZoom,rewardSound,backgroundSound;

	void Start()
	{
		// The background clip is played once on start, and only when sound is enabled.
		if (AudioManager.isSoundEnabled) {
			transform.audioSource ().PlayOneShot (backgroundSound);

		}
	}

	/// <summary>
	/// Maps a day count to a label string: days 1 to 10 each get their own label, 11 to 30 fall
	/// into five-day bands, and anything above 30 shares one label, so 27 lands in the 26 to 30
	/// band. Zero or negative counts match no case and return the empty string.
	/// </summary>
	string DayCalculation(int days)
	{
		string FBName = string.Empty;
		if (days > 30) {
			FBName = "User_Come_More_Than_30_Day_For_Daily_Reward";
		} else if (days <= 30 && days >= 26) {
			FBName = "User_Come_From_26_To_30_Day_For_Daily_Reward";
		} else if (days <= 25 && days >= 21) {
			FBName = "User_Come_From_21_To_25_Day_For_Daily_Reward";
		}else if (days <= 20 && days >= 16) {
			FBName = "User_Come_From_16_To_20_Day_For_Daily_Reward";
		}else if (days <= 15 && days >= 11) {
			FBName = "User_Come_From_11_To_15_Day_For_Daily_Reward";
		}else {
			switch(days)
			{
			case 1:
				FBName = "User_Come_1st_Day_For_Daily_Reward";
				break;
			case 2:
				FBName = "User_Come_2nd_Day_For_Daily_Reward";
				break;
			case 3:
				FBName = "User_Come_3rd_Day_For_Daily_Reward";
				break;
			case 4:
				FBName = "User_Come_4th_Day_For_Daily_Reward";
				break;
			case 5:
				FBName = "User_Come_5th_Day_For_Daily_Reward";
				break;
			case 6:
				FBName = "User_Come_6th_Day_For_Daily_Reward";
				break;
			case 7:
				FBName = "User_Come_7th_Day_For_Daily_Reward";
				break;
			case 8:
				FBName = "User_Come_8th_Day_For_Daily_Reward";
				break;
			case 9:
				FBName = "User_Come_9th_Day_For_Daily_Reward";
				break;
			case 10:
				FBName = "User_Come_10th_Day_For_Daily_Reward";
				break;
			}
		}
		return FBName;
	}



	public void OnBoxpressed(Transform ClickedButton)
	{
		GameUIController.instance.OnButtonTap ((Button)null, true);

		InputController.instance.DisableInput ();
		// The pool is a multiset, so more copies of a value mean a higher chance. With neither
		// power status at 1, the 14-entry list gives value 1 a 7/14 chance and value 4 a 1/14
		// chance. Power status 2 adds four 5s, and power status 3 adds those and two 6s (20
		// entries), so a 6 can only be drawn when status 3 is 1.
		if (UserProfile.instance.GetPowerStatus (3) == 1) {
			lstShuffle = new List<int>{ 1, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 4, 5, 5, 5, 5, 6, 6 };
		} else if (UserProfile.instance.GetPowerStatus (2) == 1) {
			lstShuffle = new List<int>{ 1, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 4, 5, 5, 5, 5 };
		} else {
			lstShuffle = new List<int>{ 1, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 4 };
		}

		if (ClickedButton != null)
		{
			hasPressedBox = true;
			// The day comes from the parent's name after the first '-', so a parent named "Box-4"
			// gives 4; a value that does not parse yields -1 and skips the animation.
			int _selectedDay = ((ClickedButton.parent.name.Split('-')[1]).TryParseInt (-1));

			if (_selectedDay != -1) {
				Transform _selectedBox = BoxContainer.Find ("BoxContainer").Find ("Box-" + _selectedDay);
				_selectedBox.GetChild (0).gameObject.SetActive (false);
				transform.Find ("blackBG").gameObject.SetActive (true);
				// The animation object is parented to the chosen box only to copy the "box"
				// child's anchoredPosition in that box's space. It is then moved back under
				// BoxContainer, and since SetParent keeps the world position by default, it now
				// sits over the tapped box.
				RectTransform _rewardTransform = BoxContainer.Find ("AnimationObjects").GetComponent<RectTransform> ();
				_rewardTransform.SetParent (BoxContainer.Find ("BoxContainer").Find ("Box-" + _selectedDay).transform);
				_rewardTransform.anchoredPosition = _rewardTransform.parent.Find ("box").GetComponent<RectTransform> ().anchoredPosition;
				_rewardTransform.SetParent (BoxContainer.transform);
				_rewardTransform.gameObject.SetActive (true);
				// Lets the object use its own canvas sort order while it flies and opens;
				// BoxAnimation turns this off again.
				_rewardTransform.GetComponent<Canvas> ().overrideSorting = true;
				// The zoom sound waits 0.2 s to line up with the tween delay below.
				Invoke ("PlayBoxZoomSound", 0.2f);
				// Both tweens start after 0.2 s and last 0.6 s: the object moves to x 0, y 0 while
				// growing from 0.35 scale to its own. When the move ends, iTween calls
				// BoxAnimation on this object with the day number.
				iTween.MoveTo (_rewardTransform.gameObject, iTween.Hash ("delay", 0.2f, "x", 0, "y", 0, "time", 0.6f, "easeType", iTween.EaseType.easeInOutBack,
					"oncomplete", "BoxAnimation", "oncompletetarget", gameObject, "oncompleteparams", _selectedDay));
				iTween.ScaleFrom (_rewardTransform.gameObject, iTween.Hash ("delay", 0.2f, "x", 0.35f, "y", 0.35f, "time", 0.6f,
					"easeType", iTween.EaseType.easeInOutBack));
			}
		}
		else
		{
			// A null button only gives input back; nothing else happens.
			InputController.instance.EnableInput ();
		}

	}

	void PlayBoxZoomSound()
	{
		if (AudioManager.isSoundEnabled) {
			transform.audioSource ().PlayOneShot (bagZoom);

		}
	}



	private IEnumerator BoxAnimation(int  boxId)
	{
		// Timeline after the fly-in: at 0.5 s the open box shows and the open sound plays; 0.15 s
		// later the icon is drawn and shown; 0.4 s later the icon panel slides up; 0.5 s later the
		// reward is granted and the box fades; 3 s later the screen hands off.
		yield return new WaitForSeconds (0.5f);
		Transform AnimObj = BoxContainer.Find ("AnimationObjects");
		AnimObj.Find ("box-open-UI").gameObject.SetActive (true);
		AnimObj.Find ("BigBox").gameObject.SetActive (false);
		AnimObj.Find ("box-lower").gameObject.SetActive (true);

		if (AudioManager.isSoundEnabled) {
			transform.audioSource ().PlayOneShot (bagOpen);

		}
			
		yield return new WaitForSeconds (0.15f);
		// lstShuffle must already have been built by OnBoxpressed, and the icon child is named
		// "icon" plus the drawn value, so icon1 to icon6 must exist under powerbg.
		RectTransform powerbg = AnimObj.Find ("box-lower/powerbg").GetComponent<RectTransform>();
		//Shuffle List to select random power.
		lstShuffle =ShuffleGenericList(lstShuffle);
		//Show power based on the shuffle Index.
		powerbg.Find ("icon" + lstShuffle[0]).gameObject.SetActive (true);
		if (AudioManager.isSoundEnabled) {
			transform.audioSource ().PlayOneShot (rewardSound);

		}

		yield return new WaitForSeconds (0.4f);
		// Slides the panel's y from -198 to 63 over 0.5 s; the value arrives as an object and is
		// parsed back, falling back to 63 if parsing fails.
		iTween.ValueTo (gameObject, iTween.Hash ("from", -198f, "to", 63f, "time", 0.5f,
			"easetype", "linear", "onupdate", (Action<object>)((object newVal) => {
				powerbg.anchoredPosition = new Vector2 (powerbg.anchoredPosition.x, ((newVal.ToString ()).TryParseFloat (63)));
			})));
		yield return new WaitForSeconds (0.5f);
		//Give rewards according to the item.
		switch (lstShuffle [0]) {
		// Values 1 to 4 call AddCurrency with the value plus one (a drawn 3 adds 4), while 5 and 6
		// add one to power count 2 and 3.
		case 1:
			UserProfile.AddCurrency (2, true, "Purchased");
			break;
		case 2:
			UserProfile.AddCurrency (3, true, "Purchased");
			break;
		case 3:
			UserProfile.AddCurrency (4, true, "Purchased");
			break;
		case 4:
			UserProfile.AddCurrency (5, true, "Purchased");
			break;
		case 5://give  +1
			UserProfile.instance.SetPowerCount (2, UserProfile.instance.GetPowerCount (2) + 1);
			break;
		case 6:
			UserProfile.instance.SetPowerCount (3, UserProfile.instance.GetPowerCount (3) + 1);
			break;
		}
		// Sorting moves from the whole animation object to the icon panel so the icon stays on top
		// while the box halves fade.
		AnimObj.GetComponent<Canvas> ().overrideSorting = false;
		powerbg.GetComponent<Canvas> ().overrideSorting = true;
		AnimObj.Find ("menu common rays").gameObject.SetActive (true);
		// Both box halves fade from alpha 1 to 0 over 0.3 s, with 0 as the parse fallback.
		iTween.ValueTo (gameObject, iTween.Hash ("from", 1f, "to", 0f, "time", 0.3f,
			"easetype", "linear", "onupdate", (Action<object>)((object newVal) => {
				AnimObj.Find ("box-lower/Upper").GetComponent<Image> ().color = new Color (1, 1, 1, ((newVal.ToString ()).TryParseFloat (0)));
				AnimObj.Find ("box-lower/Lower").GetComponent<Image> ().color = new Color (1, 1, 1, ((newVal.ToString ()).TryParseFloat (0)));
			})));
		yield return new WaitForSeconds (3);
		// After the rays have shown for 3 s, control passes to the stack manager's back handler.
		StackManager.instance.OnBackButtonPressed (true);
	}

	private List<int> lstShuffle;
	/// <summary>
	/// Shuffles in place and returns the same list. Walking count down from the end to 0, it swaps
	/// slot count with a random slot in [count, Count), so each element is equally likely to end at
	/// index 0. For a 14-entry list the first pass can only pick slot 13 and the last pass picks
	/// from all 14.
	/// </summary>
	List<T> ShuffleGenericList<T>(List<T> list) {
		System.Random randomObj = new System.Random();
		int count = list.Count;
		while (count >= 1)
		{
			count--;
			int index = randomObj.Next(count, list.Count);
			T val = list[index];
			list[index] = list[count];
			list[count] = val;
		}
		return list;
	}	
}
