/*
 * While enabled, hides the gameplay power and settings panels on each orientation change, and when
 * disabled it reopens the rescue screen.
 */
using UnityEngine;
using LannoLin.Controllers;

public class RescueMinimize : MonoBehaviour
{
    void OnEnable(){
        OrientationDetector.OnOrientationChanged += ChangeOrientation;
        // Called once right away so the panels are also hidden for the orientation current at
        // enable time.
        ChangeOrientation(OrientationDetector.Instance.currentOrientation);
    }

    void ChangeOrientation(ScreenOrientation obj){
        if(GamePlayUI.instance != null){
            GamePlayUI.instance.HidePowerPanel();
            GamePlayUI.instance.HideSettingPanel();
        }
    }

    public void TapOnGamePlayScreen(){
        if(InputController.canInput){
            InputController.Instance.DisableInputForDelay(0.5f);
            StackManager.Instance.OnBackButtonPressed(true);
        }
    }

    void OnDisable(){
        OrientationDetector.OnOrientationChanged -= ChangeOrientation;
        if(GamePlayUI.instance != null){
            // Runs on every disable, whatever closed this view.
            GamePlayUI.instance.OpenRescueScreen();
        }
    }
}
