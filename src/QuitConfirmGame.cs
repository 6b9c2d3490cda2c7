/*
 * Handles the quit-confirmation popup. Each of its three buttons acts only while input is allowed,
 * blocks input for 1 s, plays the tap feedback and closes the popup through the stack. Keep
 * Playing also makes its own button non-interactable. Quit asks GameUIController to quit with a
 * 0.9 s delay before the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class QuitConfirmGame : MonoBehaviour 
{
    public void OnCloseButtonPressed()
	{
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(1.0f);
            GameUIController.instance.OnButtonTap(null, true);
            StackManager.instance.OnBackButtonPressed(true);
        }
	}
	public void OnKeepPlayingButtonPressed(Button clickbutton)
	{
        if (InputController.canInput)
        {
            clickbutton.interactable = false;
            InputController.instance.DisableInputForDelay(1.0f);
            GameUIController.instance.OnButtonTap(null, true);
            StackManager.instance.OnBackButtonPressed(true);
        }
	}

	public void OnQuitButtonPressed()
	{
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(1.0f);
            GameUIController.instance.OnButtonTap(null, true);
            GameUIController.instance.QuitGame(0.9f);
            StackManager.instance.OnBackButtonPressed(true);
        }
	}
}
