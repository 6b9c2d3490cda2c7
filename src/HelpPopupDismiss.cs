/*
 * Shows a help popup that, one second after it starts, marks the game as in help mode and paused.
 * It clears those flags when closed through its button or whenever it is disabled, and pops the
 * screen stack half a second after a close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class HelpPopupDismiss:MonoBehaviour
{
    // Use this for initialization
    IEnumerator Start () {
        yield return new WaitForSeconds(1.0f);
        GamePlay.instance.helpLevel = true;
        GamePlay.instance.helpIsOn = true;
        GamePlayUI.instance.isHelpOnScreen = true;
        GamePlayUI.instance.isGamePaused = true;
	}
	
    public void OnCloseClick(Transform clickedButton)
    {
        // Clicks are ignored while input is locked; the 0.5 s lock below matches the Invoke delay
        // before OnClose runs.
        if(InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            GamePlay.instance.helpIsOn = false;
            GamePlay.instance.helpLevel = false;
            GamePlay.instance.canBeSwiped = true;
            GamePlayUI.instance.isHelpOnScreen = false;
            GamePlayUI.instance.isGamePaused = false;
            Invoke ("OnClose",0.5f);
        }
    }
    
    private void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }
    void OnDisable()
    {
        // Clears the flags again for hides that bypass the close button.
        GamePlay.instance.helpLevel = false;
        GamePlay.instance.helpIsOn = false;
        GamePlayUI.instance.isHelpOnScreen = false;
        GamePlayUI.instance.isGamePaused = false;
        GamePlay.instance.canBeSwiped = true;
        GamePlayUI.instance.ShowSettingPanel ();
        GamePlayUI.instance.ShowPowerPanel ();
    }
}
