/*
 * Handles the buttons of a permission prompt, each gated by InputController.canInput and ending by
 * closing the screen. Yes asks FacebookHelper to reauthorize first; No requests a game quit after
 * 0.5 s before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class s_facebookpermission : MonoBehaviour {
	void Start () {
	}

	public void OnCloseButtonPressed(){
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay(1f);
			GameUIController.instance.OnButtonTap(null, true);
			StackManager.instance.OnBackButtonPressed (true);

		}
	}

	public void OnYesButtonPressed(Button clickbutton){
			
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay(1f);
			FacebookHelper.instance.ReAuthorized();
			GameUIController.instance.OnButtonTap(null, true);
			StackManager.instance.OnBackButtonPressed (true);

		}
	}

	public void OnNoButtonPressed(){
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(null, true);
			// The quit is asked for before the screen closes, with the same 0.5 s as the input
			// lock.
			GameUIController.instance.QuitGame(0.5f);
			StackManager.instance.OnBackButtonPressed (true);

		}
	}
}
