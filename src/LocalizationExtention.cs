using UnityEngine.UI;

/// <summary>
/// Sets a UI Text from a text id. A Text carrying LocaleText_uGUI keeps the id and follows later
/// language changes; any other Text gets the current language's text once.
/// </summary>
public static class LocalizationExtention
{
    public static void setTextWithID(this Text text, string id)
    {
        setFormattedTextWithID(text, id);
    }

    public static void setFormattedTextWithID(this Text text, string id, params TextFormation[] formations)
    {
        if (text == null)
            return;
        LocaleText_uGUI localeText = text.GetComponent<LocaleText_uGUI>();
        if (localeText != null)
            localeText.SetLocaleTextID(id, formations);
        else
            text.text = LocaleManager.instance.GetFormattedTextFromID(id, formations);
    }
}
