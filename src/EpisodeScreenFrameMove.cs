/*
 * Moves a frame marker over an episode map so that it sits on, or travels to, the player's current
 * level, and plays the unlock effects on that level. The coroutines place the frame at a level,
 * play the star and unlock particle, then move it onward. Regular maps move it along a
 * BezierSpline: iTween drives OnProgress from 0 to 1 over duration. Event maps hand the move to
 * the EpisodeFrameCurve on the same object. The fields spline, LevelObj and Curvedpath are shared
 * across calls. LevelObj lets an orientation change re-snap the frame to the last level it was
 * sent to.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Linq;
using LannoLin.Controllers;
using System.Collections.Generic;

public class EpisodeScreenFrameMove : MonoBehaviour
{

    /// <summary>
    /// Curve that OnProgress samples; it is replaced with the level's or checkpoint's spline each
    /// time the frame is placed on a regular map.
    /// </summary>
    public BezierSpline spline;
    /// <summary>
    /// Easing used by every iTween.ValueTo call here, so it shapes how the progress from 0 to 1
    /// reaches OnProgress.
    /// </summary>
    public iTween.EaseType easeType;
	public AudioClip LevelUnlock1, LevelUnlock2;

	/// <summary>
	/// Length in seconds of the spline tween; the later waits of duration - 0.8 (0.7 s) end before
	/// this tween does.
	/// </summary>
	float duration = 1.5f;

    public Sprite NoPhoto;
    /// <summary>
    /// Event-map mover; it is read from this GameObject before each use because FromOnEnable only
    /// caches it for event levels.
    /// </summary>
    EpisodeFrameCurve Curvedpath;
    /// <summary>
    /// Level or target the frame was last sent to; SetTransformPositionandScale snaps back to it
    /// after a rotation.
    /// </summary>
    Transform LevelObj;
    /// <summary>
    /// The handler added here is removed in OnDisable, so a disabled frame no longer reacts to
    /// orientation changes.
    /// </summary>
    void OnEnable () 
	{
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        // Invoke looks the method up by its name string, so renaming FromOnEnable would stop this
        // call.
        Invoke("FromOnEnable", 1f);
    }
    /// <summary>
    /// Runs 1 s after enabling and applies the landscape scale only while a special theme is
    /// running.
    /// </summary>
    void FromOnEnable()
    {
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            {
                // Aspect ratio times 1136 gives a width in 1136-unit reference pixels. For a 16:9
                // screen, 1.7778 * 1136 = 2019.5, cast to 2019.
                var screenWidth = (float)Screen.width / (float)Screen.height;
                var width = (int)(screenWidth * 1136);
                // getCalculatedValue(2019, 1) = 2019 / 1136 ≈ 1.777, so the scale is about the
                // aspect ratio after truncation.
                transform.localScale = Vector3.one * getCalculatedValue(width, 1);
            } else
            {
                transform.localScale = Vector3.one;
            }
        }

        if (EpisodeScreenManager.instance.isEventLevel && GetComponent<EpisodeFrameCurve>() != null)
        {
            Curvedpath = GetComponent<EpisodeFrameCurve>();
        }
    }
    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }

    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        // Waits 0.8 s before re-laying out, and again calls by name string.
        Invoke("SetTransformPositionandScale",0.8f);
    }

    /// <summary>
    /// Snaps to LevelObj only when the manager flags an event level, then applies the same
    /// landscape or unit scale as FromOnEnable. Without a running theme it does nothing.
    /// </summary>
    public void SetTransformPositionandScale() 
	{
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            if (LevelObj != null)
            {
                Debug.Log("inside setposition and scale " + LevelObj.transform.name);
                if (EpisodeScreenManager.instance.isEventLevel)
                {
                    transform.position = LevelObj.transform.position;
                }
            }
            if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            {
                var screenWidth = (float)Screen.width / (float)Screen.height;
                var width = (int)(screenWidth * 1136);
                transform.localScale = Vector3.one * getCalculatedValue(width, 1);
            }
            else
            {
                transform.localScale = Vector3.one;
            }
        }
        
	}

    /// <summary>
    /// Scales a width measured against the 1136 reference. With pos = 1 it returns Currentwidth /
    /// 1136.
    /// </summary>
    float getCalculatedValue(float Currentwidth, float pos)
    {
        return (Currentwidth * pos) / 1136;
    }

    /// <summary>
    /// Sets only the scale, using the same theme and orientation rule as
    /// SetTransformPositionandScale.
    /// </summary>
    public void SetTransformPosition()
    {

        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            {
                var screenWidth = (float)Screen.width / (float)Screen.height;
                var width = (int)(screenWidth * 1136);
                transform.localScale = Vector3.one * getCalculatedValue(width, 1);
            }
            else
            {
                transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Animates the frame to CurrentUnlockedLevel. Level 1 is handled by the first branch, which
    /// sets MovePath to false. Every other level goes through the second branch, which starts the
    /// frame at level N-1 and moves it to N.
    /// </summary>
    IEnumerator MoveToPath(int CurrentUnlockedLevel)
    {
        // True when any special theme is running; the level paths below are named by this flag,
        // while some positioning uses the manager's isEventLevel instead.
        var isEventLevel = UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty ? false : true;
        bool MovePath = true; 
        if (UserProfile.instance.AllEpisodeLastLevelDetails != null && CurrentUnlockedLevel == 1)
        {
            // Transform.Find with a slash walks a path of children, for example
            // LevelContainer_Epi2/Level-1. Event maps keep Level-1 directly under the parent.
            string LevelPath = "LevelContainer_Epi" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "/Level-" + CurrentUnlockedLevel;
            if (isEventLevel)
            {
                LevelPath = "Level-" + CurrentUnlockedLevel;
            }
            Transform LevelObject = transform.parent.Find(LevelPath);
            LevelObj = LevelObject;

            
            if (!EpisodeScreenManager.instance.isEventLevel)
            {
                spline = LevelObject.GetComponent<BezierSpline>();
                transform.position = spline.GetPoint(0);
            }
            else
            {
                transform.position = LevelObject.transform.position;
            }
            // The star is shown only when the episode data is not in its level-unlock state.
            LevelObject.Find("enable").Find("star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);

            yield return new WaitForSeconds(1);

            // Yielding the Coroutine started on EpisodeStarAnim makes this method wait for the
            // star animation to finish before the particle plays.
            yield return EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine("StartStarAnimation", LevelObject.Find("enable/star"));
            // With the default argument, the unlock particle is shown, and the call waits 1.5 s.
            yield return StartCoroutine(SetLevelUnlockParticle(LevelObject));

            if (EpisodeScreenManager.instance.isEventLevel)
            {
                EpisodeScreenManager.instance.p_currentLevel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -2);
                EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);
            }
            else
            {
                // On regular maps the current-level marker is re-parented under the level, so the
                // local offset (0, 0, -2) places it just in front of that level.
                EpisodeScreenManager.instance.p_currentLevel.SetParent(LevelObject);
                EpisodeScreenManager.instance.p_currentLevel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -2);
                EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);
            }
            MovePath = false;
        }

        if (MovePath)
        {

            // The frame starts at the previous level, N-1, and moves toward N.
            string LevelPath = "LevelContainer_Epi" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "/Level-" + (CurrentUnlockedLevel - 1);
            if (isEventLevel)
            {
                LevelPath = "Level-" + (CurrentUnlockedLevel - 1);
            }
            Transform LevelObject = transform.parent.Find(LevelPath);
            LevelObj = LevelObject;
            // Uses the theme check rather than the manager flag, unlike the first branch.
            if (!isEventLevel)
            {
                spline = LevelObject.GetComponent<BezierSpline>();
                transform.position = spline.GetPoint(0);
            }

            LevelObject.Find("enable/star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
            yield return new WaitForSeconds(1.5f);
            // Not yielded, so the star animation runs while the steps below continue.
            EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine("StartStarAnimation", LevelObject.Find("enable/star"));

            // False marks level N-1 as enabled without showing the particle and returns without
            // the 1.5 s wait.
            yield return StartCoroutine(SetLevelUnlockParticle(LevelObject, false));
            if (!EpisodeScreenManager.instance.isEventLevel)
            {
                // iTween sends each tween value to OnProgress by name, so the frame follows the
                // spline taken from level N-1.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", duration, "easeType", easeType, "onupdate", "OnProgress", "onupdatetarget", gameObject));
            }
            else
            {
                //For Event
                Transform targetObj = transform.parent.Find("Level-" + CurrentUnlockedLevel);
                Curvedpath = GetComponent<EpisodeFrameCurve>();
                LevelObj = targetObj;
                // LevelObj now points at the target, so a rotation during the move snaps the frame
                // to level N.
                Curvedpath.TransitObject(targetObj.gameObject);
            }

            yield return new WaitForSeconds(duration - 0.8f);//show particle after frame moves this LevelUnlockparticle will be displayed only 1.5 second default speed 
            // LevelObject is re-found as level N; the unlock effects below belong to the
            // destination.
            LevelPath = "LevelContainer_Epi" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "/Level-" + CurrentUnlockedLevel;
            if (isEventLevel)
            {
                LevelPath = "Level-" + CurrentUnlockedLevel;
            }
            LevelObject = transform.parent.Find(LevelPath);
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
            {
                // Themed maps play LevelUnlock1 on their own AudioSource if one exists. Other maps
                // play the AudioSource three parents up.
                if(AudioManager.isSoundEnabled && GetComponent<AudioSource>() != null)
                    GetComponent<AudioSource>().PlayOneShot(LevelUnlock1);
            }else
            {
                if(AudioManager.isSoundEnabled)
                    transform.parent.parent.parent.GetComponent<AudioSource>().Play();
            }
               

            EpisodeScreenManager.instance.p_currentLevel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -2);
            EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);
            // Not yielded; the particle on level N runs on its own after this coroutine ends.
            StartCoroutine(SetLevelUnlockParticle(LevelObject, true));
        }
    }

    /// <summary>
    /// Records the target in LevelObj before delegating, so later orientation snaps use it.
    /// </summary>
    public void TransitObject(GameObject TransitObject)
    {
        LevelObj = TransitObject.transform;
        Curvedpath = GetComponent<EpisodeFrameCurve>();
        Curvedpath.TransitObject(TransitObject);
    }

    /// <summary>
    /// Jumps the frame to the completed event level and replays its star. If a treasurePos child
    /// exists, it then sends the frame toward it.
    /// </summary>
    public IEnumerator OnEventComplete(int CurrentUnlockedLevel)
    {
        Transform LevelObject = transform.parent.Find("Level-" + CurrentUnlockedLevel);

        LevelObj = LevelObject;
        // localPosition is copied, so the frame and the level must share the same parent space,
        // which transform.parent gives them.
        transform.localPosition = LevelObject.localPosition;
        Transform tresurePos =transform.parent.Find("treasurePos");
        // The star is hidden first so the star animation 1.5 s later reveals it.
        LevelObject.Find("enable").Find("star").gameObject.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine("StartStarAnimation", LevelObject.Find("enable/star"));

        yield return StartCoroutine(SetLevelUnlockParticle(LevelObject, false));

        //I have added playerprefs as i dont want to play snake animation.. So i am simulating this as pipe is already unlocked
        PlayerPrefs.SetInt("IntroAnimation", 2);
        if (tresurePos != null)
        {
            Curvedpath = GetComponent<EpisodeFrameCurve>();
            // During the move LevelObj is the treasure, so a rotation in this window snaps the
            // frame there.
            LevelObj = tresurePos;
            Curvedpath.TransitObject(tresurePos.gameObject);
        }

        yield return new WaitForSeconds(duration - 0.8f);

        // After 0.7 s LevelObj is set back to the level; any later orientation snap returns the
        // frame to the level, not the treasure.
        LevelObject = transform.parent.Find("Level-" + CurrentUnlockedLevel);
        LevelObj = LevelObject;
        yield return new WaitForSeconds(.5f);

    }
    /// <summary>
    /// Invoked by name 1 s after SetLevelUnlockParticle parents the particle to an event level; it
    /// hides the particle and returns it under the manager.
    /// </summary>
    private void SetParenForEvent()
    {
        EpisodeScreenManager.instance.p_levelUnlock.gameObject.SetActive(false);
        EpisodeScreenManager.instance.p_levelUnlock.SetParent(EpisodeScreenManager.instance.transform);
    }
    /// <summary>
    /// Marks a level as unlocked and places the shared unlock particle on it. The particle is
    /// turned off first, so it only reappears when EnableLevelUnlockParticle is true.
    /// </summary>
    IEnumerator SetLevelUnlockParticle(Transform LevelToSetParticle, bool EnableLevelUnlockParticle = true)
    {
        EpisodeScreenManager.instance.p_levelUnlock.gameObject.SetActive(false);

        if (EpisodeScreenManager.instance.isEventLevel)
        {
            // Event maps parent the particle to the level and offset it to z -2. Regular maps move
            // it in world space to the level's x and y at z -2.
            EpisodeScreenManager.instance.p_levelUnlock.transform.SetParent(LevelToSetParticle);
            EpisodeScreenManager.instance.p_levelUnlock.transform.GetComponent <RectTransform>().anchoredPosition3D = new Vector3(0,0,-2);
            Invoke("SetParenForEvent", 1);
        }
        else
        {
            EpisodeScreenManager.instance.p_levelUnlock.transform.position = new Vector3(LevelToSetParticle.position.x, LevelToSetParticle.position.y, -2);
        }
        if (EnableLevelUnlockParticle)
        {
            EpisodeScreenManager.instance.p_levelUnlock.gameObject.SetActive(true);
        }

        LevelToSetParticle.Find("enable").gameObject.SetActive(true);
        LevelToSetParticle.Find("disable").gameObject.SetActive(false);
        // The text child is named from the part after the first hyphen: "Level-7" splits to
        // ["Level", "7"], giving txt-level-7. A name without a hyphen throws here.
        LevelToSetParticle.Find("txt-level-" + LevelToSetParticle.name.Split('-')[1]).gameObject.SetActive(true);
        if (EnableLevelUnlockParticle)
        {
            // Only the visible-particle case waits, so callers passing false continue in the same
            // frame.
            yield return new WaitForSeconds(1.5f);
        }


    }

    /// <summary>
    /// Places the frame for the current unlocked level without moving it, except when a new episode
    /// has just been unlocked. In that case it moves along the last level's spline and opens the
    /// previous checkpoint.
    /// </summary>
    IEnumerator SetPositionForFrame(int CurrentUnlockedLevel)
    {
        var isEventLevel = UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty ? false : true;
        if (UserProfile.instance.AllEpisodeLastLevelDetails != null)
        {

            // Level numbers are global across episodes. The counts of earlier episodes are
            // subtracted to get the level within this episode. With episodes of 25 and 30 and
            // current episode 3, level 58 becomes 58 - 55 = 3. Event maps subtract nothing.
            var previousLevels = isEventLevel ? 0 : UserProfile.instance.AllEpisodeLastLevelDetails.
                                Where(details => details._episodeNumber < EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber).
                                Sum(details => details._totalLevelsInEpisode);

            int currentUnlockedLevelNumber = CurrentUnlockedLevel - previousLevels;

            if (currentUnlockedLevelNumber == 1)
            {
                string LevelPath = "LevelContainer_Epi" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "/Level-" + currentUnlockedLevelNumber;
                if (isEventLevel)
                {
                    LevelPath = "Level-" + currentUnlockedLevelNumber;
                }

                Transform LevelObject = transform.parent.Find(LevelPath);
                LevelObj = LevelObject;
                
                // During an episode unlock the frame is not placed here. The marker and optional
                // particle below still run.
                if (!EpisodeScreenManager.instance.EpisodeData._unlockEpisode)
                {
                   if (!isEventLevel)
                    {
                        spline = LevelObject.GetComponent<BezierSpline>();
                        transform.position = spline.GetPoint(0);
                        LevelObject.Find("enable").Find("star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
                    }
                    else
                    {
                        transform.position = LevelObject.transform.position;
                    }
                }


                if (EpisodeScreenManager.instance.EpisodeData._unlockLevel)
                {
                    yield return StartCoroutine(SetLevelUnlockParticle(LevelObject));
                }

                EpisodeScreenManager.instance.p_currentLevel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -2);
                EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);

            }
            else if (!EpisodeScreenManager.instance.EpisodeData._unlockLevel)
            {
                // Local numbers at or above UserProfile.TotalLevels leave the frame where it is.
                if (currentUnlockedLevelNumber < UserProfile.TotalLevels)
                {
                    string LevelPath = "LevelContainer_Epi" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "/Level-" + currentUnlockedLevelNumber;
                    if (isEventLevel)
                    {
                        LevelPath = "Level-" + currentUnlockedLevelNumber;
                    }

                    Transform LevelObject = transform.parent.Find(LevelPath);
                    LevelObj = LevelObject;
   
                    if (!EpisodeScreenManager.instance.isEventLevel)
                    {
                        spline = LevelObject.GetComponent<BezierSpline>();
                        transform.position = spline.GetPoint(0);
                    }
                    else
                    {
                        transform.position = LevelObject.transform.position;
                    }
                    // Turns the star on, with no animation in this branch.
                    LevelObject.Find("enable").Find("star").gameObject.SetActive(true);
                }
            }
            else if (EpisodeScreenManager.instance.EpisodeData._unlockEpisode)
            {
                // The level index is rebuilt from the raw unlocked level minus the level counts of
                // the episodes before the previous one, and it looks in the previous episode's
                // container. For example, episode 3 with level 30 and an episode 1 of 25 levels
                // gives 30 - 25 = 5, so the path is LevelContainer_Epi2/Level-5.
                string LevelPath = "LevelContainer_Epi" + (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber - 1) + "/Level-" + (CurrentUnlockedLevel - UserProfile.instance.AllEpisodeLastLevelDetails.
                                Where(details => details._episodeNumber < EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber - 1).
                                Sum(details => details._totalLevelsInEpisode));

                // Event maps ignore the previous-episode path and use the local number.
                if (isEventLevel)
                {
                    LevelPath = "Level-" + currentUnlockedLevelNumber;
                }

                Transform LevelObject = transform.parent.Find(LevelPath);
                LevelObj = LevelObject;

                if (!EpisodeScreenManager.instance.isEventLevel)
                {
                    spline = LevelObject.GetComponent<BezierSpline>();
                    transform.position = spline.GetPoint(0);
                }
                else
                {
                    transform.position = LevelObject.transform.position;
                }
                yield return new WaitForSeconds(1.5f);
                EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine("StartStarAnimation", LevelObject.Find("enable/star"));

                // The frame follows the spline of that last level of the previous episode, found
                // above.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", duration, "easeType", easeType, "onupdate", "OnProgress", "onupdatetarget", gameObject));


                //snake episode

                LevelObject = transform.parent.Find("ChkPoint" + (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber - 1));
                // The scroll target is moved onto checkpoint ChkPoint(N-1) of the previous
                // episode.
                EpisodeScreenManager.instance.targetObj.transform.position = LevelObject.transform.position;
                if (
                    OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape ||
                    OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft ||
                    OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight
                    )
                {
                    // Scrolls the level container so the target shows. If the target's y is 800,
                    // landscape uses -(800 + 150) = -950 and portrait uses -(800 - 250) = -550.
                    // Both the DOTween end value and the current position are set.
                    EpisodeScreenManager.instance._container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0, -(EpisodeScreenManager.instance.targetObj.GetComponent<RectTransform>().anchoredPosition.y + 150), 0);
                    EpisodeScreenManager.instance._container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(EpisodeScreenManager.instance.targetObj.GetComponent<RectTransform>().anchoredPosition.y + 150));
                }
                else
                {
                    EpisodeScreenManager.instance._container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0, -(EpisodeScreenManager.instance.targetObj.GetComponent<RectTransform>().anchoredPosition.y - 250), 0);
                    EpisodeScreenManager.instance._container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(EpisodeScreenManager.instance.targetObj.GetComponent<RectTransform>().anchoredPosition.y - 250));
                }
                // The checkpoint effects start 2 s after the scroll and the spline tween begin.
                yield return new WaitForSeconds(2f);

                if (LevelObject != null)
                {
                    //Destroy the existing particles
                    if (LevelObject.transform.Find("key animation") != null)
                    {
                        // The old key and ray effects are removed before the door-open particle is
                        // added.
                        Destroy(LevelObject.transform.Find("key animation").gameObject);
                    }

                    if (LevelObject.transform.Find("checkpoint-rays") != null)
                    {
                        Destroy(LevelObject.transform.Find("checkpoint-rays").gameObject);
                    }

                }

                //play audio on door open
                if (AudioManager.isSoundEnabled)
                {
                    EpisodeScreenManager.instance.transform.audioSource().Play();
                }
                //play particle on the door open
                GameObject lvl_particle = (GameObject)Instantiate(Resources.Load("Particles/Maps/prefabs/checkpoint_collect"));
                lvl_particle.transform.SetParent(LevelObject);
                lvl_particle.transform.localPosition = new Vector3(-6, 24, -2);
                // The particle is parented to the checkpoint at local (-6, 24, -2) and scaled by
                // 113.6 on each axis.
                lvl_particle.transform.localScale = new Vector3(113.6f, 113.6f, 113.6f);

            }
        }


    }

    /// <summary>
    /// After 0.01 s, places the frame at the start of checkpoint N-1's spline and moves it along
    /// that spline. It does nothing when AllEpisodeLastLevelDetails is null.
    /// </summary>
    IEnumerator SetFrameOnEpisodeUnlock(int CurrentUnlockedLevel)
    {
        yield return new WaitForSeconds(0.01f);
        if (UserProfile.instance.AllEpisodeLastLevelDetails != null)
        {
            Transform LevelObject = transform.parent.Find("ChkPoint" + (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber - 1));
            spline = LevelObject.GetComponent<BezierSpline>();
            transform.position = spline.GetPoint(0);

            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", duration, "easeType", easeType, "onupdate", "OnProgress", "onupdatetarget", gameObject));
        }
    }

    /// <summary>
    /// Receives the iTween value from 0 to 1 and sets the frame to spline.GetPoint of it. For
    /// example, 0.5 is the curve's midpoint parameter. It only moves the frame when no special
    /// theme is running, so event maps rely on EpisodeFrameCurve instead.
    /// </summary>
    void OnProgress(float progress)
    {
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            Vector3 pos = spline.GetPoint(progress);
            transform.position = pos;
        }
    }

}
