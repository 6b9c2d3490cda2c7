using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a UI Text showing its text id in the current language: it is filled when enabled and
/// again on every language change. The id comes from the screen's description or from
/// setTextWithID / setFormattedTextWithID.
/// </summary>
public class LocaleText_uGUI : MonoBehaviour
{
    public string localeTextID;

    private TextFormation[] formations;

    void OnEnable()
    {
        LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
        UpdateText();
    }

    void Start()
    {
        // Again once every object of the scene is awake, in case LocaleManager came later.
        UpdateText();
    }

    void OnDisable()
    {
        LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
    }

    void OnLocaleChanged(Locale locale)
    {
        UpdateText();
    }

    public void SetLocaleTextID(string id, params TextFormation[] textFormations)
    {
        localeTextID = id;
        formations = textFormations;
        UpdateText();
    }

    private void UpdateText()
    {
        Text text = GetComponent<Text>();
        if (text == null || string.IsNullOrEmpty(localeTextID) || LocaleManager.instance == null)
            return;
        text.text = LocaleManager.instance.GetFormattedTextFromID(localeTextID, formations);
    }
}
