// Stand-in for TextMesh Pro (TMPro): src/ imports the namespace and uses no type of it; its base text component.
namespace TMPro
{
    /// <summary>TextMesh Pro's text component base (nothing of it is used by src/).</summary>
    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic { }
}
