using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers used across the game: safe number parsing, texts, audio, layers and screen
/// placement (fades: ExtentionMenthods.Fade.cs; window hooks: ExtentionMenthods.Windows.cs).
/// </summary>
public static partial class ExtentionMenthods
{
    /// <summary>The number in the text, or defaultValue when the text is not a whole number.</summary>
    public static int TryParseInt(this string value, int defaultValue = 0)
    {
        int result;
        if (value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            return result;
        return defaultValue;
    }

    public static float TryParseFloat(this string value, float defaultValue = 0f)
    {
        float result;
        if (value != null && float.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            return result;
        return defaultValue;
    }

    /// <summary>
    /// Sets a plain text. A LocaleText_uGUI on the Text forgets its id, so a language change does not
    /// overwrite this text.
    /// </summary>
    public static void setText(this Text text, string value)
    {
        LocaleText_uGUI localeText = text.GetComponent<LocaleText_uGUI>();
        if (localeText != null)
            localeText.localeTextID = string.Empty;
        text.text = value;
    }

    public static AudioSource audioSource(this Transform transform)
    {
        return transform.GetComponent<AudioSource>();
    }

    /// <summary>Plays the clip once on the object's AudioSource (added when missing) while sound is on.</summary>
    public static void audio_playOneShot(this Transform transform, AudioClip clip)
    {
        if (clip == null || !LannoLin.Controllers.AudioManager.isSoundEnabled)
            return;
        AudioSource source = transform.GetComponent<AudioSource>();
        if (source == null)
            source = transform.gameObject.AddComponent<AudioSource>();
        source.PlayOneShot(clip);
    }

    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetLayerRecursively(layer);
        }
    }

    /// <summary>The transform as the RectTransform a UI object has.</summary>
    public static RectTransform GetRectTransform(this Transform transform)
    {
        return transform as RectTransform ?? transform.GetComponent<RectTransform>();
    }

    /// <summary>Puts a screen placed under the UI canvas back at the canvas centre, unrotated, at scale one.</summary>
    public static void ResetRectTransform(this GameObject gameObject)
    {
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        if (rect != null)
        {
            rect.anchoredPosition3D = Vector3.zero;
            rect.localRotation = Quaternion.identity;
            rect.localScale = Vector3.one;
        }
    }
}
