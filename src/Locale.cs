using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// One language of the game: its code ("EN"), its name ("English", also the key saved as the
/// chosen language), its title in the language itself, its flag and its texts by id.
/// </summary>
[Serializable]
public class Locale
{
    public string languageLocale;
    public string languageName;
    public string languageTitle;
    public Sprite languageFlag;
    public bool isAvailable;

    [NonSerialized]
    public Dictionary<string, string> texts = new Dictionary<string, string>();

    /// <summary>
    /// Reads a language file: &lt;Locale languageLocale="EN" languageName="English"
    /// languageTitle="English" languageFlag="path"&gt;&lt;Text id="ok"&gt;OK&lt;/Text&gt;...&lt;/Locale&gt;
    /// </summary>
    public static Locale FromXml(string xml)
    {
        XElement root = XDocument.Parse(xml).Root;
        Locale locale = new Locale();
        locale.languageLocale = (string)root.Attribute("languageLocale");
        locale.languageName = (string)root.Attribute("languageName");
        locale.languageTitle = (string)root.Attribute("languageTitle") ?? locale.languageName;
        string flag = (string)root.Attribute("languageFlag");
        if (!string.IsNullOrEmpty(flag))
            locale.languageFlag = Resources.Load<Sprite>(flag);
        locale.isAvailable = true;
        foreach (XElement text in root.Elements("Text"))
        {
            string id = (string)text.Attribute("id");
            if (!string.IsNullOrEmpty(id))
                locale.texts[id] = text.Value;
        }
        return locale;
    }
}
