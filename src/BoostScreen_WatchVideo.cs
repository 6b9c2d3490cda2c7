/*
 * Sets up the watch-video offer screen for one rewarded power. SetPowers shows that power's icon
 * and fills the description text. The close button pops the screen through StackManager after a
 * short delay, and OnBackButtonPressed tells the owning BoostScreen that this screen has ended.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class BoostScreen_WatchVideo :MonoBehaviour {

	public Text txtDesc;
	public GameObject go_BoostScreen;
	public int rewardedPower = 4;

	public void SetPowers()
	{
		// The child is found by name, so rewardedPower 4 shows Power_4, and that child must exist
		// under the panel.
		transform.Find("MainContent/Content/Powers-Panel/Power_"+rewardedPower).gameObject.SetActive(true);
		// Only the values 4, 5 and 6 fill the description; any other value leaves txtDesc as it
		// was.
		if(rewardedPower == 4)
		{
			txtDesc.setFormattedTextWithID("txtWatchVideo2",new TextFormation("###",LocaleManager.instance.GetTextFromID("helpPowerPlusTitle")));
		}
		else if(rewardedPower == 5)
		{
			txtDesc.setFormattedTextWithID("txtWatchVideo2",new TextFormation("###",LocaleManager.instance.GetTextFromID("txt_moves1")));
		}
		else if(rewardedPower == 6)
		{
			txtDesc.setFormattedTextWithID("txtWatchVideo2",new TextFormation("###",LocaleManager.instance.GetTextFromID("helpMatch_5_0")));
		} 
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (0.5f);
			GameUIController.instance.OnButtonTap (clickedButton, true);
			Invoke ("OnClose", 0.5f);
		}
	}

	public void OnBackButtonPressed()
	{
		go_BoostScreen.GetComponent<BoostScreen> ().onBoostScreen_WatchVideoEnd ();
		Debug.Log ("OnBackButton Called");
	}

	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed (true);
	}
}
