/*
 * Runs a popup listing several spot ads, one child of gameContainer per ApplicationName. Start
 * relabels the download button of each installed app, and a download tap opens the store page of
 * the ad whose name matches the tapped button's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class SpotAd_Multi : MonoBehaviour {

	private bool isTap;
	private string parentName = string.Empty;
	[SerializeField]
    Transform gameContainer;
	int NavigateURLIndex = -2;
	

	void Start(){
        if (gameContainer != null)
        {
		    foreach (SpotAdsManager.SpotAdsClass lstSpotAds in SpotAdsManager.instance.lstSpotAdsDisplay)
		    {
			    if (lstSpotAds.isApplicationInstall) {
                    // Path example: an ad named Fruit resolves Fruit/btn-download/Text.
                    gameContainer.Find(lstSpotAds.ApplicationName + "/btn-download/Text").GetComponent<Text>().setTextWithID("txtPlayNow1");
			    }
			}
		}
	}

	public void OnCloseButtonPressed(Button btn)
	{
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (1);
			GameUIController.instance.OnButtonTap (btn, true);
			StackManager.instance.OnBackButtonPressed (true);
		}
	}

	public void OnDownloadPressed(Button btn)
	{
		if (InputController.canInput && !isTap) {
			isTap = true;
			InputController.instance.DisableInputForDelay(1f);
			GameUIController.instance.OnButtonTap(btn, true);
			// The parent's name is kept so NavigateToURL, run 0.3 s later, can find the matching
			// entry in lstSpotAdsDisplay by ApplicationName.
			parentName = btn.transform.parent.name;
			Invoke ("NavigateToURL", 0.3f);
		}
	}

	private void NavigateToURL()
	{
		NavigateURLIndex = SpotAdsManager.instance.lstSpotAdsDisplay.FindIndex(f => f.ApplicationName == parentName) ;
		Application.OpenURL ("market://details?id=" + SpotAdsManager.instance.lstSpotAdsDisplay [NavigateURLIndex].GooglePackageName);
		StackManager.instance.OnBackButtonPressed(true);

	}

}
