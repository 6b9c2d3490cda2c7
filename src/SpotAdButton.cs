/*
 * Shows a spot-ad entry button whose sprite follows the ad SpotAdsManager currently selects, and
 * hides the button when none is selected. Objects with isCallMainScreen false subscribe to manager
 * updates in OnEnable; others wait for CallinMainScreen to do the same. A sibling named Image is
 * shown only while the locale is EN, and a tap opens TryOtherGameScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class SpotAdButton : MonoBehaviour {

	int NavigateURLIndex;
	public Sprite Spriteballoonparaise;
	public Sprite Spriteicp;
	public Sprite Spritegummy;
	public Sprite Spritefruit;
	public bool isCallMainScreen = true;


	void OnEnable(){
		if (!isCallMainScreen) {
			SpotAdsManager.instance.DisplayIndexinScreen(false);
			SpotAdsManager.OnSpotAdsUpdate += SpotAdsManager_OnSpotAdsUpdate;
			ChangeSpotAds ();
		}
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
		transform.parent.Find ("Image").gameObject.SetActive (false);
		if (LocaleManager.instance.currentLocale.languageLocale == "EN") {
			transform.parent.Find ("Image").gameObject.SetActive (true);
		}
	}
	public void CallinMainScreen(){
			SpotAdsManager.instance.DisplayIndexinScreen(false);
			SpotAdsManager.OnSpotAdsUpdate += SpotAdsManager_OnSpotAdsUpdate;
			ChangeSpotAds ();		
	}

	void SpotAdsManager_OnSpotAdsUpdate ()
	{
		ChangeSpotAds ();
	}

	void OnLocaleChanged(Locale locale)
	{
		transform.parent.Find ("Image").gameObject.SetActive (false);
		if (locale.languageLocale == "EN") {
			transform.parent.Find ("Image").gameObject.SetActive (true);
		}
	}

	void OnDisable(){
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
		// A freshly built delegate still removes the earlier subscription, since delegate removal
		// matches on target and method.
		SpotAdsManager.OnSpotAdsUpdate -= new System.Action (SpotAdsManager_OnSpotAdsUpdate);

	}

	/// <summary>
	/// Skipped entirely when GameEditor.withCreator is set; otherwise maps ApplicationName to a
	/// sprite, e.g. Gummy gives Spritegummy and any unlisted name gives Spriteicp.
	/// </summary>
	void ChangeSpotAds(){
		if (!GameEditor.withCreator) {
			NavigateURLIndex = SpotAdsManager.instance.DisplaySpotAdIndex;
			if (NavigateURLIndex > -1) {
				if (SpotAdsManager.instance.lstSpotAdsDisplay [NavigateURLIndex].ApplicationName == "Balloon") {
					GetComponent<Image> ().sprite = Spriteballoonparaise;
				} else if (SpotAdsManager.instance.lstSpotAdsDisplay [NavigateURLIndex].ApplicationName == "Gummy") {
					GetComponent<Image> ().sprite = Spritegummy;
				} else if (SpotAdsManager.instance.lstSpotAdsDisplay [NavigateURLIndex].ApplicationName == "Fruit") {
					GetComponent<Image> ().sprite = Spritefruit;
				} else {
					GetComponent<Image> ().sprite = Spriteicp;
				}
			} else {
				// An index of -1 or lower means there is no ad to show, so the button disables
				// itself.
				gameObject.SetActive (false);
			}
		}
	}
	public void OnDownloadPressed(Button btn)
	{
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay(1f);
			GameUIController.instance.OnButtonTap(btn, true);
			Invoke ("NavigateToURL", 0.3f);
		}
	}

	private void NavigateToURL()
	{
		StackManager.instance.SpawnUIScreen ("TryOtherGameScreen", false);
	}
}
