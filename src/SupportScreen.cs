/*
 * Validates and sends the support form. Each field edit calls OnValueChange, which enables the
 * send button only when IsFilled passes. A send tap locks input and runs onSend 0.4 s later, which
 * checks the fields and the connection again and then uploads through DataBaseManager while a
 * timeout runs. The reply cancels the timeout, then either closes the screen or shows the internet
 * error; the close tap leaves through the same back-stack call.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Support form opened by the FAQ button of Settings: the e-mail, the query type and the message
/// are sent to the support table only when neither the e-mail nor the message is empty.
/// </summary>
public class SupportScreen : MonoBehaviour
{
    public InputField EmailText;
    public Dropdown QueryType;
    public InputField MessageText;
    public Button SendButton;

    public void OnValueChange(string Text)
    {
        // The send button is enabled and fully opaque only with an e-mail and a message; otherwise
        // it is dimmed to 60% alpha.
        if (IsFilled())
        {
            SendButton.interactable = true;
            SendButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            SendButton.interactable = false;
            SendButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6f);
        }
    }

    private bool IsFilled()
    {
        // Trim makes blank input count as empty: an e-mail of three spaces has length 0, so the
        // form is not filled.
        return EmailText.text.Trim().Length > 0 && MessageText.text.Trim().Length > 0;
    }

    public void OnSendClick(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);

            GameUIController.instance.OnButtonTap(clickedButton);

            // Invoke finds the method by its name string, so renaming onSend breaks this call
            // without a compile error.
            Invoke("onSend", 0.4f);
        }
    }

    private void onSend()
    {
        // Checked again because the fields can change during the 0.4 s wait.
        if (IsFilled())
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                // If no reply arrives within DefaultThresoldTime seconds, StartThresholdTimer
                // shows the error; the reply callback cancels it.
                Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
                Singleton<DataBaseManager>.Instance.EnableCommonSync(false, UserProfile.DefaultThresoldTime);

                // The query type is sent as the chosen option's label, not its index.
                Singleton<DataBaseManager>.Instance.InsertSupportData(EmailText.text, QueryType.options[QueryType.value].text, MessageText.text, (DataBaseManager.RequestStatus obj) =>
                {
                    CancelInvoke("StartThresholdTimer");

                    InputController.instance.DisableInputForDelay(1f);

                    Singleton<DataBaseManager>.Instance.DisableCommonSync(false);

                    if (obj == DataBaseManager.RequestStatus.Success)
                    {
                        onClose();
                    }
                    else
                    {
                        // Any status other than Success shows the same internet message.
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

    private void StartThresholdTimer()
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
            Invoke("onClose", 0.4f);
        }
    }

    private void onClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
}
