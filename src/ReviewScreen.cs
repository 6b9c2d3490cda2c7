/*
 * Asks the player to review the app. Yes opens the store review page and closes the prompt, No
 * closes it and opens the feedback screen, and Close only closes it. Each button locks input for
 * half a second and acts 0.4 seconds after its tap sound; one second after it opens, the prompt is
 * pushed to a depth of -700.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class ReviewScreen : MonoBehaviour
{
    public void OnYesClick(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton);
            Invoke("onyes", 0.4f);
        }
    }

    private System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -700);
    }

    private void onyes()
    {
        UserProfile.instance.OpenApplicationReviewPage();
        StackManager.instance.OnBackButtonPressed(true);
    }

    public void OnNoClick(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton);
            Invoke("onNo", 0.4f);
        }
    }

    public void OnCloseClick(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton);
            Invoke("OnClose", 0.4f);
        }
    }
    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    private void onNo()
    {
        // Closes this prompt first so the feedback screen takes its place on the screen stack.
        StackManager.instance.OnBackButtonPressed(true);
        StackManager.instance.SpawnUIScreen("ReviewFeedback");
    }
}
