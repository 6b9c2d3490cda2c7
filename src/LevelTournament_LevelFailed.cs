/*
 * Shows the popup for a failed tournament level. On enable it clears the episode unlock and boost
 * flags, pauses gameplay and blocks input. It then marks each level slot as completed, failed or
 * not reached, and plays a delayed cross-mark effect on the failed slot. Both buttons leave
 * through the screen stack after half a second, and disabling the popup destroys the gameplay
 * objects and sets the episode return flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;

public class LevelTournament_LevelFailed : MonoBehaviour
{
    public Transform LevelContainer;

    public Sprite icon_CurrentLevel, icon_CompletedLevel;
    public AudioClip CrossMarkAudio;

    bool disableStartCalled;
    int GetCurrentLevel = 1;
    float AnimationTime = 1.2f;

    void Awake()
    {
    }
    void Start()
    {
    }
    void OnEnable()
    {
        // The episode manager may be absent, so its flags are cleared only when an instance
        // exists; OnNextButtonPressed sets the boost flag back to true.
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;
        }
        if (AudioManager.isMusicEnabled)
        {
            this.GetComponent<AudioSource>().Play();
        }

        GamePlayUI.instance.isGamePaused = true;
        disableStartCalled = false;
        // Input is disabled outright, and then also held off for one second, so a tap carried over
        // from gameplay cannot hit the popup's buttons.
        InputController.instance.DisableInput();
        GetCurrentLevel = UserProfile.CurrentLevel;
        InputController.instance.DisableInputForDelay(1f);
        int reward = 4;
        if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
        {
            reward = 5 - UserProfile.CurrentLevel;
            // Only a Level_5 tournament records the failed level as the episode manager's reset
            // point.
            if (EpisodeScreenManager.instance != null)
                EpisodeScreenManager.instance.ResetEventProgress = UserProfile.CurrentLevel;
        }
        else if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_10)
        {
            reward = 10 - UserProfile.CurrentLevel;
        }
        // One second later SetUnlockOrientation clears the gameplay power-in-use flag.
        this.Invoke("SetUnlockOrientation", 1.0f);
        DisplayLevelStatus();
    }

    public void DisplayLevelStatus()
    {
        // Walks the direct children of "Level-Back". A name such as "level-3" splits to "3" and
        // parses to 3. A name that fails to parse gives 0 and is skipped.
        foreach (Transform t in LevelContainer.Find("Level-Back"))
        {
            if (t.name.Contains("level-"))
            {
                int value = 0;
                value = t.name.Split('-')[1].TryParseInt(0);
                if (value != 0)
                {
                    // With CurrentLevel 3, level-1 and level-2 get the completed icon and a check
                    // mark, level-3 is the failed slot, and level-4 and above stay hidden.
                    if (value < UserProfile.CurrentLevel)
                    {
                        t.Find("enable").gameObject.SetActive(true);
                        t.Find("checkMark").gameObject.SetActive(true);
                        t.Find("enable").GetComponent<UnityEngine.UI.Image>().sprite = icon_CompletedLevel;
                    }
                    else if (value == UserProfile.CurrentLevel)
                    {
                        t.Find("enable").gameObject.SetActive(false);
                        t.Find("checkMark").gameObject.SetActive(false);
                        (LevelContainer.Find("Level-Back").Find("failParticle") as RectTransform).anchoredPosition = (t as RectTransform).anchoredPosition;
                        StartCoroutine("StartCrossAnimation", t);
                    }
                    else
                    {
                        t.Find("checkMark").gameObject.SetActive(false);
                        t.Find("enable").gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits one second so the cross appears after the popup opens, then plays the sound if enabled
    /// and shows the particle already positioned by DisplayLevelStatus.
    /// </summary>
    IEnumerator StartCrossAnimation(Transform t)
    {
        yield return new WaitForSeconds(1f);
        if (AudioManager.isSoundEnabled)
        {
            transform.audio_playOneShot(CrossMarkAudio);
        }
        LevelContainer.Find("Level-Back").Find("failParticle").gameObject.SetActive(true);
    }

    private void SetUnlockOrientation()
    {
        GamePlayUI.instance.isPowerInUse = false;
    }
    /// <summary>
    /// Sets the boost flag that OnEnable cleared, then closes after the same half-second input lock
    /// as the close button.
    /// </summary>
    public void OnNextButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(.5f);
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
            }
            this.Invoke("OnClose", .5f);
        }
    }
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(.5f);
            this.Invoke("OnClose", .5f);
        }
    }

    /// <summary>
    /// Pops this popup off the screen stack and, outside the creator mode, marks the episode screen
    /// as returning from gameplay.
    /// </summary>
    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
        if (!GameEditor.withCreator)
        {
            EpisodeScreenManager.instance.isFromGamePlay = true;
        }
    }

    /// <summary>
    /// Runs however the popup closes, so gameplay cleanup and the episode return flags do not
    /// depend on which button was used.
    /// </summary>
    void OnDisable()
    {
        DestroyObjective();
        GamePlayUI.instance.isGamePaused = true;
        if (!GameEditor.withCreator)
        {
            EpisodeScreenManager.instance.isFromGamePlay = true;
            EpisodeScreenManager.instance.isForFrame = true;
        }
    }

    void DestroyObjective()
    {
        this.GetComponent<AudioSource>().Stop();
        GamePlayUI.instance.GamePlayObjectDestroy();
    }
}
