/*
 * Tracks lives that regenerate over time, plus a timed infinite-lives mode. Both are persisted in
 * PlayerPrefs as binary DateTime strings, with time read from UnbiasedTime. ReadStoredData
 * rebuilds state from storage at start and on resume: it restores any remaining infinite time,
 * credits lives earned since the last refill timestamp and restarts the countdown to the next
 * life. A once-per-second UpdateTimer formats the remaining time for listeners, adds a life when
 * the countdown ends, and reports FULL once when neither timer is running.
 */
using System;


using UnityEngine;

public class LifeController : Singleton<LifeController>
{

	#region PUBLIC_VARIABLES
	public static event Action<string,bool> OnLifeTimerUpdateEvent;
	public static event Action<int,bool> OnLifeCountUpdatedEvent;

	/// <summary>
	/// Cached count; the livesCount key holds the stored copy, which defaults to the maximum.
	/// </summary>
	private int _livesCount = 5;
	[HideInInspector] public DateTime refillTimer;
	public int livesCount
	{
		get{
			return _livesCount;
		}
	}

	private int _maxLivesCount = 5;
	public int maxLivesCount
	{
		get{
			return _maxLivesCount;
		}
	}
	/// <summary>
	/// One life is regained every 1800 seconds (30 minutes).
	/// </summary>
	[HideInInspector] public TimeSpan lifeRefillTime = TimeSpan.FromSeconds(1800);
	private bool isTimerRunning;

	/// <summary>
	/// While true, ReduceLife does nothing, and refillTimer holds the end time of infinite mode
	/// instead of the time of the next life.
	/// </summary>
	[HideInInspector] public bool isInfiniteTimer;
	bool isGameStart;
	#endregion
	bool isFullLifeCalled = false;
	bool PauseCalled = false;
	void Start()
	{
		ReadStoredData();

		if(!IsInvoking("UpdateTimer"))
		{
			InvokeRepeating("UpdateTimer", 0, 1);
		}
		// Pause and focus handling is ignored for the first 2 seconds after Start.
		Invoke ("StartGame",2f);

	}

	void StartGame(){
		isGameStart = true;
	}

	void OnApplicationFocus(bool focus)
	{
		if (isGameStart) {
			if (focus) {
				if (PauseCalled) {
					PauseCalled = false;
					CallFromPause (!focus);
				}
			} else {
				if (!PauseCalled) {
					PauseCalled = true;
					CallFromPause (!focus);
				}
			}
		}

	}

	void OnApplicationPause(bool ispaused)
	{
		if(isGameStart)
		{
			if (!ispaused) {
				if (PauseCalled) {
					PauseCalled = false;
					CallFromPause (ispaused);
				}
			} else {
				if (!PauseCalled) {
					PauseCalled = true;
					CallFromPause (ispaused);
				}
			}
	}

	}

	private void CallFromPause(bool IsPaused) {
		
		if (isGameStart) {
			
			if (IsPaused) {
				
				if (isInfiniteTimer) {
					// Only the infinite end time needs saving on pause, because lives and the
					// refill timestamp are written whenever they change.
					WriteTimestamp ("InfiniteTimer", refillTimer);
				}
			} else {
				// On resume, all state is re-derived from the stored timestamps after 0.5 seconds,
				// crediting lives earned while away.
				Invoke ("ReadStoredData", 0.5f);
				if(!IsInvoking("UpdateTimer"))
				{
					InvokeRepeating("UpdateTimer", 0, 1);
				}
			}
		}
	}
		

	void ReadStoredData()
	{
		StopTimer();

		isInfiniteTimer = false;
		// An absent key is written as now and read back, giving a zero difference that clears
		// infinite mode.
		DateTime infiniteTimer = ReadTimestamp("InfiniteTimer", UnbiasedTime.Instance.Now());
		TimeSpan infiniteTimeDiff = infiniteTimer - UnbiasedTime.Instance.Now();

		if (infiniteTimeDiff.TotalSeconds > 0)
		{
			AddInfiniteTimer (infiniteTimeDiff.TotalSeconds);

		} else {
			PlayerPrefs.DeleteKey ("InfiniteTimer");
		}

		_livesCount = PlayerPrefs.GetInt("livesCount", _maxLivesCount);

		DateTime lastRefilledTime = ReadTimestamp("lastLifeRefilledTime", UnbiasedTime.Instance.Now());
		System.TimeSpan lastRefillTimeDiff = UnbiasedTime.Instance.Now() - lastRefilledTime;
		// Counts whole refill periods since the last refill. For example, 4000 s elapsed gives
		// 4000 / 1800 = 2 lives, and 4000 % 1800 = 400 s into the next period, so the timer
		// restarts at 1800 - 400 = 1400 s.
		int livesToAdd = (int)((int)lastRefillTimeDiff.TotalSeconds / lifeRefillTime.TotalSeconds);

		int currentTimerVal = Mathf.RoundToInt((float)(lastRefillTimeDiff.TotalSeconds % lifeRefillTime.TotalSeconds));

		// At full lives the refill timestamp is deleted, and the tick stops unless infinite mode
		// still needs it.
		if(_livesCount >= _maxLivesCount)
		{
			SaveTimerData(true);
			PlayerPrefs.DeleteKey("lastLifeRefilledTime");

			if(IsInvoking("UpdateTimer") && !isInfiniteTimer)
			{
				CancelInvoke("UpdateTimer");
			}
		}
		else if(livesToAdd > 0)
		{
			AddLife(livesToAdd, true);
		}

		if(_livesCount < _maxLivesCount)
		{
			StartTimer(lifeRefillTime.TotalSeconds - currentTimerVal);
		}

		CallOnLiveCountUpdated(_livesCount, isInfiniteTimer);

	}

	/// <summary>
	/// Reduces the life with the specified count.
	/// </summary>
	/// <param name="count">Count.</param>
	public void ReduceLife(int count = 1)
	{
		// Requires enough lives and no infinite mode; otherwise nothing changes.
		if(_livesCount >= count && (!isInfiniteTimer))
		{
			// Spending a life from full starts a fresh 30-minute countdown and stamps the refill
			// time, since no timestamp is kept while lives are full.
			if(_livesCount >= _maxLivesCount)
			{
				StartTimer(lifeRefillTime.TotalSeconds);

				if(!IsInvoking("UpdateTimer"))
				{
					InvokeRepeating("UpdateTimer", 0, 1);
				}

				SaveTimerData(true);
			}

			_livesCount -= count;
			PlayerPrefs.SetInt("livesCount", _livesCount);
			PlayerPrefs.Save();
			CallOnLiveCountUpdated(_livesCount, isInfiniteTimer);
		}
	}

	/// <summary>
	/// Adds the life.
	/// </summary>
	/// <param name="count">Count.</param>
	/// <param name="isSaveTimerData">If set to <c>true</c> is save timer data.</param>
	public void AddLife(int count, bool isSaveTimerData)
	{
		if(_livesCount < _maxLivesCount)
		{
			_livesCount += count;
			// Clamped to the maximum: with a maximum of 5, 4 lives plus 3 gives 5.
			_livesCount = Mathf.Clamp(_livesCount, 0, _maxLivesCount);
			SaveTimerData(isSaveTimerData);
		}

		if(_livesCount >= _maxLivesCount)
		{
			StopTimer();
		}

		// No update event is raised when count is at least the maximum, as with AddInfiniteTimer's
		// call. StartInfiniteTimer raises the event later through ReadStoredData.
		if(count<_maxLivesCount){
		CallOnLiveCountUpdated(_livesCount, isInfiniteTimer);
		}
	}

	void SaveTimerData(bool isSaveRefillTime)
	{
		PlayerPrefs.SetInt("livesCount", _livesCount);
		// Writing the timestamp marks the start of the current refill period.
		if (isSaveRefillTime || _livesCount >= _maxLivesCount) {
			WriteTimestamp ("lastLifeRefilledTime", UnbiasedTime.Instance.Now());
		}
		PlayerPrefs.Save();
	}

	void UpdateTimer()
	{
		if(isTimerRunning)
		{
			TimeSpan timeToRefill = refillTimer - UnbiasedTime.Instance.Now();
			isFullLifeCalled = false;

			// The format uses only minutes and seconds, so 1:05:30 of remaining time would show as
			// 05:30. The refill countdown itself never exceeds 30 minutes.
			string timerDisplay = string.Format("{1:D2}:{2:D2}", timeToRefill.Hours, timeToRefill.Minutes, timeToRefill.Seconds);
			if(OnLifeTimerUpdateEvent != null)
				OnLifeTimerUpdateEvent(timerDisplay,isInfiniteTimer);
			
			if(timeToRefill.TotalSeconds <= 0)
			{
				// When the countdown ends, one life is added. A new full period starts if lives
				// are still below the maximum; at full, RestartTimer leaves the timer stopped.
				AddLife(1, true);

				RestartTimer(lifeRefillTime.TotalSeconds);
			}
		}

		else if(isInfiniteTimer)
		{
			TimeSpan timeToRefill = refillTimer - UnbiasedTime.Instance.Now();
			// Infinite mode shows total hours, so 26 hours 5 minutes displays as 26:05:00.
			string timerDisplay = string.Format("{0}:{1:D2}:{2:D2}",(int) timeToRefill.TotalHours, timeToRefill.Minutes, timeToRefill.Seconds);
			isFullLifeCalled = false;


			if(OnLifeTimerUpdateEvent != null)
				OnLifeTimerUpdateEvent(timerDisplay,isInfiniteTimer);
			
			if(timeToRefill.TotalSeconds <= 0)
			{
				OnInfiniteTimeComplete ();
			}
		}
		else{
			// FULL is sent once per stretch of full lives, and any running timer clears the flag.
			// The flag is set only when a listener exists.
			if(!isFullLifeCalled){
				if(OnLifeTimerUpdateEvent != null){
					isFullLifeCalled = true;
					OnLifeTimerUpdateEvent("FULL",isInfiniteTimer);
				}
			}
		}
	}

	DateTime ReadTimestamp(string key, DateTime defaultValue)
	{
		// A missing key reads as 0 and is replaced by the default, which is also stored.
		long temp = Convert.ToInt64(PlayerPrefs.GetString(key,"0"));
		if (temp == 0)
		{
			WriteTimestamp(key, defaultValue);
			return defaultValue;
		}

		return DateTime.FromBinary(temp);
	}

	void WriteTimestamp(string key, DateTime time)
	{
		PlayerPrefs.SetString(key, time.ToBinary().ToString());
	}

	void StopTimer()
	{
		isTimerRunning = false;
	}

	void StartTimer(double seconds)
	{
		isTimerRunning = true;
		refillTimer = UnbiasedTime.Instance.Now().AddSeconds(seconds);
	}

	void RestartTimer(double seconds)
	{
		StopTimer();
		if(_livesCount < _maxLivesCount)
		{
			isTimerRunning = true;
			refillTimer = UnbiasedTime.Instance.Now().AddSeconds(seconds);
		}
	}

	public void StartInfiniteTimer(double seconds)
	{
		AddInfiniteTimer (seconds);

		WriteTimestamp ("InfiniteTimer", refillTimer);
		ReadStoredData();
		if(!IsInvoking("UpdateTimer"))
		{
			InvokeRepeating("UpdateTimer", 0, 1);
		}
	}

	/// <summary>
	/// Fills lives, then extends the infinite end time. For example, 600 s remaining plus 3600 s
	/// added gives an end 4200 s from now. Entering the mode from outside starts from now.
	/// </summary>
	void AddInfiniteTimer(double seconds)
	{
		// The refill timestamp is removed because lives are about to be full.
		PlayerPrefs.DeleteKey("lastLifeRefilledTime");
		AddLife(_maxLivesCount, true);


			isTimerRunning = false;
			if(!isInfiniteTimer)
			{
				refillTimer = UnbiasedTime.Instance.Now();
				isInfiniteTimer = true;
			}

			TimeSpan timeToComplete = refillTimer - UnbiasedTime.Instance.Now();

			double currentTotalSeconds = (double)timeToComplete.TotalSeconds;
			double timeToAdd = currentTotalSeconds + seconds;

			refillTimer = UnbiasedTime.Instance.Now().AddSeconds(timeToAdd);
	}



	/// <summary>
	/// Saves the infinite end time so ReadStoredData can restore it on the next launch.
	/// </summary>
	void OnApplicationQuit()
	{
		if(isInfiniteTimer){
			WriteTimestamp ("InfiniteTimer", refillTimer);
		}
	}

	void OnInfiniteTimeComplete()
	{
		isInfiniteTimer = false;
		CallOnLiveCountUpdated(_livesCount, isInfiniteTimer);
	}

	void CallOnLiveCountUpdated(int lvsCount, bool isInfiniteLives){
		if (OnLifeCountUpdatedEvent != null) {
			OnLifeCountUpdatedEvent (lvsCount, isInfiniteLives);
		}
	}

	/// <summary>
	/// Re-sends the current count to listeners, and also the FULL label when lives are full outside
	/// infinite mode.
	/// </summary>
	public void RefreshTimerData(){

		if (OnLifeCountUpdatedEvent != null) {
			OnLifeCountUpdatedEvent (_livesCount, isInfiniteTimer);
		}

		if ((_livesCount >= _maxLivesCount) && !isInfiniteTimer) {
			if (OnLifeTimerUpdateEvent != null)
				OnLifeTimerUpdateEvent ("FULL", isInfiniteTimer);
		}
	}
	public void StartInfiniteTimerEvent(){
		if (OnLifeTimerUpdateEvent != null)
			OnLifeTimerUpdateEvent("FULL",isInfiniteTimer);
	}
}
