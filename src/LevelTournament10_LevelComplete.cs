/*
 * Shows the level-complete screen for a tournament or regular level. On enable it advances
 * tournament progress when the finished level was the newest unlocked one, starts the score
 * count-up that Update drives, and hooks the Facebook login event that OnDisable unhooks. The Next
 * and Close buttons pick the level to play next, then OnClose pops the screen half a second later.
 * Sharing runs as a chain of delayed calls; when the player is not logged in it detours through a
 * login screen and uses isShareButtonClick to resume once login answers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LannoLin.Controllers;

public class LevelTournament10_LevelComplete : MonoBehaviour, INavigationController
{
	public Text txtScore;
	public Text levelTitle;
	public GameObject FBShare;
	public static LevelData levData;
	/// <summary>
	/// Copied from the current level on enable, so the share text names the level just finished
	/// even after Next has moved the current level on.
	/// </summary>
	private int FBLevelNo = 1; 

	private int CurrentScoreToUpdate;
	private bool EnableScoreAnimation;
	private float ScoreAnimationDuration;
	bool isShareButtonClick;
	private bool IsScreenLock = false;

	void OnEnable ()
	{
		IsScreenLock = false;
		CurrentScoreToUpdate = 0;
		InputController.instance.EnableInput ();
		isShareButtonClick = false;
		levelTitle.setFormattedTextWithID ("txt_levelComplete", new TextFormation ("###", UserProfile.CurrentLevel.ToString ()));
		FBLevelNo = UserProfile.CurrentLevel;
		Transform bottomPanelT = transform.Find ("LevelComplete-Content/MainContent/Bottom-Panel").transform;
		bottomPanelT.Find ("btn-next").gameObject.SetActive (true);
		bottomPanelT.Find ("btn-share").gameObject.SetActive (false);
		bottomPanelT.Find ("btn-rate").gameObject.SetActive (false);
		// Only the newest unlocked theme level below the tournament's total unlocks another: with
		// 5 levels, finishing level 3 while 3 is the last unlocked raises progress to 4, while
		// finishing level 5 changes nothing.
		if (UserProfile.instance.GetCurrentRunningSpecialTheme () != string.Empty && EpisodeScreenManager.instance != null && UserProfile.CurrentLevel == UserProfile.Theme_LastUnlokedLevel && UserProfile.CurrentLevel < Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels) {
			EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
			Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress = Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress + 1;
			UserProfile.SetThemeLastUnlokedLevel (Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress);
		}
		StartCoroutine ("UpdateLevelData");
		InputController.instance.DisableInputForDelay (4);
		// Paired with the removal in OnDisable, so re-enabling the screen does not stack handlers.
		FacebookHelper.OnFBLoginResponse += HandleOnFBLoginResponse;
		StartCoroutine ("BackgroundSound");
	}

	IEnumerator BackgroundSound ()
	{
		yield return new WaitForSeconds (0.5f);
		if (AudioManager.isMusicEnabled) {
			GetComponent<AudioSource> ().Play ();
		}
	}

	public IEnumerator UpdateLevelData ()
	{
		txtScore.text = "0";
		// Update stops the count-up and shows the exact score once realtime passes this mark, 1.5
		// s from now.
		ScoreAnimationDuration = Time.realtimeSinceStartup + 1.5f;
		EnableScoreAnimation = true;
		yield return new WaitForSeconds (1);

		yield return new WaitForSeconds (1);
	}

	public void OnNextButtonPressed (Transform clickedButton)
	{
		if (InputController.canInput) {
			if (IsScreenLock) {
				IsScreenLock = false;
				OrientationDetector.instance.LockOrientation (false);
			}
			GamePlayUI.instance.GamePlayObjectDestroy ();
			InputController.instance.DisableInput ();
			if (EpisodeScreenManager.instance != null) {
				if (!GameEditor.withCreator) {
					EpisodeScreenManager.instance.isSpotAdVisible = false;
					EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
				}
			}
			// In a special theme the next level is the tournament progress, taken while it is
			// within the total; otherwise the regular level advances by one but never past
			// TotalLevels.
			if (UserProfile.instance.GetCurrentRunningSpecialTheme () != string.Empty && Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress <= Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels) {
				UserProfile.SetCurrentLevel (Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress);
			} else {
				if (UserProfile.CurrentLevel + 1 <= UserProfile.TotalLevels) {
					UserProfile.SetCurrentLevel (UserProfile.CurrentLevel + 1);
				}
			}
			GameUIController.instance.OnButtonTap (clickedButton, true);
			Invoke ("OnClose", 0.5f);

			if (GameEditor.withCreator) {
				UserProfile.LevelName = UserProfile.CurrentLevel.ToString ();
				GameUIController.instance.RestartGame ();
			}
		}

	}

	void Update ()
	{
		if (EnableScoreAnimation) {
			if (CurrentScoreToUpdate < GamePlay.instance.levelScore) {
				if (Time.realtimeSinceStartup < ScoreAnimationDuration) {
					// Each frame moves toward the target by a fraction equal to the frame time and
					// truncates: from 0 toward 1000 at 0.016 s per frame gives 16, then 31. When
					// the level score is 0 this branch never runs, and the text stays at the "0"
					// set earlier.
					int score = (int)Mathf.Lerp ((float)CurrentScoreToUpdate, (float)GamePlay.instance.levelScore, Time.deltaTime);
					txtScore.text = score.ToString ();
					CurrentScoreToUpdate = score;
				} else {
					EnableScoreAnimation = false;
					txtScore.text = GamePlay.instance.levelScore.ToString ();
				}
			}
		}
	}

	public void OnShareButtonPressed (Button clickedButton)
	{
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (0.5f);
			GameUIController.instance.OnButtonTap (clickedButton, true);
			Invoke ("ShareButtonClickCalled", 0.5f);
		}
	}

	void HandleOnFBLoginResponse ()
	{
		// Only a share that was waiting on login opens the dialog; the flag is cleared either way,
		// so a later unrelated login does not post.
		if (isShareButtonClick) {
			Invoke ("ShareDialogCalled", 0.5f);
		}
		isShareButtonClick = false;
	}

	void ShareButtonClickCalled ()
	{
		// When offline, the connection screen opens marked as failed; when logged in, the dialog
		// opens directly; otherwise the flag is set so HandleOnFBLoginResponse can continue the
		// share after login.
		if (!UserProfile.instance.isInternetAvailable ()) {
			GameObject FbLogin = StackManager.instance.SpawnUIScreen ("Facebook-Connection", false, 0.5f, false);
			FbLogin.GetComponent<LoginToFacebook> ().isConnectionFailed = true;
		} else if (FacebookHelper.instance.isUserLoggedIn ()) {
			Invoke ("ShareDialogCalled", 0.5f);
		} else {
			isShareButtonClick = true;
			StackManager.instance.SpawnUIScreen ("Facebook-Connection", false, 0.5f, false);
		}
	}

	void ShareDialogCalled ()
	{
		// Login is checked again because this also runs after a login response, which may not have
		// logged the player in.
		if (FacebookHelper.instance.isUserLoggedIn ()) {
			string url = ServerSettings.Host + "/serverdata/christmascookies/Images/Banner.jpg";
			string link = "https://play.google.com/store/apps/details?id=com.lannolin.christmascookie";
			FacebookHelper.instance.PostMessageDialog (link, "Level " + FBLevelNo.ToString () + " Completed", url, "I've completed level " + FBLevelNo.ToString () + " in Christmas Cookie by RV AppStudios!", OnShareCompleted);
		}
		isShareButtonClick = false;
	}

	void OnShareCompleted (bool isDone)
	{
	}

	//Self Handling Back Button
	public bool OnBackButton ()
	{
		return true;
	}	

	public void OnCloseButtonPressed (Transform clickedButton)
	{
		if (InputController.canInput) {
			if (IsScreenLock) {
				IsScreenLock = false;
				OrientationDetector.instance.LockOrientation (false);
			}
			GamePlayUI.instance.GamePlayObjectDestroy ();
			InputController.instance.DisableInputForDelay (0.5f);
			if (!GameEditor.withCreator) {
				// Outside creator mode the level advances on Close only when the episode was
				// unlocked, with the same TotalLevels bound as Next.
				if (EpisodeScreenManager.instance.EpisodeData._unlockEpisode) {
					if (UserProfile.CurrentLevel + 1 <= UserProfile.TotalLevels) {
						UserProfile.SetCurrentLevel (UserProfile.CurrentLevel + 1);
					}
				}
			}
			GameUIController.instance.OnButtonTap (clickedButton, true);
			Invoke ("OnClose", 0.5f);
		}
	}

	private void OnClose ()
	{
		if (!GameEditor.withCreator) {
			EpisodeScreenManager.instance.isFromGamePlay = true;
		}
		StackManager.instance.OnBackButtonPressed (true);

	}

	void OnDisable ()
	{
		// This teardown also runs when the screen closes by other routes, so the orientation lock,
		// sound and login handler are released here as well as in the button paths.
		if (!GameEditor.withCreator) {
			EpisodeScreenManager.instance.isFromGamePlay = true;
			EpisodeScreenManager.instance.isForFrame = true;
		}
		if (IsScreenLock) {
			IsScreenLock = false;
			OrientationDetector.instance.LockOrientation (false);
		}
		GetComponent<AudioSource> ().Stop ();
		GamePlayUI.instance.GamePlayObjectDestroy ();
		GamePlayUI.instance.ShowSettingPanel ();
		FacebookHelper.OnFBLoginResponse -= HandleOnFBLoginResponse;
	}
}
