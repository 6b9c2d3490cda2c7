/*
 * A persistent singleton that acts as the global input gate. It turns UI raycasting and
 * screen-orientation changes on or off, optionally re-enabling them after a real-time delay. While
 * input is allowed, it forwards the Escape key as a back-button event. The static canInput flag
 * combines its own setting with isLoading, which blocks input whenever it is set. It also plays a
 * tap sound and a punch-scale effect on pressed buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LannoLin.Controllers
{
    public class InputController : MonoBehaviour
    {
        public static event Action<bool> OnApplicationPausedEvent;
        public static event Action<bool> OnBackButtonPressedEvent;
        static InputController _instance;
        /// <summary>
        /// Falls back to a scene search when nothing is cached, so calls made before Awake still
        /// find the instance.
        /// </summary>
        public static InputController instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<InputController>();
                }

                return _instance;
            }
        }
        public static InputController Instance => instance;
        static bool _canInput = true;
        public static bool isLoading = false;

        public static bool canInput
        {
            get
            {
                // isLoading overrides the stored flag: while loading, this returns false even when
                // _canInput is true.
                return (!isLoading) ? _canInput : false;
            }
            set
            {
                _canInput = value;
            }
        }

        public EventSystem UIEventSystem;
        public AudioClip tapSound;

        private void Awake()
        {
            // A controller on a different GameObject destroys itself, and the survivor is kept
            // across scene loads.
            if (_instance != null && _instance.gameObject != gameObject)
            {
                Destroy(gameObject);
            }
            else
            {
                _instance = FindObjectOfType<InputController>();
                DontDestroyOnLoad(gameObject);
            }
        }

        public void DisableInput()
        {
            // Stops any pending delayed re-enable, so it cannot turn input back on after this
            // explicit disable.
            StopCoroutine("EnableInputAfterDelay");
            _canInput = false;
            UIEventSystem.enabled = false;
            OrientationDetector.instance.LockOrientation();
        }

        /// <summary>
        /// Blocks the canInput flag and locks orientation but leaves the EventSystem enabled, so UI
        /// raycasts still work.
        /// </summary>
        public void DisableInputTouch()
        {
            UIEventSystem.enabled = true;
            StopCoroutine("EnableInputAfterDelay");
            _canInput = false;
            OrientationDetector.instance.LockOrientation();
        }

        public void EnableInput()
        {
            _canInput = true;
            UIEventSystem.enabled = true;
            OrientationDetector.instance.UnlockOrientation();
        }

        public void DisableInputForDelay(float delay = 0.5f)
        {
            StopCoroutine("EnableInputAfterDelay");
            _canInput = false;
            UIEventSystem.enabled = false;
            OrientationDetector.instance.LockOrientation();
            // Started by name so the StopCoroutine calls that use the same string can cancel it.
            StartCoroutine("EnableInputAfterDelay", delay);
        }

        /// <summary>
        /// Waits on realtimeSinceStartup, so the delay elapses even when Time.timeScale is 0.
        /// Orientation stays locked while OrientationDetector.isFBDialogCalled is set.
        /// </summary>
        private IEnumerator EnableInputAfterDelay(float delay)
        {
            float pauseTime = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < pauseTime)
            {
                yield return 0;
            }
            _canInput = true;
            UIEventSystem.enabled = true;
            if (!OrientationDetector.instance.isFBDialogCalled)
            {
                OrientationDetector.instance.UnlockOrientation();
            }
        }

        public void AddButtonTouchEffect(GameObject button, bool doPlayTouchSound = true)
        {
            if (AudioManager.isSoundEnabled && doPlayTouchSound)
            {
                GetComponent<AudioSource>().PlayOneShot(tapSound);
            }
            // ignoretimescale lets the punch animation play while the game is paused.
            iTween.PunchScale(button, iTween.Hash("x", -0.5f, "y", 0.5f, "time", 1f, "easeType", "linear", "ignoretimescale", true));
        }

        public void AddButtonTouchEffect(Transform button)
        {
            AddButtonTouchEffect(button.gameObject);
        }

        private void Update()
        {
            // Back presses are dropped while input is blocked or loading.
            if (Input.GetKeyDown(KeyCode.Escape) && canInput)
            {
                if (OnBackButtonPressedEvent != null)
                {
                    OnBackButtonPressedEvent(false);
                }
            }
        }
    }
}
