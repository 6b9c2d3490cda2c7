using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the game's languages and the chosen one. Each language is a file under
/// Resources/Localization; a text id missing from the chosen language falls back to English.
/// The chosen language's name is kept in PlayerPrefs "CurrentLanguage".
/// </summary>
public class LocaleManager : MonoBehaviour
{
    public static LocaleManager _instance;

    public static LocaleManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LocaleManager>();
                if (_instance != null)
                    _instance.LoadLocales();
            }
            return _instance;
        }
    }

    public static event Action<Locale> OnLocaleChangedEvent;

    public string localizationFolder = "Localization";
    public string defaultLanguage = "English";

    public List<Locale> locales = new List<Locale>();
    public Locale currentLocale;

    private Locale defaultLocale;

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        LoadLocales();
    }

    private void LoadLocales()
    {
        if (defaultLocale != null)
            return;

        locales.Clear();
        foreach (TextAsset file in Resources.LoadAll<TextAsset>(localizationFolder))
        {
            locales.Add(Locale.FromXml(file.text));
        }
        defaultLocale = locales.Find(o => o.languageName == defaultLanguage);
        currentLocale = FindLocale(PlayerPrefs.GetString("CurrentLanguage", defaultLanguage)) ?? defaultLocale;
    }

    private Locale FindLocale(string language)
    {
        return locales.Find(o => o.languageName == language) ?? locales.Find(o => o.languageLocale == language);
    }

    public Locale GetCurrentLocale()
    {
        return currentLocale;
    }

    /// <summary>
    /// Switches to the language of that name (or code), saves the choice and tells every listener.
    /// </summary>
    public void ChangeLocale(string language)
    {
        Locale locale = FindLocale(language);
        if (locale != null)
            ChangeLocale(locale);
    }

    public void ChangeLocale(Locale locale)
    {
        if (locale == null || !locale.isAvailable)
            return;
        currentLocale = locale;
        PlayerPrefs.SetString("CurrentLanguage", locale.languageName);
        if (OnLocaleChangedEvent != null)
            OnLocaleChangedEvent(locale);
    }

    /// <summary>
    /// The text of the id in the current language, else in English, else the id itself.
    /// </summary>
    public string GetTextFromID(string id)
    {
        string text;
        if (id == null)
            return string.Empty;
        if (currentLocale != null && currentLocale.texts.TryGetValue(id, out text))
            return text;
        if (defaultLocale != null && defaultLocale.texts.TryGetValue(id, out text))
            return text;
        return id;
    }

    public string GetFormattedTextFromID(string id, params TextFormation[] formations)
    {
        string text = GetTextFromID(id);
        if (formations != null)
        {
            foreach (TextFormation formation in formations)
            {
                if (formation != null)
                    text = formation.Apply(text);
            }
        }
        return text;
    }
}
