/*
 * Keeps one persistent instance that rebuilds the player's local level progress when
 * ServerDataManager reports changed server details. Check_UserIdDifferent is called first to clear
 * the once-per-cycle flag. For a different account it also blocks input and shows loading. The
 * event then resets screens for a switched account and, 1s later, runs CompareServerLevels. That
 * fills in local and server level data from FacebookHelper's records for the player's id, saves
 * the level XML and stores the unlocked episode in PlayerPrefs. Separate wifi indicator methods
 * show a checkmark and hide it, or hide it after a 15s timeout.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using LannoLin.Controllers;

public class FB_LevelsUpdateManager : MonoBehaviour
{
	public static FB_LevelsUpdateManager instance;
	/// <summary>
	/// The first instance survives scene loads; later ones remove only this component and leave
	/// their GameObject in place.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			GameObject.DontDestroyOnLoad(this.gameObject);
			
		}
		else
		{
			Destroy(this);
		}
	}
	private void OnEnable()
	{
		ServerDataManager.OnChangeServerDatails += HandleOnChangeServerDatails;
	}
	private void OnDisable()
	{
		ServerDataManager.OnChangeServerDatails -= HandleOnChangeServerDatails;
	}
	private void HandleOnChangeServerDatails(bool isResult)
	{
		if (isResult)
		{
			// Lets only the first success after Check_UserIdDifferent run the level rebuild.
			if (!isLevelChnagesCalled)
			{
				isLevelChnagesCalled = true;

				Invoke("CompareServerLevels",1f);

				if (isUserIdDiffernet)
				{
					ResetScreens();
				}
			}
		}
		else
		{
			// On failure the loading and wifi indicators are hidden, and no level data changes.
			DisableWifiLoadingIndicator();
			StopLoadingIndicator();
		}
	}
	private GameObject LoadingBar;
	private GameObject WifiLoadingBar;
	private bool isLevelChnagesCalled;
	public bool isUserChange;
	bool isUserIdDiffernet;
	
	/// <summary>
	/// Fallback timer using real time, so timeScale doesn't affect it; after 10s it re-enables
	/// input and hides loading even if the rebuild never happened.
	/// </summary>
	IEnumerator StartThresholdTimer() {
		float pauseTime = Time.realtimeSinceStartup + 10.0f;
		while (Time.realtimeSinceStartup < pauseTime)
			yield return 0;
		
		InputController.instance.EnableInput();
		StopLoadingIndicator();
	}
	
	public void Check_UserIdDifferent(bool isDifferent)
	{
		isLevelChnagesCalled = false;
		isUserIdDiffernet = isDifferent;
		if (isUserIdDiffernet)
		{
			InputController.instance.DisableInput();
			StartLoadingIndicator();
		}		
	}

	/// <summary>
	/// Levels must be filled without gaps. For example, with records for levels 1 and 4, level 1 is
	/// written and LastLevel becomes 2. Level 4 then fills levels 2 and 3 with Reset_Server_Score
	/// values, sends them to the server, writes level 4 and leaves LastLevel at 5.
	/// </summary>
	private void CompareServerLevels()
	{
		int LastLevel = 1;

		if (isUserChange)
		{
			// A changed user wipes local level data first, so records are inserted rather than
			// updated.
			UserProfile.instance.Delete_All_Level_Data();

			foreach(FacebookHelper.PlayingFriendsLevelData pfld in FacebookHelper.instance.lstPlayingFriendLevelData.FindAll(f => f.id == FacebookHelper.instance.MeId).OrderBy(f=>f.level))
			{
				while (pfld.level > LastLevel)
				{
					int temp = GameDataManager.instance.Reset_Server_Score(LastLevel);
					LevelData data = new LevelData();
					data.LevelNo = LastLevel;
					data.LevelScore = temp;
					data.Status = 1;
					UserProfile.instance.Update_Level_Data(data,false);
					ServerDataManager.instance.UpdateLevelData (FacebookHelper.instance.MeId, LastLevel , temp);
					LastLevel++;
				}
				LastLevel = pfld.level + 1;
				UserProfile.instance.Insert_Level_Data(pfld.level,pfld.score,1);
				
			}
		}
		else
		{
			foreach(FacebookHelper.PlayingFriendsLevelData pfld in FacebookHelper.instance.lstPlayingFriendLevelData.FindAll(f => f.id == FacebookHelper.instance.MeId).OrderBy(f=>f.level))
			{

				while (pfld.level > LastLevel)
				{
					int temp = GameDataManager.instance.Reset_Server_Score(LastLevel);
					LevelData data = new LevelData();
					data.LevelNo = LastLevel;
					data.LevelScore = temp;
					data.Status = 1;
					UserProfile.instance.Update_Level_Data(data,false);
					ServerDataManager.instance.UpdateLevelData (FacebookHelper.instance.MeId, LastLevel , temp);
					LastLevel++;
				}

				LastLevel = pfld.level + 1;

				LevelData data1 = new LevelData();
				data1.LevelNo = pfld.level;
				data1.LevelScore = pfld.score;
				data1.Status = 1;
				UserProfile.instance.Update_Level_Data(data1,false);
				
			}
		}

		UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);

		// Caps the next level at the last level in the game.
		if (LastLevel >= UserProfile.TotalLevels)
		{
			LastLevel = UserProfile.TotalLevels;
		}

		// Moves the account-change flag from 1 on to 2; any other value is left alone.
		if (PlayerPrefs.GetInt("FBAccountChange",0) == 1)
		{
			PlayerPrefs.SetInt("FBAccountChange",2);
		}

		int meIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == FacebookHelper.instance.MeId);
		// Looks for the record of the level just below LastLevel. With no records LastLevel is 1
		// and the search is for level 0, which leads to the else branch.
		int prevIndex = FacebookHelper.instance.lstPlayingFriendLevelData.FindIndex(f => f.id == FacebookHelper.instance.MeId && f.level == LastLevel-1);
		Debug.LogError(meIndex + ":" + prevIndex);
		// The next level unlocks with score 0 only when the level below has a positive score. If
		// that level's record has score 0, nothing is unlocked.
		if (prevIndex >= 0)
		{
			int prevLevelScore = FacebookHelper.instance.lstPlayingFriendLevelData[prevIndex].score;
			if (prevLevelScore > 0)
			{
				// meIndex is -1 when the player's entry is absent; the server entry is then skipped.
				if (meIndex >= 0)
					FacebookHelper.instance.lstServerFriendData[meIndex].LastUnlockLevel = LastLevel;
				UserProfile.instance.Insert_Level_Data(LastLevel,0,1);
			}
		}
		else
		{
			if (meIndex >= 0)
				FacebookHelper.instance.lstServerFriendData[meIndex].LastUnlockLevel = LastLevel;
			UserProfile.instance.Insert_Level_Data(LastLevel,0,1);
		}


		if (isUserChange)
			UserProfile.instance.Update_Power_Status(LastLevel);

		// Episode is LastLevel divided by levels per episode, rounded up; with 20 per episode, 40
		// gives 2 and 41 gives 3.
		int mvariable = 1;
		if (LastLevel % UserProfile.EpisodeTotalLevels == 0)
			mvariable = 0;
		int unlockedEpisode = LastLevel / UserProfile.EpisodeTotalLevels + mvariable;
		Debug.LogError(unlockedEpisode+" ::"+UserProfile.EpisodeTotalLevels + " :: "+ LastLevel);
		PlayerPrefs.SetInt("unlockedEpisode", unlockedEpisode);
		
		UserProfile.instance.FBLevelUpdateSucessfully();
		StopLoadingIndicator();
		WifiLoadingCompleted();

		// Only a returning user gets the follow-up dialog; a switched account skips it.
		if (!isUserIdDiffernet)
		{
			FacebookHelper.instance.FacebookDialogCalled();
		}
		InputController.instance.DisableInputForDelay(0.5f);
	}
	
	private void OnFbInviteFriends()
	{
		InputController.instance.DisableInputForDelay(0.5f);
		if (FacebookHelper.instance.isUserLoggedIn())
		{
		}
		
	}

	
	
	/// <summary>
	/// Unless MainScreen is on top, screens are popped until one remains, and the flag is raised
	/// only while popping.
	/// </summary>
	void ResetScreens()
	{
		if (StackManager.instance.PeekScreen().name != "MainScreen")
		{
			StackManager.instance.isFBUserChangesAfterLogin = true;
			while (StackManager.instance.GameWindowStack.Count > 1)
			{
				StackManager.instance.OnBackButtonPressed();
			}
			StackManager.instance.isFBUserChangesAfterLogin = false;
		}
	}
	
	/// <summary>
	/// Shows the loading screen and starts the 10s fallback timer by name.
	/// </summary>
	private void StartLoadingIndicator()
	{
		if (LoadingBar == null)
		{
			GameUIController.instance.ShowLoadingScreen();
			StartCoroutine("StartThresholdTimer");
		}
	}
	
	private void StopLoadingIndicator()
	{
		GameUIController.instance.HideLoadingScreen(0.5f);
	}
	
	/// <summary>
	/// WifiLoadingBar being non-null marks the indicator as showing, and a second call while it
	/// shows does nothing. The 15s timeout hides it and re-enables input.
	/// </summary>
	public void EnableWifiLoadingIndicator()
	{
		if (WifiLoadingBar == null)
		{
			Invoke("DisableWifiLoading",15f);
			WifiLoadingBar = GameUIController.instance.WifiLoadingBar;
		}
	}
	
	/// <summary>
	/// Swaps the spinner for a checkmark and hides the indicator after 2s.
	/// </summary>
	private void WifiLoadingCompleted()
	{
		if (WifiLoadingBar != null)
		{
			GameUIController.instance.WifiLoadingBar.transform.Find("Loading-Circle").gameObject.SetActive(false);
			GameUIController.instance.WifiLoadingBar.transform.Find("img-checkmark").gameObject.SetActive(true);
			Invoke("DisableWifiLoadingIndicator",2f);
		}
	}
	
	/// <summary>
	/// Puts the spinner and checkmark back to their starting state so the next showing begins with
	/// the spinner.
	/// </summary>
	private void DisableWifiLoadingIndicator()
	{
		if (WifiLoadingBar != null)
		{
			GameUIController.instance.WifiLoadingBar.SetActive(false);
			GameUIController.instance.WifiLoadingBar.transform.Find("Loading-Circle").gameObject.SetActive(true);
			GameUIController.instance.WifiLoadingBar.transform.Find("img-checkmark").gameObject.SetActive(false);
			WifiLoadingBar = null;
		}
	}
	
	private void DisableWifiLoading()
	{
		if (WifiLoadingBar != null)
		{
			GameUIController.instance.WifiLoadingBar.SetActive(false);
			GameUIController.instance.WifiLoadingBar.transform.Find("Loading-Circle").gameObject.SetActive(true);
			GameUIController.instance.WifiLoadingBar.transform.Find("img-checkmark").gameObject.SetActive(false);
			WifiLoadingBar = null;
			InputController.instance.EnableInput();
		}
	}
}
