using UnityEngine;

/// <summary>
/// Fades of a sprite object, run by its FadeAlpha component (added when missing).
/// </summary>
public static partial class ExtentionMenthods
{
    public static void FadeInAlpha(this GameObject gameObject, float time, float alphaValue)
    {
        FadeAlpha fade = gameObject.GetComponent<FadeAlpha>();
        if (fade == null)
            fade = gameObject.AddComponent<FadeAlpha>();
        fade.FadeInAlpha(time, alphaValue);
    }

    public static void FadeOutAlpha(this GameObject gameObject, float time, float delay)
    {
        FadeAlpha fade = gameObject.GetComponent<FadeAlpha>();
        if (fade == null)
            fade = gameObject.AddComponent<FadeAlpha>();
        fade.FadeOutAlpha(time, delay, false);
    }
}
