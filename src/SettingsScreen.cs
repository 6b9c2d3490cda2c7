/*
 * Runs the settings screen: while enabled it listens for locale changes, Facebook login responses,
 * and game-service sign-in and sign-out, and it removes those handlers in OnDisable so a disabled
 * screen receives nothing. On enable it also fills in the language flag, player id, app version
 * and login labels from the current state. Button handlers gate on InputController.canInput, block
 * input for 0.5s, and play tap feedback. Several handlers defer their real work by 0.4s through
 * Invoke, so the methods they name must keep their exact spelling.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SettingsScreen : MonoBehaviour
{
	#region UI_DECLARATION
	public Image languageFlag;
	public Transform BtnFacebookConnect;
	public Transform BtnGoogleLogin;
	public Text txt_GoogleLogin;
    public Text txt_AppVersion;
	public Text txt_playerid;
    bool ClickedAchievement = false;
	#endregion

	private void OnEnable()
	{
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
		FacebookHelper.OnFBLoginResponse += OnFBLoginResponse;
		GameServices.AuthenticationResult += OnGoogleLoginStatusChanged;
		GameServices.onSignOut += OnGoogleSignOut;
		SetLanguageFlag();
		Invoke("UpdateFacebookButton", 0.1f);
		// Once the IsFirstTimeLoggedIn preference is 1, the Facebook reward badge stays hidden.
		if (PlayerPrefs.GetInt("IsFirstTimeLoggedIn", 0) == 1)
			BtnFacebookConnect.Find("Reward-Panel").gameObject.SetActive(false);

		if (UserProfile.uniqueId != string.Empty && UserProfile.uniqueId != string.Empty)
		{
			// The id must be at least 15 characters and contain ':'. The segment after the first
			// ':' is split on '-', and its last two parts are shown. For example,
			// "abcdefghi:a-b-c" yields "b-c". Only English gets the localized "txtUserId" prefix.
			if (UserProfile.uniqueId.Length >= 15)
			{
				string[] mystring = UserProfile.uniqueId.Split(':');
				if (mystring.Length > 1)
				{
					mystring = mystring[1].Split('-');
					if (PlayerPrefs.GetString("CurrentLanguage", "English") != "English")
					{
						txt_playerid.text = mystring[mystring.Length - 2] + "-" + mystring[mystring.Length - 1];
					}
					else
					{
						txt_playerid.text = LocaleManager.instance.GetTextFromID("txtUserId") + ": " + mystring[mystring.Length - 2] + "-" + mystring[mystring.Length - 1];
					}
				}
			}
		}
        if (txt_AppVersion != null)
        {
            txt_AppVersion.text = ": " + Constants.AppVersion;
        }
      
		// Applies the current sign-in state at once, since this handler otherwise updates only
		// when a later AuthenticationResult arrives.
		OnGoogleLoginStatusChanged(GameServices.instance.IsuserSignedIn());
	}

	private void OnDisable()
	{
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
		FacebookHelper.OnFBLoginResponse -= OnFBLoginResponse;
		GameServices.AuthenticationResult -= OnGoogleLoginStatusChanged;
		GameServices.onSignOut -= OnGoogleSignOut;
	}

	private void OnLogoutCompleted(bool isSuccess)
		{
			UpdateFacebookButton();
		}

		private void OnLocaleChanged(Locale locale)
	{
		languageFlag.sprite = locale.languageFlag;
	}

	/// <summary>
	/// The flag is shown only when at least two locales are available. Otherwise the flag's parent,
	/// the whole language selector, is hidden.
	/// </summary>
	private void SetLanguageFlag()
	{
		int availableCount = 0;
		foreach (Locale loc in LocaleManager.instance.locales)
		{
			if (loc.isAvailable)
				availableCount ++;
		}
		if (availableCount >= 2)
		{
			Locale currentLocale = LocaleManager.instance.GetCurrentLocale();
			languageFlag.sprite = currentLocale.languageFlag;
		}
		else
		{
			languageFlag.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Logged-in state shows the logout label and moves the button to the end of its parent's child
	/// order. Logged-out state shows the login label and moves it to the front. The reward badge
	/// stays hidden after the first login flag is set.
	/// </summary>
	private void UpdateFacebookButton()
	{
		if (BtnFacebookConnect != null)
		{
			if (FacebookHelper.instance.isUserLoggedIn())
			{
                BtnFacebookConnect.Find("Text-facebook").GetComponent<Text>().setTextWithID("txt_logout");
				BtnFacebookConnect.Find("Reward-Panel").gameObject.SetActive(false);
                BtnFacebookConnect.SetAsLastSibling();
			}
			else
			{
				BtnFacebookConnect.Find("Text-facebook").GetComponent<Text>().setTextWithID("txt_fb_login");
				if (PlayerPrefs.GetInt("IsFirstTimeLoggedIn", 0) == 1)
					BtnFacebookConnect.Find("Reward-Panel").gameObject.SetActive(false);
				BtnFacebookConnect.SetAsFirstSibling();
			}
		}
	}

	#region UI_CALLBACKS
	public void OnCloseButtonPressed()
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(null, true);
			StackManager.instance.OnBackButtonPressed(true);
		}
	}

	public void OnSelectLanguageButtonPressed()
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(null, true);
			// Turning off the despawn animation and delay makes this screen vanish immediately
			// before SelectLanguage is spawned in its place.
			if (GetComponent<WindowTransition>() != null)
			{
				GetComponent<WindowTransition>().doAnimateOnDespawn = false;
				GetComponent<WindowTransition>().DespawnDelay = 0.0f;
			}
			StackManager.instance.OnBackButtonPressed(true);
			StackManager.instance.SpawnUIScreen("SelectLanguage", false, 0.7f);
		}
	}

	public void OnFacebookConnectButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, true);
			if (GameUIController.instance.isInternetAvailable())
			{
				// When logged in, the button is switched to its logged-out look before Logout is
				// called, so the label does not wait for a response.
				if (FacebookHelper.instance.isUserLoggedIn())
				{
					BtnFacebookConnect.Find("Text-facebook").GetComponent<Text>().setTextWithID("txt_fb_login");
					BtnFacebookConnect.Find("Reward-Panel").gameObject.SetActive(false);
					BtnFacebookConnect.SetAsFirstSibling();
					FacebookHelper.instance.Logout();
				}
				else
				{
					StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1f);
				}
			}
			else
			{
				// Without internet, the connection screen is still shown, but it is told the
				// connection failed.
				GameObject login = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1f);
				login.GetComponent<LoginToFacebook>().isConnectionFailed = true;
			}
		}
	}

	void OnFBLoginResponse()
	{
		UpdateFacebookButton();
	}

	public void OnGoogleButtonPressed()
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(null, true);
		}
	}

	public void OnRestorePurchasesButtonPressed()
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(null, true);
		}
	}

	public void OnFAQButtonPressed()
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(null, true);
			Invoke("OpenSupportScreen", 0.4f);
		}
	}

	void OpenSupportScreen()
	{
		StackManager.instance.OnBackButtonPressed(true);
		StackManager.instance.SpawnUIScreen("SupportScreen", false);
	}

	public void OnAchievementClick(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, true);
			Invoke("AchievementClick", 0.4f);
		}
	}

	/// <summary>
	/// When the player is not signed in, authentication starts and ClickedAchievement is set. The
	/// achievements screen is not opened here.
	/// </summary>
	void AchievementClick()
	{
		if (UserProfile.instance.isInternetAvailable())
		{
			if (GameServices.instance.IsuserSignedIn())
			{
				GameServices.instance.ShowAchievementsScreen ();
			}
			else
			{
				ClickedAchievement = true;
				GameServices.instance.AuthenticateGameServices ();
			}
		}
		else
		{
			StackManager.instance.ShowMessage("txt_error", "common_msg_1", false);
		}
	}

	public void onGoogleLoginClick(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, true);
			Invoke("GoogleLoginClick", 0.4f);
		}
	}

	void GoogleLoginClick()
	{
		if (UserProfile.instance.isInternetAvailable())
		{
			if (GameServices.instance.IsuserSignedIn())
			{
				// The label is reset directly after logging out rather than waiting for the
				// onSignOut event.
				GameServices.instance.LogOutFromGameServices();
				OnGoogleSignOut();
			}
			else
			{
				GameServices.instance.AuthenticateGameServices();
			}
		}
		else
		{
			StackManager.instance.ShowMessage("txt_error", "common_msg_1", false);
		}
	}

	void OnGoogleLoginStatusChanged(bool isLoggedIn)
	{
		if (txt_GoogleLogin != null)
		{
            txt_GoogleLogin.setTextWithID(isLoggedIn ? "txt_logout" : "txt_login");
		}
	}
	/// <summary>
	/// The label becomes the login text whatever value is passed in.
	/// </summary>
	void OnGoogleSignOut(bool isSignedIn = true)
	{
		if (txt_GoogleLogin != null)
		{
            txt_GoogleLogin.setTextWithID("txt_login");
		}
	}

	#endregion
}
