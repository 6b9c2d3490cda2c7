/*
 * Keeps a popup's RectTransform offsets and scale fitted to the screen orientation. Awake stores
 * the authored offsets as the portrait layout; enabling the object and each orientation event
 * schedule a re-layout after delay seconds. In LandscapeLeft, offsets and scale are multiplied by
 * the screen aspect ratio, and every other orientation restores the portrait values.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_OffsetSetter : MonoBehaviour {
    public Vector2 PortraitOffsetMax;
    public Vector2 PortraitOffsetMin;
    public float delay;
    private void Awake()
    {
        PortraitOffsetMax = transform.GetComponent<RectTransform>().offsetMax;
        PortraitOffsetMin = transform.GetComponent<RectTransform>().offsetMin;
    }
    void OnEnable () {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        Invoke("OnOrientationChangeeventCalled", delay);
    }
    void OnOrientationChangeeventCalled()
    {
        Vector2 offsetMaxValue = Vector2.zero;
        Vector2 offsetMinValue = Vector2.zero;

        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            // Factor is (width/height*1136, truncated)/1136, about the aspect ratio. Example:
            // 1920x1080 gives 2019/1136 ≈ 1.777.
            float width = (float)Screen.width / (float)Screen.height;
            int CurrentWidth = (int)(width * 1136);
            offsetMaxValue = new Vector2(getCalculatedValue(CurrentWidth, PortraitOffsetMax.x), getCalculatedValue(CurrentWidth, PortraitOffsetMax.y));
            offsetMinValue = new Vector2(getCalculatedValue(CurrentWidth, PortraitOffsetMin.x), getCalculatedValue(CurrentWidth, PortraitOffsetMin.y));

            transform.localScale = Vector3.one * getCalculatedValue(CurrentWidth, 1);
        }
        else
        {
            offsetMaxValue = PortraitOffsetMax;
            offsetMinValue = PortraitOffsetMin;

            transform.localScale = Vector3.one;
        }
        this.transform.GetComponent<RectTransform>().offsetMax = offsetMaxValue;
        this.transform.GetComponent<RectTransform>().offsetMin = offsetMinValue;
    }
    float getCalculatedValue(float Currentwidth, float pos)
    {
        float Posx = ((Currentwidth * pos) / (1136));

        return Posx;
    }
    /// <summary>
    /// Unsubscribes so a disabled popup no longer reacts to orientation events.
    /// </summary>
    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }
    void OnOrientationChanged(ScreenOrientation currentOrientation)
    {
        Invoke("OnOrientationChangeeventCalled", delay);
    }
}
