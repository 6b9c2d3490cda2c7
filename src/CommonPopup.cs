/*
 * Popup with three buttons that all act alike: while input is allowed, each calls the stack
 * manager's back action, reports the tap to GameUIController, then locks input for half a second.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class CommonPopup : MonoBehaviour
{
    public Text txtTitle;
    public Text txtContent;
    public Button btnPositive;
    public Button btnNegative;
    public Button btnClose;

    /// <summary>
    /// Listeners are attached on every enable.
    /// </summary>
    void OnEnable()
    {
        btnClose.onClick.AddListener(() =>
        {
            // The tap is ignored while canInput is false, including during the 0.5 s lockout set
            // below.
            if (InputController.canInput)
            {
                StackManager.instance.OnBackButtonPressed(false);
                GameUIController.instance.OnButtonTap(null, true);
                // The lockout stops a quick second tap from firing the back action again.
                InputController.instance.DisableInputForDelay(0.5f);
            }
        });

        btnPositive.onClick.AddListener(() =>
        {
            if (InputController.canInput)
            {
                StackManager.instance.OnBackButtonPressed(false);
                GameUIController.instance.OnButtonTap(null, true);
                InputController.instance.DisableInputForDelay(0.5f);
            }
        });

        btnNegative.onClick.AddListener(() =>
        {
            if (InputController.canInput)
            {
                StackManager.instance.OnBackButtonPressed(false);
                GameUIController.instance.OnButtonTap(null, true);
                InputController.instance.DisableInputForDelay(0.5f);
            }
        });
    }
}
