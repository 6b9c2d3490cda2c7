using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LanguageChangeHandler : MonoBehaviour {

    [SerializeField]
    Text languageName;

    // Use this for initialization
    private void Awake()
    {
        // Removes this object in any non-debug build, or when the "isWithCreator" preference is
        // the string "true", so the language switcher exists only in debug builds.
        if (!Debug.isDebugBuild || PlayerPrefs.GetString("isWithCreator", "false") == "true")
        {
            Destroy(this.gameObject);
        }
    }

    void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a disabled or destroyed handler is never
        // called back by the static event.
        LocaleManager.OnLocaleChangedEvent += LocaleManager_OnLocaleChangedEvent;
    }

    void LocaleManager_OnLocaleChangedEvent(Locale obj)
    {
        languageName.text = obj.languageName;
    }

    IEnumerator Start()
    {
        // Waits 5 seconds so LocaleManager.instance and its current locale are set before the
        // label is filled.
        yield return new WaitForSeconds(5f);
        LocaleManager_OnLocaleChangedEvent(LocaleManager.instance.currentLocale);
    }

    void OnDisable()
    {
        LocaleManager.OnLocaleChangedEvent -= LocaleManager_OnLocaleChangedEvent;
    }

    /// <summary>
    /// Cycles forward through available locales only, wrapping from the last to the first. Nothing
    /// changes if the current locale is not among the available ones.
    /// </summary>
    public void OnNextButtonPressed(Transform ClickedButton)
    {
        // Select available Locales only
        List<Locale> availableLocales = LocaleManager.instance.locales.FindAll(o => { return o.isAvailable; });

        // Find current locale index on available locale list
        int currentLocaleIndex = availableLocales.FindIndex(o => o == LocaleManager.instance.currentLocale);

        // Check same index on available locale list
        if (currentLocaleIndex != -1)
        {

            // Increment index and if overflow return to primary index
            currentLocaleIndex = (currentLocaleIndex + 1) == availableLocales.Count ? 0 : (currentLocaleIndex + 1);

            //Change language name in locale manager
            LocaleManager.instance.ChangeLocale(availableLocales[currentLocaleIndex].languageName);
        }

    }

    /// <summary>
    /// Mirror of OnNextButtonPressed. From index 0 it wraps to the last available locale.
    /// </summary>
    public void OnPreviousButtonPressed(Transform ClickedButton)
    {
        // Select available Locales only
        List<Locale> availableLocales = LocaleManager.instance.locales.FindAll(o => { return o.isAvailable; });

        // Find current locale index on available locale list
        int currentLocaleIndex = availableLocales.FindIndex(o => o == LocaleManager.instance.currentLocale);

        // Check same index on available locale list
        if (currentLocaleIndex != -1)
        {

            // Check min overflow
            currentLocaleIndex = ((currentLocaleIndex - 1) < 0) ? availableLocales.Count - 1 : (currentLocaleIndex - 1);

            //Change language name in locale manager
            LocaleManager.instance.ChangeLocale(availableLocales[currentLocaleIndex].languageName);
        }

    }
}
