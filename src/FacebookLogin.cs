/*
 * Adjusts a Facebook login prompt when it is enabled, and handles its close and connect buttons.
 * OnEnable hides the reward elements once the IsFirstTimeLoggedIn preference is 1, then defers
 * ChangeText. ChangeText acts only on the object named FacebookLogin_New. It chooses between the
 * free-coins graphic and a localized text label, based on the language and that same preference.
 * Both button handlers are gated by InputController.canInput, and each one first calls
 * StackManager's OnBackButtonPressed.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class FacebookLogin : MonoBehaviour
{
    void Start()
    {
    }

    void OnEnable()
    {
        // The reward panel and its text are hidden only on the older layout; the FacebookLogin_New
        // variant uses different child paths and is handled in ChangeText instead.
        if (PlayerPrefs.GetInt("IsFirstTimeLoggedIn", 0) == 1 && transform.name != "FacebookLogin_New")
        {
            transform.Find("MainContent/Content/Reward-Panel").gameObject.SetActive(false);
            transform.Find("MainContent/Content/Text-2").gameObject.SetActive(false);
        }
        // Invoke finds the method by its name, so renaming ChangeText would silently stop this
        // call.
        Invoke("ChangeText", 0.1f);
    }

    private void ChangeText()
    {
        if (transform.name == "FacebookLogin_New")
        {
            Text firstTextComponent = transform.Find("Facebook-Content/MainContent/Text-coinsFree-other").GetComponent<Text>();
            string descString = firstTextComponent.text;
            // Wraps each "+15" in Unity rich-text tags so the amount shows in red at size 40.
            descString = descString.Replace("+15", "<color=#FF0505FF><size=40>+15</size></color>");
            firstTextComponent.text = descString;
            string currentLanguage = PlayerPrefs.GetString("CurrentLanguage", "English");
            // Non-English languages always use the text label instead of the free-coins graphic; a
            // login that was already rewarded also hides the coin badge and switches the label to
            // the txt_friendsonmap entry.
            if (currentLanguage != "English")
            {
                transform.Find("Facebook-Content/MainContent/free-coins").gameObject.SetActive(false);
                transform.Find("Facebook-Content/MainContent/Text-coinsFree-other").gameObject.SetActive(true);
                if (PlayerPrefs.GetInt("IsFirstTimeLoggedIn", 0) == 1)
                {
                    transform.Find("Facebook-Content/MainContent/btn-connect/data-coins").gameObject.SetActive(false);
                    transform.Find("Facebook-Content/MainContent/Text-coinsFree-other").GetComponent<Text>().setTextWithID("txt_friendsonmap");
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("IsFirstTimeLoggedIn", 0) == 1)
                {
                    transform.Find("Facebook-Content/MainContent/btn-connect/data-coins").gameObject.SetActive(false);
                    transform.Find("Facebook-Content/MainContent/free-coins").gameObject.SetActive(false);
                    transform.Find("Facebook-Content/MainContent/Text-coinsFree-other").gameObject.SetActive(true);
                    
                    transform.Find("Facebook-Content/MainContent/Text-coinsFree-other").GetComponent<Text>().setTextWithID("txt_friendsonmap");
                }
                else
                {
                    transform.Find("Facebook-Content/MainContent/Text-coinsFree-other").gameObject.SetActive(false);
                    transform.Find("Facebook-Content/MainContent/free-coins").gameObject.SetActive(true);
                }
            }
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap((Button)null, true);
            StackManager.instance.OnBackButtonPressed(true);
        }
    }

    public void OnConnectButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap((Button)null, true);
            // The prompt is closed before any connection screen is spawned; when the device is
            // online and the user is already logged in, nothing else happens.
            StackManager.instance.OnBackButtonPressed(true);

            if (GameUIController.instance.isInternetAvailable())
            {
                if (!FacebookHelper.instance.isUserLoggedIn())
                {
                    StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1f, false);
                }
            }
            else
            {
                // When offline, the connection screen is still spawned, but it is flagged as
                // failed.
                GameObject connectionPrefab = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1f, false);
                connectionPrefab.GetComponent<LoginToFacebook>().isConnectionFailed = true;
            }
        }
    }
}
