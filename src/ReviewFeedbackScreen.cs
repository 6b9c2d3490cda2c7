/*
 * Collects written feedback in a popup and sends it to the server. The OK button is enabled only
 * while the trimmed text is longer than one character. Sending starts a timeout that shows an
 * internet error if no reply comes in time; a reply cancels it, and a successful reply closes the
 * popup.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class ReviewFeedbackScreen : MonoBehaviour
{
    public InputField SubmissionText;
    public Button OkButton;

    private string Msg = string.Empty;

    private int purchaseCount;

    private void OnEnable()
    {
        SubmissionText.ActivateInputField();
    }

    private System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);

        // One second after it opens, the popup is pushed to a depth of -700.
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -700);
    }

    private void disableEditing()
    {
    }

    public void OnEndEditTextField(string Text)
    {
        // Each end of editing restarts the half-second call, so only the last one in quick
        // succession runs.
        CancelInvoke("disableEditing");
        Invoke("disableEditing", 0.5f);
    }

    public void OnValueChange(string Text)
    {
        // A single character, or text made only of spaces, leaves the button disabled and drawn at
        // 60% opacity.
        if (SubmissionText.text.Trim().Length > 1)
        {
            OkButton.interactable = true;
            OkButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            OkButton.interactable = false;
            OkButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6f);
        }
    }

    public void OnYesClick(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);

            GameUIController.instance.OnButtonTap(clickedButton);

            Invoke("onyes", 0.4f);
        }
    }

    private void onyes()
    {
        // An empty trim-character list trims leading whitespace, so text such as "  a" is too
        // short to send.
        if (SubmissionText.text.TrimStart(new char[] { }).Length > 1)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                // If the feedback reply does not arrive within the default threshold time, the
                // timer turns off the sync and shows the internet error.
                Invoke("StartThresholdTimerForDeductCoins", UserProfile.DefaultThresoldTime);
                Singleton<DataBaseManager>.Instance.EnableCommonSync(false, UserProfile.DefaultThresoldTime);

                Singleton<DataBaseManager>.Instance.InsertFeedbackData(SubmissionText.text, (DataBaseManager.RequestStatus obj) =>
                {
                    // The reply cancels the timeout first, so the error from the timer and the
                    // result from the reply are not both shown.
                    CancelInvoke("StartThresholdTimerForDeductCoins");

                    InputController.instance.DisableInputForDelay(1f);

                    Singleton<DataBaseManager>.Instance.DisableCommonSync(false);

                    if (obj == DataBaseManager.RequestStatus.Success)
                    {
                        onCLose();
                    }
                    else
                    {
                        StackManager.instance.ShowMessage("txt_error", "msg_internet");
                    }
                });
            }
            else
            {
                StackManager.instance.ShowMessage("txt_error", "msg_internet");
            }
        }
    }

    private void StartThresholdTimerForDeductCoins()
    {
        Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
        StackManager.instance.ShowMessage("txt_error", "msg_internet");
    }

    public void OnCloseClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);

            GameUIController.instance.OnButtonTap(clickedButton);
            Invoke("onCLose", 0.4f);
        }
    }

    private void onCLose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
}
