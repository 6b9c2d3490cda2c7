/*
 * Runs the episode-unlock popup. On enable it plays a sound, records the unlocked episode in
 * PlayerPrefs and, 0.3 s later, spawns a particle effect, sets the title and shows a banner. The
 * share button goes through a delayed handler. That handler either opens the share dialog directly
 * or spawns a login screen and waits for the login event, which re-enters ShareDialogCalled.
 * isLoginCalled carries across that round trip so the share callback knows how many back steps to
 * take. The login event is subscribed in OnEnable and removed in OnDisable, which also hands
 * control back to EpisodeScreenManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LannoLin.Controllers;
using System;

public class EpisodeUnlock : MonoBehaviour {

    private Image thisCanvasGroup;
    private bool isShareButtonClick;
    public int episodeToUnlock;
    /// <summary>
    /// Episode number whose banner and share image are used; for episodes above 8 it is replaced by
    /// a random value from 2 to 7.
    /// </summary>
    private int ShareEpisodeId;

    /// <summary>
    /// True while a share that started by spawning the login screen is still in progress; it tells
    /// OnShareCompleted to take an extra back step.
    /// </summary>
    private bool isLoginCalled = false;

	void OnEnable () {
        if (AudioManager.isSoundEnabled)
        {
            this.GetComponent<AudioSource>().Play();
        }
		isShareButtonClick = false;
        // Paired with the removal in OnDisable, so re-enabling the popup does not stack duplicate
        // handlers.
        FacebookHelper.OnFBLoginResponse += HandleOnFBLoginResponse;
        PlayerPrefs.SetInt("unlockedEpisode", EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber);

        // Overwrites any inspector value before AfterFadeInAlpha reads it 0.3 s later.
        episodeToUnlock = 1;
        
        Invoke("AfterFadeInAlpha", 0.3f);
		
	}

    void AfterFadeInAlpha()
    {
        GameObject firework = (GameObject)Instantiate(Resources.Load("Particles/christmas/Prefabs/new updates/Ui particles/level complete particle"));
        firework.transform.SetParent(this.transform);
        firework.SetLayerRecursively(5);
        
        firework.transform.localScale = new Vector3(613, 680, 113);
        firework.transform.localPosition = new Vector3(0, 0, 0);
        // The title is localized by key; for example, episode 3 gives "txt_Episode_3".
        Text EpisodeUnlocklable =  this.transform.Find("MainContent/Top-Panel/Text").GetComponent<Text>();
        string episodeText = "txt_Episode_" + episodeToUnlock;
        EpisodeUnlocklable.setTextWithID(episodeText);
        ShareEpisodeId = episodeToUnlock;
        // Random.Range on ints excludes its upper bound, so episode 12, for example, gets a banner
        // from 2 to 7.
        if (ShareEpisodeId > 8)
        {
            ShareEpisodeId = UnityEngine.Random.Range(2, 8);
        }
        // Transform.Find returns null for a missing child, so an absent banner is skipped rather
        // than throwing.
        if (this.transform.Find("MainContent/Content/Banner-" + ShareEpisodeId))
        {
            this.transform.Find("MainContent/Content/Banner-" + ShareEpisodeId).gameObject.SetActive(true);
        }
        OrientationDetector.instance.UnlockOrientation(false);
    }

	public void OnshareButtonPressed (Button clickedButton)
	{
		if(InputController.canInput) {
			// Input stays disabled for 1 s, longer than the 0.8 s delay, so a second tap cannot
			// queue another share before this one runs.
			InputController.instance.DisableInputForDelay(1.0f);
			GameUIController.instance.OnButtonTap(clickedButton, true);
			Invoke ("OnshareButton", 0.8f);
		}
	}

	void OnshareButton ()
	{
        if (UserProfile.instance.isInternetAvailable() == false)
        {
            StackManager.instance.ShowMessage("txt_error", "common_msg_1", false);
            return;
        }
        if (FacebookHelper.instance.isUserLoggedIn())
        {
            ShareDialogCalled();
        }
        else
        {
            // Login goes through the connection screen; HandleOnFBLoginResponse resumes the share
            // once the login event fires.
            isShareButtonClick = true;
            isLoginCalled = true;

            StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, false);
        }
	}

	private void ShareDialogCalled()
	{
        // Checked again because this method is also reached from the login event; if the user is
        // still not logged in, the login round trip is dropped by clearing the flag.
        if (FacebookHelper.instance.isUserLoggedIn())
        {
            // This initial value stays as the name when episodeToUnlock matches no case, as
            // happens with the value 1 set in OnEnable.
            string episodeName = "Holiday Delight";
            switch (episodeToUnlock)
            {
                case 2:
                    { episodeName = "Holiday Delight"; }
                    break;
                case 3:
                    { episodeName = "Snowman Delight"; }
                    break;
                case 4:
                    { episodeName = "Frozen Candyland"; }
                    break;

                case 5:
                    { episodeName = "Christmas Carnival"; }
                    break;
                case 6:
                    { episodeName = "Festive Wonderland"; }
                    break;
                case 7:
                    { episodeName = "Christmas Fair"; }
                    break;
                case 8:
                    { episodeName = "Holiday Fiesta"; }
                    break;

                case 9:
                    { episodeName = "Holiday Gifts"; }
                    break;
                case 10:
                    { episodeName = "Bay of Fun"; }
                    break;
                case 11:
                    { episodeName = "Shiny Midnight"; }
                    break;
                case 12:
                    { episodeName = "Snowville Holiday"; }
                    break;

                case 13:
                    { episodeName = "Snowman Trail"; }
                    break;
                case 14:
                    { episodeName = "Candyville Christmas"; }
                    break;
                case 15:
                    { episodeName = "Christmas Carnival"; }
                    break;
                case 16:
                    { episodeName = "Winter Wonderland"; }
                    break;

                case 17:
                    { episodeName = "Christmas Festival"; }
                    break;
                case 18:
                    { episodeName = "Winterworld"; }
                    break;
                case 19:
                    { episodeName = "Holiday Giftopia"; }
                    break;
                case 20:
                    { episodeName = "Snowlake Surprise"; }
                    break;
            }

            // The image uses ShareEpisodeId, so it matches the banner shown, including the random
            // one chosen above 8.
            string image = ServerSettings.Host + "/serverdata/christmascookies/Images/Episode_" + ShareEpisodeId + ".jpg";
            string link = "https://play.google.com/store/apps/details?id=com.example.christmascookie";
            FacebookHelper.instance.PostMessageDialog(link, "Episode Unlocked", image, "I've just unlocked " + episodeName + " in Christmas Cookie!", OnShareCompleted);
        }
        else
        {
            isLoginCalled = false;
        }
	}

    void HandleOnFBLoginResponse()
    {
        if (FacebookHelper.instance.isUserLoggedIn())
        {
            isShareButtonClick = false;

            ShareDialogCalled();
        }
        else
        {
            isLoginCalled = false;
                    
        }
    }

    void OnShareCompleted(bool isDone)
    {
        if (isDone)
        {
            // A share reached through the login screen calls OnBackButtonPressed twice instead of
            // once.
            if (isLoginCalled)
            {
                StackManager.instance.OnBackButtonPressed(true);
            }
            StackManager.instance.OnBackButtonPressed(true);
        }
        // Reset whether or not the share succeeded, so a later direct share goes back only once.
        isLoginCalled = false;
    }

	public void OnCloseButtonPressed (Transform clickedButton)
	{
		if(InputController.canInput) {
			GameUIController.instance.OnButtonTap(clickedButton, true);
			InputController.instance.DisableInputForDelay(0.5f);
			Invoke("OnClose", 0.5f);
		}
	}

	private void OnClose ()
	{
        StackManager.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        FacebookHelper.OnFBLoginResponse -= HandleOnFBLoginResponse;
        // Whichever way the popup closes, EpisodeScreenManager is told to continue after the
        // unlock animation.
        EpisodeScreenManager.instance.AfterUnlockAnimation();
    }
}
