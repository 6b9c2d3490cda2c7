/*
 * Manages a connection popup with a 15 s timeout that re-enables input and destroys
 * CurrentFBScreen; LoginStatusDialogue cancels that timeout and must be started as a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class s_FBConnectScreen : MonoBehaviour {

	GameObject CurrentFBScreen;
	string screenName;

	public void ConnectingDialogue()
	{
		if(CurrentFBScreen == null)
		{		
			Invoke ("destroyPopup", 15f);
		}
	}
	
	private void destroyPopup()
	{
		InputController.instance.EnableInput();
		Destroy (CurrentFBScreen);
	}

	public IEnumerator LoginStatusDialogue(bool isLoggedIn = false, int ErrorCode =0)
	{
		CancelInvoke ("destroyPopup");
		InputController.instance.DisableInputForDelay (2f);

		yield return new WaitForSeconds (1f);
	}

	void OnClosePressed()
	{
		// Destroys only when the popup's name matches screenName, then clears the reference so
		// later checks see no popup.
		if(CurrentFBScreen && screenName == CurrentFBScreen.name)
		{
			Destroy (CurrentFBScreen);
			CurrentFBScreen = null;
		}
	}

}
