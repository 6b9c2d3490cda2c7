/*
 * Shows a list of the available languages and switches the game's locale when one is picked. Start
 * builds the list from the locale manager, putting English first, then reapplies the saved
 * language. A locale change event moves the selected toggle to the row whose name matches the new
 * language. While the screen is open, the episode particles are hidden and the episode level
 * screen is scaled to zero; OnDisable undoes both.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class SelectLanguage : MonoBehaviour
{
    public Transform languagePanel;
    public Transform langaugeButtonTemplate;

    private Toggle CurrentSelectedLanguage;

    private void Start()
    {
        CreateLanguageList();
        SetCurrentLanguage();
    }

    private void OnEnable()
    {
        EpisodeScreenManager.instance._container_episodeLevel.Find("Particles").gameObject.SetActive(false);

        // OnEnable runs before Start, so a locale event raised by the ChangeLocale call in
        // SetCurrentLanguage already reaches OnLocaleChanged.
        LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;

        if (GameObject.Find("episode screen level") != null)
        {
            GameObject.Find("episode screen level").transform.localScale = Vector3.zero;
        }
        var previousLocalPos = transform.localPosition;
        // Keeps the x and y position and moves the screen to a depth of -600.
        transform.localPosition = new Vector3(previousLocalPos.x, previousLocalPos.y, -600);
    }

    private void OnDisable()
    {
        EpisodeScreenManager.instance._container_episodeLevel.Find("Particles").gameObject.SetActive(true);
        LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;

        GameObject episodeScreenLevel = GameObject.Find("episode screen level");
        if (episodeScreenLevel != null)
        {
            episodeScreenLevel.transform.localScale = Vector3.one;
        }
    }
    private void OnLocaleChanged(Locale locale)
    {
        // Clears the previous toggle before marking the new one, so at most one row looks
        // selected.
        if (CurrentSelectedLanguage != null)
        {
            CurrentSelectedLanguage.GetComponent<Toggle>().isOn = false;
        }

        // Rows are named after the locale's language name in CreateLanguageList, which is what
        // makes this lookup work.
        Transform item = languagePanel.Find(locale.languageName);
        if (item != null)
        {
            CurrentSelectedLanguage = item.Find("Toggle").GetComponent<Toggle>();
            CurrentSelectedLanguage.isOn = true;
        }
    }

    public void OnCloseButtonPressed()
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);

            GameUIController.instance.OnButtonTap((Button)null);
            StackManager.instance.OnBackButtonPressed(true);
        }
    }

    public void OnLanguageSelected(Button languageButton)
    {
        GameUIController.instance.OnButtonTap((Button)null);

        // Saved so later launches can tell that a language was picked by hand.
        PlayerPrefs.SetInt("systemLanguageOnLaunch", 1);

        // The button's name is passed as the locale key, so it must match a language name.
        LocaleManager.instance.ChangeLocale(languageButton.name);
    }

    private void CreateLanguageList()
    {
        foreach (Locale item in LocaleManager.instance.locales)
        {
            if (item.isAvailable)
            {
                Transform langTemp = Instantiate(langaugeButtonTemplate) as Transform;
                langTemp.SetParent(languagePanel);
                langTemp.name = item.languageName;
                langTemp.localScale = Vector3.one;
                langTemp.Find("Image-icon").GetComponent<Image>().sprite = item.languageFlag;
                langTemp.Find("Text-LangName").GetComponent<Text>().text = item.languageTitle;
                langTemp.gameObject.SetActive(true);
            }
        }

        // Moves English to the top of the list when it is available, whatever its place in the
        // locale list.
        if (languagePanel.Find("English") != null)
        {
            languagePanel.Find("English").SetAsFirstSibling();
        }
    }

    private void SetCurrentLanguage()
    {
        // Falls back to "English" when no language has been saved.
        string currentLanguage = PlayerPrefs.GetString("CurrentLanguage", "English");
        LocaleManager.instance.ChangeLocale(currentLanguage);
    }
}
