using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LannoLin.Controllers
{
    /// <summary>
    /// The UI root of MainScene: the canvas every screen is placed under, the UI camera, the loading
    /// overlays, the button tap feedback and the gameplay background sound.
    /// </summary>
    public class GameUIController : MonoBehaviour
    {
        private static GameUIController _instance;

        public static GameUIController instance
        {
            get
            {
                // The lazy lookup lets other scripts use instance before this Awake has run.
                if (_instance == null) _instance = FindObjectOfType<GameUIController>();
                return _instance;
            }
        }

        public Canvas UICanvas;
        public Camera UICamera;

        // Overlays under the canvas: a plain loading screen (with Loading, which fades it), a loading
        // screen with tips, and the small Wi-Fi sync indicator (children Loading-Circle and img-checkmark).
        public GameObject LoadingScreen;
        public GameObject LoadingTipsScreen;
        public GameObject WifiLoadingBar;

        // Gameplay music; the AudioSource on this object plays the button tap sound.
        public AudioSource BackgroundSound;

        // How long a tap's feedback runs before the tapped action goes on.
        public float Invokedelay = 0.4f;

        [HideInInspector]
        public bool isSidePanelOpen;
        [HideInInspector]
        public bool isGamePlay;

        // Power counts of the gameplay power buttons, stored in the player's profile.
        public int WrapPowerCount
        {
            get { return UserProfile.instance.GetPowerCount(1); }
            set { UserProfile.instance.SetPowerCount(1, value); }
        }

        public int HammerPowerCount
        {
            get { return UserProfile.instance.GetPowerCount(2); }
            set { UserProfile.instance.SetPowerCount(2, value); }
        }

        public int SwapPowerCount
        {
            get { return UserProfile.instance.GetPowerCount(3); }
            set { UserProfile.instance.SetPowerCount(3, value); }
        }

        void Awake()
        {
            _instance = this;
        }

        #region Button tap

        public void OnButtonTap()
        {
            OnButtonTap((Button)null);
        }

        public void OnButtonTap(Button clickedButton, bool skipTouchEffect = false)
        {
            OnButtonTap(clickedButton != null ? clickedButton.transform : null, skipTouchEffect);
        }

        /// <summary>
        /// Tap feedback: the tap sound while sound is on, the touch effect on the tapped object unless
        /// skipped, and a short input lock when the caller has not locked input already.
        /// </summary>
        public void OnButtonTap(Component clicked, bool skipTouchEffect = false)
        {
            AudioSource tapSound = transform.audioSource();
            if (AudioManager.isSoundEnabled && tapSound != null)
            {
                tapSound.Play();
            }

            if (clicked != null && !skipTouchEffect)
            {
                InputController.instance.AddButtonTouchEffect(clicked.gameObject, false);
            }

            if (InputController.canInput)
            {
                InputController.instance.DisableInputForDelay(Invokedelay);
            }
        }

        /// <summary>Shrinks the object a little and brings it back, loopCount more times after the first.</summary>
        public void Object_Scale_Animation(Transform obj, int loopCount)
        {
            if (obj != null && obj.gameObject.activeInHierarchy)
                StartCoroutine(ScaleAnimation(obj, loopCount));
        }

        private IEnumerator ScaleAnimation(Transform obj, int loopCount)
        {
            Vector3 scale = obj.localScale;
            const float half = 0.1f;
            for (int i = 0; i <= loopCount && obj != null; i++)
            {
                for (float t = 0; t < half && obj != null; t += Time.unscaledDeltaTime)
                {
                    obj.localScale = Vector3.Lerp(scale, scale * 0.9f, t / half);
                    yield return null;
                }
                for (float t = 0; t < half && obj != null; t += Time.unscaledDeltaTime)
                {
                    obj.localScale = Vector3.Lerp(scale * 0.9f, scale, t / half);
                    yield return null;
                }
            }
            if (obj != null)
                obj.localScale = scale;
        }

        #endregion

        #region Loading screens

        /// <summary>Shows the loading screen until HideLoadingScreen is called.</summary>
        public void ShowLoadingScreen()
        {
            CancelInvoke("HideLoading");
            if (LoadingScreen == null)
                return;
            LoadingScreen.SetActive(true);
            Loading loading = LoadingScreen.GetComponent<Loading>();
            if (loading != null)
                loading.FadeInLoadScreen();
        }

        /// <summary>Shows the loading screen for loadTime seconds.</summary>
        public void ShowLoadingScreen(float loadTime)
        {
            ShowLoadingScreen();
            Invoke("HideLoading", loadTime);
        }

        public void HideLoadingScreen(float delay)
        {
            CancelInvoke("HideLoading");
            Invoke("HideLoading", delay);
        }

        private void HideLoading()
        {
            if (LoadingScreen == null || !LoadingScreen.activeSelf)
                return;
            Loading loading = LoadingScreen.GetComponent<Loading>();
            if (loading != null && LoadingScreen.activeInHierarchy)
                loading.FadeOutLoadScreen();
            else
                LoadingScreen.SetActive(false);
        }

        /// <summary>Shows the loading screen with tips for loadTime seconds, input locked meanwhile.</summary>
        public void ShowLoadingTipsScreen(float loadTime)
        {
            CancelInvoke("HideLoadingTips");
            if (LoadingTipsScreen == null)
                return;
            LoadingTipsScreen.SetActive(true);
            InputController.instance.DisableInputForDelay(loadTime);
            Invoke("HideLoadingTips", loadTime);
        }

        private void HideLoadingTips()
        {
            if (LoadingTipsScreen != null)
                LoadingTipsScreen.SetActive(false);
        }

        #endregion

        /// <summary>
        /// Loads the prefab at the Resources path and places it under the UI canvas. Unless
        /// SpawnIfDuplicate, nothing is spawned (null) while an object of that name exists.
        /// </summary>
        public GameObject SpawnPrefabFromResources(string path, bool SpawnIfDuplicate = false)
        {
            if (!SpawnIfDuplicate)
            {
                string[] splitPath = path.Split('/');
                if (GameObject.Find(splitPath[splitPath.Length - 1]) != null)
                    return null;
            }

            Object prefab = Resources.Load(path);
            if (prefab == null)
                return null;
            GameObject spawned = (GameObject)Instantiate(prefab, UICanvas.transform);
            spawned.name = spawned.name.Replace("(Clone)", "");
            return spawned;
        }

        #region Background sound

        /// <summary>Plays the gameplay music while music is on: resumed, or from the start when asked.</summary>
        public void PlayBackgroundSound(bool fromStart)
        {
            if (BackgroundSound == null || !AudioManager.isMusicEnabled)
                return;
            if (fromStart || !BackgroundSound.isPlaying && BackgroundSound.time == 0f)
                BackgroundSound.Play();
            else if (!BackgroundSound.isPlaying)
                BackgroundSound.UnPause();
        }

        public void PauseBackgroundSound()
        {
            if (BackgroundSound != null)
                BackgroundSound.Pause();
        }

        #endregion

        public bool isInternetAvailable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public void LogFlurryEvent(string eventName, string parameterName, string parameterValue)
        {
            FlurryController.instance.LogFlurryEvent(eventName, parameterName, parameterValue);
        }

        /// <summary>Starts the game over from MainScene.</summary>
        public void RestartGame()
        {
            SceneManager.LoadScene("MainScene");
        }

        public void QuitGame(float delay)
        {
            Invoke("Quit", delay);
        }

        private void Quit()
        {
            Application.Quit();
        }
    }
}
