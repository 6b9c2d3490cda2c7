using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// First-launch language popup: offers the default language and the one suggested by the device
/// language (codes set by MainScene); the pick is applied, remembered, and the popup closes.
/// </summary>
public class languageSelectionForLaunch : MonoBehaviour
{
    public string DefaultLanguageCode;
    public string SuggestedLanguageCode;

    public void OnDefaultLanguagePressed()
    {
        SelectLanguage(DefaultLanguageCode);
    }

    public void OnSuggestedLanguagePressed()
    {
        SelectLanguage(SuggestedLanguageCode);
    }

    private void SelectLanguage(string languageCode)
    {
        if (InputController.canInput)
        {
            GameUIController.instance.OnButtonTap((Button)null);
            PlayerPrefs.SetInt("systemLanguageOnLaunch", 1);
            LocaleManager.instance.ChangeLocale(languageCode);
            StackManager.instance.OnBackButtonPressed(true);
        }
    }
}
