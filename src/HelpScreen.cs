/*
 * Closes the help screen through StackManager when input is allowed, blocking input for 0.5 s and
 * reporting the tap to GameUIController.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class HelpScreen : MonoBehaviour
{
    public void OnCloseButtonPressed()
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap((Button)null, true);
            StackManager.instance.OnBackButtonPressed(true);
        }
    }
}
