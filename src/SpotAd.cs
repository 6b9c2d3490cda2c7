/*
 * Drives a single spot-ad popup: on start it picks one ad from SpotAdsManager's display list and
 * shows the matching child under MainContent/Content, or closes itself when no ad is available. A
 * download tap opens the ad's store page after a short delay, marks the ad in PlayerPrefs and
 * hides the menu spot-ad buttons once no further ad is left.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class SpotAd : MonoBehaviour {

	/// <summary>
	/// Latched true by the first accepted close or download tap and never cleared here, so each
	/// popup instance acts on one tap only.
	/// </summary>
	private bool isTap;
	/// <summary>
	/// -2 means no index was assigned before Start; Start then fetches one from the manager.
	/// </summary>
	[HideInInspector]
	public int NavigateURLIndex = -2;

	public void OnCloseButtonPressed(Button btn)
	{
		if (InputController.canInput && !isTap) {
			isTap = true; 
			InputController.instance.DisableInputForDelay (1);
			GameUIController.instance.OnButtonTap (btn, true);
			StackManager.instance.OnBackButtonPressed (true);
		}
	}
	void Start(){
		
		if (NavigateURLIndex == -2) {
			SpotAdsManager.instance.DisplayIndexinScreen(false);
			NavigateURLIndex = SpotAdsManager.instance.DisplaySpotAdIndex;
		}
		if (NavigateURLIndex > -1) {
			transform.Find("MainContent/Content/" + SpotAdsManager.instance.lstSpotAdsDisplay [NavigateURLIndex].ApplicationName).gameObject.SetActive (true);
		} else {
			StackManager.instance.OnBackButtonPressed(true);
		}
	}

	public void OnDownloadPressed(Button btn)
	{
		if (InputController.canInput && !isTap) {
			isTap = true;
			InputController.instance.DisableInputForDelay(1f);
			GameUIController.instance.OnButtonTap(btn, true);
			Invoke ("NavigateToURL", 0.3f);
		}
	}

	private void NavigateToURL()
	{
		Application.OpenURL ("market://details?id=" + SpotAdsManager.instance.lstSpotAdsDisplay [NavigateURLIndex].GooglePackageName);
		// The flag is written before the manager is asked for a fresh index below.
		PlayerPrefs.SetInt ("SpotAds_" + SpotAdsManager.instance.lstSpotAdsDisplay [NavigateURLIndex].ApplicationName, 1);
		SpotAdsManager.instance.DisplayIndexinScreen(true);
		NavigateURLIndex = SpotAdsManager.instance.DisplaySpotAdIndex;
		// A negative index means nothing is left to advertise, so both spot-ad entry buttons are
		// hidden.
		if (NavigateURLIndex < 0) {
			GameUIController.instance.UICanvas.transform.Find("EpisodeScreen/btn-spotad").gameObject.SetActive(false);
			GameUIController.instance.UICanvas.transform.Find("MainMenu/btn-spotad").gameObject.SetActive(false);
		}
		StackManager.instance.OnBackButtonPressed (true);
	}

}
