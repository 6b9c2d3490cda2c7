using UnityEngine;

/// <summary>
/// Keeps a TextMesh showing its text id in the current language, word-wrapped to wrapWidth
/// (0 leaves it unwrapped), and refills it on every language change.
/// </summary>
public class LocaleText : MonoBehaviour
{
    public string localeTextID;
    public float wrapWidth;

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

    public void SetLocaleTextID(string id, float width)
    {
        localeTextID = id;
        wrapWidth = width;
        UpdateText();
    }

    private void UpdateText()
    {
        TextMesh textMesh = GetComponent<TextMesh>();
        if (textMesh == null || string.IsNullOrEmpty(localeTextID) || LocaleManager.instance == null)
            return;
        string text = LocaleManager.instance.GetTextFromID(localeTextID);
        if (wrapWidth > 0)
        {
            WrapTextMesh wrap = GetComponent<WrapTextMesh>();
            if (wrap == null)
                wrap = gameObject.AddComponent<WrapTextMesh>();
            wrap.TextWrapWidth = wrapWidth;
            wrap.WrapText(text);
        }
        else
        {
            textMesh.text = text;
        }
    }
}
