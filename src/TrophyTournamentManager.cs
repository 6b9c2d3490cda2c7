/*
 * Runs a timed trophy tournament in which wins on the player's newest level raise a status count.
 * The count is kept in PlayerPrefs as "count_level" under TrophyStatus, capped at 5, and wiped by
 * a fail. StartTropyTournament starts a tournament from server details, and InitTrophyTournament
 * on Start resumes one from saved keys. Both hand the remaining seconds to Trophy_Timer, register
 * with TournamentManager and raise TrophyTournamentStartStopEvent. GetCurrentTrophyNO maps counts
 * 1–2, 3–4 and 5 to trophies 1, 2 and 3.
 */
using System;
using System.Collections.Generic;
using LannoLin;
using LannoLin.Controllers;
using UnityEngine;

public class TrophyTournamentManager : Singleton<TrophyTournamentManager> {

	/// <summary>
	/// Raised with true when a tournament starts or resumes, and with false when a resumed one has
	/// already expired.
	/// </summary>
	public static event System.Action<bool> TrophyTournamentStartStopEvent;

	[SerializeField]
	public TrophyTournament CurrentTournamentDetails = new TrophyTournament();

	public bool isTrophyRunning;
	/// <summary>
	/// Cached count read in OnEnable. GetTrophyStatus reads the stored value, and the two differ
	/// after a win until the next read.
	/// </summary>
	public int TrophyStatusCount;
	public int TrophyLastLevel;
	public bool isfromEpisodeScreen;
	public bool isOpenBoostScreen = false;

	public bool isLossTrophy = false;

	void OnEnable(){
		TrophyStatusCount = GetTrophyStatus ();
		// A leftover marker means a level was started but neither won nor failed. With marker 40
		// and last unlocked 40, the status is wiped. With marker 40 and last unlocked 41, only the
		// marker is removed.
		if (PlayerPrefs.HasKey ("TrophyLevelStatus")) {
			int TrophyLevelStatus = PlayerPrefs.GetInt ("TrophyLevelStatus");
			if (TrophyLevelStatus >= UserProfile.LastUnlokedLevel) {
				PlayerPrefs.DeleteKey ("TrophyStatus");
				PlayerPrefs.DeleteKey ("TrophyLevelStatus");
				TrophyStatusCount = 0;
			} else {
				PlayerPrefs.DeleteKey ("TrophyLevelStatus");
			}
		}
		StackManager.OnScreenStatusUpdatedEvent += OnScreenStatusUpdated;
	}

	void OnDisable()
	{
		StackManager.OnScreenStatusUpdatedEvent -= OnScreenStatusUpdated;
	}

	void Start()
	{
		InitTrophyTournament ();
	}

	/// <summary>
	/// A map level played at the player's progress while the tournament runs counts for the trophy:
	/// starting it marks it in TrophyLevelStatus, winning it raises the status one step (5 is gold),
	/// failing or leaving it drops the status to 0, as OnEnable does for a level left unfinished.
	/// </summary>
	void OnScreenStatusUpdated(bool isSpawned, string screenName)
	{
		if (!isSpawned || !isTrophyRunning || UserProfile.instance.GetCurrentRunningSpecialTheme () != string.Empty) {
			return;
		}
		// The marker is set only when gameplay starts on the newest unlocked level above the
		// tournament minimum, so replays of earlier levels never count.
		if (screenName == "GamePlay" && UserProfile.CurrentLevel == UserProfile.LastUnlokedLevel && UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel) {
			PlayerPrefs.SetInt ("TrophyLevelStatus", UserProfile.CurrentLevel);
		} else if (screenName == "LevelComplete" && PlayerPrefs.HasKey ("TrophyLevelStatus")) {
			// For example, "4_40" with marker 41 becomes "5_41", and a count already at 5 stays 5.
			PlayerPrefs.SetString ("TrophyStatus", Mathf.Min (GetTrophyStatus () + 1, 5) + "_" + PlayerPrefs.GetInt ("TrophyLevelStatus"));
			PlayerPrefs.DeleteKey ("TrophyLevelStatus");
		} else if ((screenName == "LevelFail" || screenName == "EpisodeScreen") && PlayerPrefs.HasKey ("TrophyLevelStatus")) {
			PlayerPrefs.DeleteKey ("TrophyStatus");
			PlayerPrefs.DeleteKey ("TrophyLevelStatus");
		}
	}

	/// <summary>
	/// Returns the count part of "count_level", or 0 when the key is missing or has no underscore.
	/// It also stores the level part in TrophyLastLevel.
	/// </summary>
	public int GetTrophyStatus(){
		int result = 0;
		if (PlayerPrefs.HasKey ("TrophyStatus")) {
			string trrophStatus = PlayerPrefs.GetString ("TrophyStatus");

			if (trrophStatus.Split ('_').Length >= 2) {
				result = trrophStatus.Split ('_') [0].TryParseInt (1);
				TrophyLastLevel = trrophStatus.Split ('_') [1].TryParseInt ();
			}
		
			return result;
		}
		return result;
	}

	/// <summary>
	/// Returns the level part of the stored status, or 0 when the key is missing or has no
	/// underscore.
	/// </summary>
	public int GetLastTrophyLevel(){
		int result = 0;
		if (PlayerPrefs.HasKey ("TrophyStatus")) {
			string trrophStatus = PlayerPrefs.GetString ("TrophyStatus");

			if (trrophStatus.Split ('_').Length >= 2) {
				result = trrophStatus.Split ('_') [1].TryParseInt (1);
			} else {
				result = 0;
			}

			return result;
		}
		return result;
	}

	public void StartTropyTournament(TrophyTournamentDetails Trophy_TournamentDetails)
	{
		Debug.LogError ("CC :: in StartTropyTournament...");
		if (UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel && Trophy_TournamentDetails != null)
		{
			UserProfile.instance.EndTrophyTournament ();
			
			TrophyTournament TrophyTournament = new TrophyTournament();
			TrophyTournament.startTime = Trophy_TournamentDetails.StartDate;
			TrophyTournament.endTime = Trophy_TournamentDetails.EndDate;

			// Rewards arrive as tiers separated by ';', with items inside a tier separated by ','.
			// List index n holds the rewards for trophy n + 1, which is how Trophy_Reward reads
			// them.
			string[] Templist_Rewards = Trophy_TournamentDetails.Rewards.Split(';');

			for (int i = 0; i < Templist_Rewards.Length; i++) {
				TrophyTournament.reward.Add(Singleton<DataBaseManager>.Instance.GetRewardsList (Templist_Rewards[i].Split(',')));
			}

			DateTime EndTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();

			// If EndDate does not parse, TryParse sets EndTime to DateTime.MinValue, so the
			// difference is negative and nothing starts.
			DateTime.TryParse(Trophy_TournamentDetails.EndDate, out EndTime);

			TimeSpan timeDifference = EndTime - Singleton<IpAddressManager>.Instance.GetCurrentServerTime();

			bool _isEnable = false;
			// Local users may start with any time left; other users need at least two hours
			// remaining.
			if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Local) {
				_isEnable = timeDifference.TotalSeconds > 0 ? true : false;
			}else{
				_isEnable = timeDifference.TotalSeconds > 0 && timeDifference.TotalHours >= 2 ? true : false;
			}

			if (_isEnable) {
				isTrophyRunning = true;
				PlayerPrefs.SetInt("TrophyTournamentStarted", 1);
				PlayerPrefs.SetString("TrophyTournamentStartTime", Trophy_TournamentDetails.StartDate);
				PlayerPrefs.SetString("TrophyTournamentEndTime", EndTime + string.Empty);
				PlayerPrefs.SetString("TrophyTournamentStartReward", Trophy_TournamentDetails.Rewards);
				CurrentTournamentDetails = TrophyTournament;

				Singleton<Trophy_Timer>.Instance.TrophyTime = timeDifference.TotalSeconds;
				Singleton<Trophy_Timer>.Instance.StartTrophyTimer();

				if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament))
				{
					Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(TournamentTypes.TrophyTournament);
				}
				InvokeTrophyTournamentStartEvent();

				Singleton<DataBaseManager>.Instance.UpdateTrophyTournamentUserCount (Trophy_TournamentDetails.Id);

				// Saves the end as unbiased UTC now plus the remaining hours, under the key name
				// InitTrophyTournament passes to GetEventCompletionTime.
				DateTime dt1 = UnbiasedTime.Instance.Now().ToUniversalTime();
				dt1 = dt1.AddHours (timeDifference.TotalHours);

				PlayerPrefs.SetString ("TrophyEventCompleteUnbiased", dt1.ToString()); 
			}
		}
	}

	public void InitTrophyTournament()
	{
		if (UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel)
		{
			// Resumes only if a tournament was saved, rebuilding its details and reward tiers from
			// the stored strings.
			if (PlayerPrefs.HasKey("TrophyTournamentEndTime"))
			{
				string TrophyStartTime = PlayerPrefs.GetString("TrophyTournamentStartTime", Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString());
				DateTime TrophyEndTime = UserProfile.instance.GetEventCompletionTime(PlayerPrefs.GetString("TrophyTournamentEndTime", Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString()), "TrophyEventCompleteUnbiased");
				
				List<List<RewardDetails>> Templist_Rewards = new List<List<RewardDetails>>();

				string[] catchlist_Rewards = PlayerPrefs.GetString("TrophyTournamentStartReward").Split(';');

				for (int i = 0; i < catchlist_Rewards.Length; i++) {
					Templist_Rewards.Add(Singleton<DataBaseManager>.Instance.GetRewardsList (catchlist_Rewards[i].Split(',')));
				}

				CurrentTournamentDetails = new TrophyTournament(TrophyStartTime, TrophyEndTime.ToString(), Templist_Rewards);

				DateTime dt = UserProfile.instance.GetCurrentTime ();

				TimeSpan timeDifference = TrophyEndTime - dt;
				// When local time is in use, anything over 96 remaining hours is clamped to 96
				// hours from now, and the unbiased end key is rewritten to match.
				if (timeDifference.TotalHours > 96 && Singleton<IpAddressManager>.Instance.isLocalTimeUsed) {

					dt = dt.AddHours (96);

					PlayerPrefs.SetString ("TrophyEventCompleteUnbiased", dt.ToString ());

					TrophyEndTime = dt;

					timeDifference = TrophyEndTime - UnbiasedTime.Instance.Now().ToUniversalTime();
				}
					
				if (timeDifference.TotalSeconds > 0)
				{
					isTrophyRunning = true;

					if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament))
					{
						Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(TournamentTypes.TrophyTournament);
					}									
					
					Singleton<Trophy_Timer>.Instance.TrophyTime = timeDifference.TotalSeconds;
					Singleton<Trophy_Timer>.Instance.StartTrophyTimer();
					InvokeTrophyTournamentStartEvent();

				}else {
					InvokeTrophyTournamentCloseEvent();
					isTrophyRunning = false;
					UserProfile.instance.EndTrophyTournament ();
				}
			}
		}
	}

	void InvokeTrophyTournamentStartEvent()
	{
		if (TrophyTournamentStartStopEvent != null)
		{
			TrophyTournamentStartStopEvent(true);
		}
	}

	public void InvokeTrophyTournamentCloseEvent(){
		if (TrophyTournamentStartStopEvent != null)
		{
			TrophyTournamentStartStopEvent(false);
		}
	}

	/// <summary>
	/// True only when the tournament has time left, at least one win is cached, and the player is
	/// on the newest unlocked level above the minimum.
	/// </summary>
	public bool isTrophyProgressStart(){
		bool isInProgres = false;
		if (isTrophyRunning && UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel && Singleton<Trophy_Timer>.Instance.TrophyTime > 0 && TrophyStatusCount > 0) {
			if(UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel){
				isInProgres = true;
			}
		}
		return isInProgres;
	}

	public bool isTrophyStateChanged()
	{
		// Detects a win stored since TrophyStatusCount was cached, while the tournament is active
		// and has time left.
		if (Singleton<TrophyTournamentManager>.Instance != null && Singleton<Trophy_Timer>.Instance.TrophyTime > 0 && Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament) && GetTrophyStatus() > TrophyStatusCount) {
			return true;
		}
		return false;
	}

	public int GetCurrentTrophyNO(bool isUpdated = false){
		int trophyNO = 0;

		int statuscount = 0;
		if (isUpdated) {
			statuscount = GetTrophyStatus ();
		} else {
			statuscount = TrophyStatusCount;
		}

		// Examples: a count of 0 gives 0, 2 gives 1, 4 gives 2, and 5 gives 3.
		if (statuscount > 0) {
			if (statuscount < 3) {
				trophyNO = 1;
			} else if (statuscount < 5) {
				trophyNO = 2;
			}
			else if (statuscount > 4) {
				trophyNO = 3;
			}
		}

		return trophyNO;
	}

	/// <summary>
	/// Compares the trophy for the cached count with the trophy for the stored count. A cached 2
	/// and a stored 3 give trophies 1 and 2, so the result is true.
	/// </summary>
	public bool isTrophyChange(){
		int oldTrophy = GetCurrentTrophyNO ();
		int newTrophtNO = GetCurrentTrophyNO (true);
		if (oldTrophy != newTrophtNO) {
			return true;
		}
		return false;
	}
		
	public void TrophyProgressRemoveScreen(){
		// Closes after half a second through Invoke, which finds OnClose by its name.
		Invoke ("OnClose",0.5f);
	}

	void OnClose() {
		// Pops the top screen. If the player came from the episode screen, it either opens the
		// boost screen or runs that screen's other popups. Otherwise, if the trophy button was
		// pressed, it moves the current level to the newest unlocked one and then opens the boost
		// screen.
		StackManager.Instance.OnBackButtonPressed (true);
		if (EpisodeScreenManager.instance != null && TrophyTournamentManager.Instance.isfromEpisodeScreen) {
			if (TrophyTournamentManager.Instance.isOpenBoostScreen) {
				EpisodeScreenManager.instance.OnCallBoostEnable ();
			} else {
				EpisodeScreenManager.instance.CallOtherPopupCodeFromTrophy ();
			}
		} else if (EpisodeScreen.instance.isTrophyBtnPressed && EpisodeScreenManager.instance != null) {
			UserProfile.SetCurrentLevel (UserProfile.LastUnlokedLevel);
			EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
			EpisodeScreenManager.instance.OnCallBoostEnable ();
		}
	}
}
