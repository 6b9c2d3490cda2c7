/*
 * Resizes this object's RectTransform to fit the screen orientation. The layout runs 0.1 seconds
 * after each change reported by OrientationDetector, and once after enable. In LandscapeLeft the
 * rect becomes a centered square; in any other orientation it stretches vertically at a fixed
 * width of 1024.
 */
using UnityEngine; 
using UnityEngine.SceneManagement;


 public class Episode_BgSetter : MonoBehaviour {

    private RectTransform rect;

    private void OnEnable() {
        rect = GetComponent<RectTransform>();

        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;

        OrientationDetector_OnOrientationChanged (OrientationDetector.instance.currentOrientation);
    }

    void OnChangeOrientation() {



        // This reads OrientationDetector's current orientation at run time, not the value passed
        // to the handler.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {    
             
                rect.anchorMin = new Vector2(0.5f, 0.5f);
                rect.anchorMax = new Vector2(0.5f, 0.5f);
                rect.pivot = new Vector2(0.5f, 0.5f);

               // For example, a 1920x1080 screen gives an aspect of about 1.778, a side of about
               // 2019.6, and the int cast truncates that to 2019.
               float _asp = (float)Screen.width / (float)Screen.height;

               float _sideWidth = _asp * 1136;
               int sideWidth = (int)_sideWidth;

                rect.sizeDelta = new Vector2(sideWidth,sideWidth);
                rect.anchoredPosition3D = new Vector3(0, 0, 0);

            
        } else {
            rect.anchorMax = new Vector2(0.5f, 1);
            rect.anchorMin = new Vector2(0.5f, 0);
            rect.pivot = new Vector2(0.5f, 0.5f);

            rect.sizeDelta = new Vector2(1024, 0);

            // This zeroes only the vertical offsets and keeps the horizontal ones, so the top and
            // bottom edges sit flush with the parent.
            Vector2 max = new Vector2(rect.offsetMax.x, 0);
            Vector2 min = new Vector2(rect.offsetMin.x, 0);

            rect.offsetMax = max;
            rect.offsetMin = min;

            rect.anchoredPosition = Vector2.zero;


        }




    } 

    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj) {

        // Invoke finds the method by its string name, so renaming OnChangeOrientation silently
        // stops the layout.
        Invoke("OnChangeOrientation", 0.1f);

      }

      private void OnDisable() {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;

      }
}
