/*
 * Plays the star reveal for an episode screen and routes level-button taps. StartStarAnimation is
 * a coroutine that pops active stars in one by one, each with a particle and a sound.
 * OnLevelButtonPressed either opens a tournament reward screen or forwards the tap to
 * EpisodeScreen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LannoLin.Controllers;

public class EpisodeStarAnim : MonoBehaviour {
	public AudioClip starAnim;

	public IEnumerator StartStarAnimation(Transform _containerStar)
	{
		Vector3[] scaleValue = new Vector3[3];
		for (int i = 1; i <= 3; i++) {
			scaleValue[i-1] = _containerStar.Find ("star_" + i).localScale;
			// Only active stars are shrunk to zero, so inactive ones keep their scale and stay
			// hidden.
			if (_containerStar.Find ("star_" + i).gameObject.activeSelf) {
				_containerStar.Find ("star_" + i).localScale = Vector3.zero;
			}
		}
		_containerStar.gameObject.SetActive (true);
		// A running special theme limits the reveal to star_1 alone.
		int starcount = 3;
		if (UserProfile.instance.GetCurrentRunningSpecialTheme () != string.Empty) {
			starcount = 1;
		}
		for (int i = 1; i <= starcount; i++) {
			// Each active star grows to 1 over 0.35 s and gets its particle and sound 0.25 s in.
			// Inactive stars add no wait, so three active stars take 0.75 s plus the final 1 s.
			if (_containerStar.Find ("star_" + i).gameObject.activeSelf) {
				iTween.ScaleTo (_containerStar.Find ("star_" + i).gameObject, iTween.Hash ("x", 1, "y", 1, "z", 1, "time", 0.35f));
				yield return new WaitForSeconds (0.25f);
				GameObject Starparticle = Instantiate( EpisodeScreenManager.instance.p_starParticle.gameObject ) as GameObject;
				Starparticle.transform.SetParent( _containerStar.Find ("star_" + i) );
				RectTransform thisRect = Starparticle.GetComponent<RectTransform>();
				thisRect.localPosition = new Vector3( 0, 0, -1 );
				thisRect.anchoredPosition = new Vector3( 0, 0 );
				thisRect.localScale = Vector3.one;
				Starparticle.gameObject.SetActive(true);
				if (AudioManager.isSoundEnabled) {
					transform.GetComponent<AudioSource> ().PlayOneShot (starAnim);
				}
			}

		}
		yield return new WaitForSeconds (1.0f);
	}

	public void OnLevelButtonPressed(Button levelButton)
	{
		// Anything failing this test, including a RewardButton tap while input is blocked, is
		// passed to EpisodeScreen.
		if (levelButton.name == "RewardButton" && UserProfile.instance.GetCurrentRunningSpecialTheme () !=string.Empty&& InputController.canInput) {
			GameUIController.instance.OnButtonTap (levelButton.transform, true);
			InputController.instance.DisableInputForDelay (1);
			// The Level_5 theme opens the 5 rewards screen; any other running theme opens the 10
			// rewards screen.
			if (UserProfile.instance.GetCurrentRunningSpecialTheme ()==TournamentTypes.Level_5.ToString ()) {
				StackManager.instance.SpawnUIScreen ("LevelTournament_5_Rewards", false);
			} else {
				StackManager.instance.SpawnUIScreen ("LevelTournament_10_Rewards", false);
			}
		} 
		else 
			EpisodeScreen.instance.OnLevelButtonPressed (levelButton);
	}

	public void OnPreviousButtonPressed(Transform ClickedButton)
	{
		GameUIController.instance.OnButtonTap (ClickedButton, true);
		EpisodeScreen.instance.OnPreviousbuttonPressed (ClickedButton);
	}
}
