/*
 * Hides the power and settings panels while enabled and shows them again when disabled or
 * destroyed.
 */
using UnityEngine;
using DG.Tweening ;
using UnityEngine.SceneManagement;

public class PowerHide : MonoBehaviour {

	void OnEnable () {
        GamePlayUI.instance.HidePowerPanel();
        GamePlayUI.instance.HideSettingPanel();
    }
	
	void OnDisable () {
        GamePlayUI.instance.ShowPowerPanel();
        GamePlayUI.instance.ShowSettingPanel();
    }
}
