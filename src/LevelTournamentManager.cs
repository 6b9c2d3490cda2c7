/*
 * Keeps the single level tournament a player can run. StartLevelTournament turns a server event
 * into a LevelTournament, accepts it only with enough time left, saves it to PlayerPrefs and
 * starts LevelTournamentTimer; InitLevelTournament rebuilds the same state from those saved keys
 * on launch and again once remote config is ready. Both paths register the type with
 * TournamentManager and raise OnTournamentStartEvent with true, while the timer raises it with
 * false through InvokeTournamentCloseEvent at expiry. StartTournamentLevels loads theme progress,
 * SetLevelStatus records level starts and completions, and StopTournament clears the keys and
 * state.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class LevelTournamentManager : Singleton<LevelTournamentManager>
{
	[HideInInspector]
	public bool IsTournamentActivated = false;
	[NonSerialized]
	[HideInInspector]
	public int CurrentLevelProgress = 1;

	[SerializeField]
	public LevelTournament CurrentTournamentDetails = new LevelTournament ();

	public static event Action<TournamentTypes,bool> OnTournamentStartEvent;

	bool isRemoteConfigReady;

	void Start ()
	{
		InitLevelTournament ();
		// The remote config sets the minimum level only after this, and its ready event may come off
		// the main thread: a saved tournament the minimum level kept back is restored on the next frame.
		FirebaseController.OnFirebaseRemoteConfigServiceReady += () => isRemoteConfigReady = true;
	}

	void Update ()
	{
		// The flag is consumed, so the reload runs once per ready event, and it is skipped when a
		// tournament is already running.
		if (isRemoteConfigReady) {
			isRemoteConfigReady = false;
			if (!IsTournamentActivated)
				InitLevelTournament ();
		}
	}

	public void InitLevelTournament ()
	{
		// Restores only when the player is past the minimum level, details are saved and a status
		// string exists; StopTournament deletes the details key, which alone blocks a restore.
		if (UserProfile.LastUnlokedLevel > Constants.LevelTournament_Minlevel 
			&& PlayerPrefs.HasKey ("LevelTournamentDetails")
			&& !String.IsNullOrEmpty (PlayerPrefs.GetString ("LevelTournamentStatus", string.Empty))) {
			string Value = PlayerPrefs.GetString ("LevelTournamentDetails", string.Empty);
			string RewardDetail = PlayerPrefs.GetString ("LevelTournamentRewardsDetails", string.Empty);
			List<RewardDetails> RewardDetailsList = Singleton<DataBaseManager>.Instance.GetRewardsList (RewardDetail.Split (','));
			// The details string is "type:totalLevels:slot:start:end", the order written in
			// StartLevelTournament; a missing total falls back to 5. The dates hold ':' themselves
			// and share one format, so the parts after the slot are halved between start and end.
			string[] parts = Value.Split (':');
			// If each date splits into three pieces, parts has 9 entries and dateParts is 3, so
			// start joins parts 3 to 5 and end joins parts 6 to 8.
			int dateParts = (parts.Length - 3) / 2;
			CurrentTournamentDetails = new LevelTournament
			((TournamentTypes)Enum.Parse (typeof(TournamentTypes), parts [0]),
				parts [1].TryParseInt (5),
				parts [2],
				string.Join (":", parts, 3, dateParts),
				RewardDetailsList, 
				string.Join (":", parts, 3 + dateParts, parts.Length - 3 - dateParts));
			// The end time is resolved against the key StartLevelTournament writes its
			// server-based end to; if no end is saved, it falls back to the current server time.
			DateTime endTimeUn = UserProfile.instance.GetEventCompletionTime (
				                     PlayerPrefs.GetString ("LevelTournamentEndTime", Singleton<IpAddressManager>.Instance.GetCurrentServerTime ().ToString ()), "LevelEventCompleteUnbiased");
			DateTime currentTime = UserProfile.instance.GetCurrentTime ();
			if (PlayerPrefs.HasKey ("levelTournament_randomlevels")) {
				var value = PlayerPrefs.GetString ("levelTournament_randomlevels", string.Empty);
				// Each saved entry is split on '_' and its second part parsed, defaulting to 1;
				// the values fill RandomlevelDetails from index 1 upward, in saved order.
				List<int> randomLevels = value.Split (':').Select (o => o.Split ('_') [1].TryParseInt (1)).ToList ();
				for (int i = 0; i < randomLevels.Count; i++) {
					TournamentManager.Instance.RandomlevelDetails [i + 1] = randomLevels [i];
				}
			}
			TimeSpan timeDiff = endTimeUn - currentTime;
			// With time left, the tournament is reactivated and the timer resumes from the
			// remaining seconds; once past its end, all tournament progress is deleted instead.
			if (timeDiff.TotalSeconds > 0) {
				IsTournamentActivated = true;
				InvokeTournamentStartEvent (CurrentTournamentDetails.tournamentType);
				if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains (CurrentTournamentDetails.tournamentType)) {
					Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add (CurrentTournamentDetails.tournamentType);
				}
				Singleton<TournamentManager>.Instance.RunningTournamentName = CurrentTournamentDetails.tournamentType.ToString ();
				Singleton<LevelTournamentTimer>.Instance.RemainingTime = timeDiff.TotalSeconds;
				Singleton<LevelTournamentTimer>.Instance.StartTimer ();
			} else {
				UserProfile.instance.DeleteAllProgress_Tournament ();
			}
		}
	}

	public void StartLevelTournament (LevelTournamentDetails LevelTournamentEventDetails)
	{
		if (UserProfile.LastUnlokedLevel > Constants.LevelTournament_Minlevel) {
			LevelTournament tournamentDetials = new LevelTournament ();
			if (LevelTournamentEventDetails != null) {
				if (LevelTournamentEventDetails.EventType == "Random") {
					// Integer Range excludes the upper bound, so this yields 0 or 1: 0 picks 5
					// levels and Level_5, and 1 picks 10 levels and Level_10.
					int randomRange = UnityEngine.Random.Range (0, 2);
					tournamentDetials.totalLevels = randomRange < 1 ? 5 : 10;
					tournamentDetials.tournamentType = ((int)tournamentDetials.totalLevels == 5) ?
					                                   TournamentTypes.Level_5 : TournamentTypes.Level_10;
				} else {
					tournamentDetials.tournamentType = (TournamentTypes)Enum.Parse (typeof(TournamentTypes), LevelTournamentEventDetails.EventType);
					tournamentDetials.totalLevels = (tournamentDetials.tournamentType == TournamentTypes.Level_5) ? 5 : 10;
				}
				DateTime endTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime ();
				// On a parse failure TryParse sets endTime to DateTime.MinValue, so the time
				// difference is negative and the tournament does not start.
				DateTime.TryParse (LevelTournamentEventDetails.EndDate, out endTime);
				tournamentDetials.levelSlot = TournamentManager.Instance.GetNewLevelSlotId (tournamentDetials.tournamentType);
				tournamentDetials.rewards = DataBaseManager.Instance.GetRewardsList (LevelTournamentEventDetails.Rewards.Split (','));

				tournamentDetials.startTime = LevelTournamentEventDetails.StartDate;
				tournamentDetials.endTime = LevelTournamentEventDetails.EndDate;
				string Value = tournamentDetials.tournamentType.ToString () + ":" + tournamentDetials.totalLevels + ":" + tournamentDetials.levelSlot + ":" + tournamentDetials.startTime + ":" + tournamentDetials.endTime;
				TimeSpan timeDiff = endTime - Singleton<IpAddressManager>.Instance.GetCurrentServerTime ();
				bool allowStart = false;
				// Local users need any time left; all others need at least two hours left, so for
				// them an event ending within two hours is ignored.
				if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Local) {
					allowStart = timeDiff.TotalSeconds > 0 ? true : false;
				} else {
					allowStart = (timeDiff.TotalSeconds > 0 && timeDiff.TotalHours >= 2) ? true : false;
				}
				if (allowStart) {
					// The status and the end time both store the parsed end date as text;
					// InitLevelTournament requires the status to be non-empty before restoring.
					PlayerPrefs.SetString ("LevelTournamentStatus", endTime + string.Empty);
					PlayerPrefs.SetString ("LevelTournamentDetails", Value);
					PlayerPrefs.SetString ("LevelTournamentRewardsDetails", LevelTournamentEventDetails.Rewards);
					PlayerPrefs.SetString ("LevelTournamentEndTime", endTime + string.Empty);
					TournamentManager.Instance.RunningTournamentName = tournamentDetials.tournamentType.ToString ();
					Singleton<LevelTournamentTimer>.Instance.RemainingTime = timeDiff.TotalSeconds;
					Singleton<LevelTournamentTimer>.Instance.StartTimer ();
					CurrentTournamentDetails = tournamentDetials;
					IsTournamentActivated = true;
					Singleton<DataBaseManager>.Instance.UpdateUserTournamentCount (tournamentDetials.tournamentType + "_Tournament");
					Singleton<DataBaseManager>.Instance.UpdateLevelTournamentUserCount (LevelTournamentEventDetails.Id);
					if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains (CurrentTournamentDetails.tournamentType)) {
						Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add (CurrentTournamentDetails.tournamentType);
					}
					InvokeTournamentStartEvent (CurrentTournamentDetails.tournamentType);
					DateTime currentTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime ();
					// Server time now plus the remaining span, stored under the key
					// InitLevelTournament passes to GetEventCompletionTime.
					currentTime = currentTime.AddHours (timeDiff.TotalHours);
					PlayerPrefs.SetString ("LevelEventCompleteUnbiased", currentTime.ToString ());
				}
			}
		}
	}

	private void InvokeTournamentStartEvent (TournamentTypes type)
	{
		if (OnTournamentStartEvent != null) {
			OnTournamentStartEvent.Invoke (type, true);
		}
	}

	public void InvokeTournamentCloseEvent (TournamentTypes type)
	{
		// Reuses the start event with false as the flag, so subscribers tell a start from a close
		// by that argument.
		if (OnTournamentStartEvent != null) {
			OnTournamentStartEvent.Invoke (type, false);
		}
	}

	public void SetLevelStatus (int currentProgress, bool IsCompleted)
	{
		// A completed level writes the same number to both keys; a start alone leaves them unequal
		// until completion.
		if (IsCompleted) {
			PlayerPrefs.SetInt ("Tournament_LevelStarted", currentProgress);
			PlayerPrefs.SetInt ("Tournament_LevelCompleted", currentProgress);
		} else {
			PlayerPrefs.SetInt ("Tournament_LevelStarted", currentProgress);
		}
	}

	public void StartTournamentLevels ()
	{
		if (CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5) {
			if (PlayerPrefs.HasKey ("Tournament_LevelStarted")) {
				int startedLevel = PlayerPrefs.GetInt ("Tournament_LevelStarted", 1);
				int completedLevel = PlayerPrefs.GetInt ("Tournament_LevelCompleted", 1);
				// For Level_5 only, a started level that never completed shows as unequal keys,
				// and its progress is deleted before the theme is reloaded.
				if (completedLevel != startedLevel) {
					UserProfile.instance.DeleteLevelProgress_Tournament (CurrentTournamentDetails.tournamentType, false);
				}
			}
		}	

		Singleton<TournamentManager>.Instance.IsTournamentLevelRunning = true;
		string Key = CurrentTournamentDetails.tournamentType.ToString ();
		UserProfile.instance.GetThemeLevelDetails (Key);
		// Progress and the theme's last unlocked level both come from the saved last level under
		// the tournament type's name, after GetThemeLevelDetails is called with that name.
		CurrentLevelProgress = UserProfile.instance.GetThemeLastLevel (Key);
		UserProfile.SetThemeLastUnlokedLevel (UserProfile.instance.GetThemeLastLevel (Key));
	}

	public void StopTournament ()
	{
		PlayerPrefs.DeleteKey ("levelTournament_randomlevels");
		PlayerPrefs.DeleteKey ("LevelTournamentDetails");
		PlayerPrefs.DeleteKey ("LevelTournamentRewardsDetails");
		PlayerPrefs.DeleteKey ("LevelTournamentEndTime");
		PlayerPrefs.DeleteKey ("LevelTournamentPopup");
		IsTournamentActivated = false;
		CurrentLevelProgress = 0;
		if (CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5) {
			Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Remove (TournamentTypes.Level_5);
		} else if (CurrentTournamentDetails.tournamentType == TournamentTypes.Level_10) {
			Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Remove (TournamentTypes.Level_10);
		}

		Singleton<TournamentManager>.Instance.IsTournamentLevelRunning = false;
		Singleton<TournamentManager>.Instance.RunningTournamentName=string.Empty;
		// CurrentTournamentDetails stays null until a new tournament starts or is restored, so
		// callers must not read it in between.
		CurrentTournamentDetails = null;
		UserProfile.instance.DeleteAllProgress_Tournament ();
	}
}

/// <summary>
/// Serializable holder for one tournament; the six-argument constructor takes the start time before
/// the rewards and the end time last.
/// </summary>
[Serializable]
public class LevelTournament
{
	public TournamentTypes tournamentType;
	public int totalLevels;
	public string levelSlot;
	public string startTime;
	public string endTime;
	public List<RewardDetails> rewards = new List<RewardDetails> ();

	public LevelTournament ()
	{

	}

	public LevelTournament (TournamentTypes _tournamentType, int _totalLevels, string _levelSlot, string _startTime, List<RewardDetails> _rewards, string _endTime)
	{
		this.tournamentType = _tournamentType;
		this.totalLevels = _totalLevels;
		this.levelSlot = _levelSlot;
		this.startTime = _startTime;
		this.rewards = _rewards;
		this.endTime = _endTime;
	}
}
