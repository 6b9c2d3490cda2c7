/*
 * Classifies the player as Local or Live by asking the game server for the caller's IP and
 * matching it against a fixed list, and keeps a server-time clock. CheckForLocalUser awaits
 * GetIpAddress, which launches GetServerTime in parallel. The time fetch seeds newServerTime, then
 * advances it by one second on each InvokeRepeating tick. Pause and focus callbacks stop the tick
 * and, on resume, add the elapsed real time so the clock keeps pace.
 */
using System;
using System.Collections;

using System.Collections.Generic;
using UnityEngine;

public class IpAddressManager : Singleton<IpAddressManager>
{
	public static event Action OnUserTypeDefined;

	[HideInInspector] public string IpAddress = string.Empty;
	private List<string> localIpAddress = new List<string> ();
	public bool isLocalTimeUsed = true;
	/// <summary>
	/// Starts at local UTC and is replaced by the server value once that parses;
	/// GetCurrentServerTime returns it.
	/// </summary>
	DateTime newServerTime;
	public enum GameUser
	{
		NotDefined,
		Local,
		Live,
		Null = NotDefined,
		Unkown = NotDefined,
	}

	public GameUser gameUserType = GameUser.NotDefined;

	void OnEnable ()
	{
		newServerTime = System.DateTime.UtcNow;

		localIpAddress.Add ("203.0.113.226");
		localIpAddress.Add ("203.0.113.227");
		localIpAddress.Add ("203.0.113.228");
		localIpAddress.Add ("203.0.113.229");
		localIpAddress.Add ("203.0.113.230");
		CheckForAllUser ();
	}

	public void CheckForAllUser ()
	{
		StartCoroutine (CheckForLocalUser ());
	}

	public DateTime GetCurrentServerTime ()
	{
		return newServerTime;
	}

	public IEnumerator CheckForLocalUser (Action<GameUser> callback = null)
	{
		yield return GetIpAddress ();

		if (OnUserTypeDefined != null)
			OnUserTypeDefined ();

		if (callback != null)
			callback (gameUserType);
	}

	void UpdateSeconds ()
	{
		newServerTime = newServerTime.AddSeconds (1);
	}

	IEnumerator GetServerTime ()
	{
		string url = ServerSettings.Host + "/game_api/GetServerTime.php";

		WWW www = new WWW (url);
		yield return www;

		if (www.error == null) {
			newServerTime = System.DateTime.UtcNow;
			// On failure TryParse overwrites newServerTime with the default DateTime, which is why
			// the else branch resets it to UtcNow.
			if (DateTime.TryParse (www.text.Trim (), out newServerTime)) {
				isLocalTimeUsed = false;
			} else {
				newServerTime = System.DateTime.UtcNow;
			}
		
		} else {
			newServerTime = System.DateTime.UtcNow;
		}

		// Cancelling first keeps a single once-per-second tick running if the fetch runs again.
		if (IsInvoking ("UpdateSeconds")) {
			CancelInvoke ("UpdateSeconds");
		}

		InvokeRepeating ("UpdateSeconds", 1f, 1f);
	}


	IEnumerator GetIpAddress ()
	{
		StartCoroutine (GetServerTime ());
		string url = ServerSettings.Host + "/myip/";

		WWW www = new WWW (url);
		yield return www;

		if (www.error == null) {
			IpAddress = www.text.Trim ();
			if (localIpAddress.Contains (IpAddress)) {
				gameUserType = GameUser.Local;
			} else {
				gameUserType = GameUser.Live;
			}
		} else {
			// On failure gameUserType keeps its previous value, NotDefined at start, and listeners
			// are still notified. The clock falls back to UtcNow only while no server time has
			// been accepted.
			if (isLocalTimeUsed)
				newServerTime = System.DateTime.UtcNow;
		}
			
	}

	/// <summary>
	/// Focus and pause can both fire for one suspension; isPauseCalled lets only the first of each
	/// pair reach CallFromPause.
	/// </summary>
	void OnApplicationFocus (bool focus)
	{
		if (focus) {
			if (isPauseCalled) {
				isPauseCalled = false;
				CallFromPause (!focus);
			}
		} else {
			if (!isPauseCalled) {
				isPauseCalled = true;
				CallFromPause (!focus);
			}
		}
	}

	void OnApplicationPause (bool ispaused)
	{
		if (!ispaused) {
			if (isPauseCalled) {
				isPauseCalled = false;
				CallFromPause (ispaused);
			}
		} else {
			if (!isPauseCalled) {
				isPauseCalled = true;
				CallFromPause (ispaused);
			}
		}
	}

    void CallFromPause(bool IsPaused)
	{
		if (!IsPaused) {
			// Uses whole seconds of realtimeSinceStartup. For example, pausing at 100.7 and
			// resuming at 160.2 adds 160 - 100 = 60 seconds.
			pauseEndTime = Mathf.Floor (Time.realtimeSinceStartup);
			newServerTime = newServerTime.AddSeconds (pauseEndTime - pauseStartTime);
			if (wasTicking)
				InvokeRepeating ("UpdateSeconds", 1f, 1f);
		} else {
			wasTicking = IsInvoking ("UpdateSeconds");
			CancelInvoke ("UpdateSeconds");
			pauseStartTime = Mathf.Floor (Time.realtimeSinceStartup);
		}
	}

	float pauseStartTime;
	float pauseEndTime;

	bool isPauseCalled;
	bool wasTicking;
}
