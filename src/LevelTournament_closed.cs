/*
 * Shows the popup for a closed tournament, with an image for Level_5 or for any other type.
 * Closing it pops the screen. On disable it stops the tournament, returns the episode screen to
 * the last unlocked level and pops a boost screen left on top of the stack.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using DG.Tweening;
public class LevelTournament_closed : MonoBehaviour {


    public Image img_level5, img_Level10;
	public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            OnClose();
        }
    }
    void OnEnable()
    {
        // Raises the tournament-close event for the current type and clears the stack's close-flow
        // check, so the check does not trigger this popup again.
        Singleton<LevelTournamentManager>.Instance.InvokeTournamentCloseEvent(Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType);
        StackManager.instance.DoCheckTournamentCloseFlow = false;
        if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
        {
            img_level5.gameObject.SetActive(true);
        }
        else
        {
            img_Level10.gameObject.SetActive(true);
        }
    }
    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        // The reset runs only while the episode screen exists and is active. It stops the
        // tournament, shows loading for 1.5 s, sets the current level back to the last unlocked
        // one and restarts StateManager.
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeSelf)
        {
            Singleton<LevelTournamentManager>.Instance.StopTournament();
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
            GameUIController.instance.ShowLoadingScreen(1.5f);
            EpisodeScreenManager.instance.isCalledLevelAnimation = true;
            UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
        if (StackManager.instance.PeekScreen() != null)
        {
            // A Level_5 or Level_10 boost screen still on top of the stack is popped with this
            // popup.
            if (StackManager.instance.PeekScreen().name == "LevelTournament_5_Boost" || StackManager.instance.PeekScreen().name == "LevelTournament_10_Boost")
            {
                StackManager.instance.PopScreeen();              
            }
        }        
    }
}
