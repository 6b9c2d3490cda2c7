/*
 * Shows an update prompt whose buttons either open the app's store page or close the screen, each
 * after a 0.5 s delay with input blocked.
 */
using LannoLin.Controllers;
using UnityEngine;

public class GameUpdateScreen : MonoBehaviour
{
    void OnEnable()
    {
        // The profile flag is cleared as soon as the prompt appears.
        UserProfile.instance.doShowUpdateScreen = false;
    }

    public void OnUpdatePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("OnUpdate", 0.5f);
        }
    }

    private void OnUpdate()
    {
        Application.OpenURL("market://details?id=com.lannolin.christmascookie");
        OnClose();
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("OnClose", 0.5f);
        }
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
        // After closing, the episode screen, if one exists, is asked to check for a tournament
        // popup.
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.CheckForTournamentPopup();
        }
    }
}
