/*
 * Holds the callbacks for a social login, post and follow flow and forwards login results to the
 * login callback. The public calls mostly store the handler they are given; loginSucceeded and
 * loginFailed report back only if Login registered a non-null callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class TWManager
{
	public string TWUserName = string.Empty;

	private System.Action<bool> loginCallbackInstance;
	private System.Action<bool> postDialogHandlerInstance;
	private System.Action<bool> postRequestHandlerInstance;
	private System.Action<bool> followeUsStatusCallback;
	private System.Action<bool> makeFollowUsCallback;

	//Constructor
	public TWManager()
	{
		Init();
	}

	void RegisterDelegates()
	{

	}

	public void UnregisterDelegates()
	{

	}

	void Init()
	{
	}

	public void Login(System.Action<bool> isLoggedIn)
	{
		// A null argument leaves any earlier callback in place.
		if (isLoggedIn != null)
			loginCallbackInstance = isLoggedIn;
	}

	public void Logout()
	{

	}

	public bool isUserLoggin()
	{
		// Always reports not logged in.
		return false;
	}

	public void PostDialog(string Messages = "", System.Action<bool> completionHandler = null)
	{
		postDialogHandlerInstance = completionHandler;

		LogMsg("requestDidFinishEvent ::::  "+ Messages);
	}

	public void PostDialog(string Messages, string imgPath, System.Action<bool> completionHandler)
	{
		// Unlike the other overload, this one logs nothing.
		postDialogHandlerInstance = completionHandler;
	}

	public void FollowUsStatus(System.Action<bool> completionHandler)
	{
		// Builds the request parameters locally; only the completion handler is kept on the
		// instance.
		Dictionary<string,string> parameters = new Dictionary<string,string>() {
			{"screen_name" , "LannoLin"}
		};

		followeUsStatusCallback = completionHandler;
	}

	public void MakeFollowUs(System.Action<bool> completionHandler)
	{
		Dictionary<string,string> parameters = new Dictionary<string,string>() {
			{"follow" , "true"},
			{"screen_name" , "LannoLin"}
		};

		makeFollowUsCallback = completionHandler;
	}

	// Call Completion handler after successfull login
	void loginSucceeded(string username)
	{
		if (loginCallbackInstance != null)
		{
			LogMsg("Successfully logged in to Twitter: " + username);
			// The name is stored before the callback runs, so the callback can read TWUserName.
			TWUserName = username.ToString();
			loginCallbackInstance(true);
		}
	}

	// Call Completion handler after error
	void loginFailed(string error)
	{
		if (loginCallbackInstance != null)
		{
			LogMsg("Twitter login failed: " + error);
			loginCallbackInstance(false);
		}
	}

	// Handler for TweetSheet Complition
	void tweetSheetCompletedEvent(bool didSucceed)
	{
		LogMsg("tweetSheetCompletedEvent didSucceed: " + didSucceed);
	}

	public void LogMsg(string msg)
	{
	}
}
