/*
 * Moves the listed RectTransforms vertically in proportion to this RectTransform's vertical
 * movement. Each OnValueChange call takes the y change since the last call, scales it by each
 * entry's MoveFactor, and adds it to that entry's y. Any orientation change disables the parent
 * ScrollRect. Outside Portrait it is re-enabled after 0.3 seconds, and at that point the baseline
 * is reset so the layout shift is not passed on to the moved objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine; 
using UnityEngine.UI;

  //Displacement on Y axis only.
  // Not required to be Attached with Scroll Rect component.
public class Scrolling_Event : MonoBehaviour
{     
    [SerializeField]
    public List<MovePositionDetailsNew> objectDetails = new List<MovePositionDetailsNew>();
   
    float startpos;    
    float offset;
    float smotthing_factor = 1;
    float scrollDirection = -1;
    float xPos;
    float lastpos; 
    float newpos;
    Boolean isScrolling;
    bool UpdateOffset;

    RectTransform currentObj;
    Rect uvRect_front = new Rect(0, 0, 27, 0.98f);
    Rect uvRect_back = new Rect(0, 0, 23, 0.98f);


    void Awake() {
        startpos = GetComponent<RectTransform>().anchoredPosition.y;
        currentObj = GetComponent<RectTransform>();
    }

    private void OnEnable()
    {

        // A NaN x resets the whole position to zero before y is read below.
        if (float.IsNaN(currentObj.anchoredPosition.x)) {
            currentObj.anchoredPosition3D = Vector3.zero;
        }

        xPos = Mathf.Abs(GetComponent<RectTransform>().anchoredPosition.y);
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;

        OrientationDetector_OnOrientationChanged(OrientationDetector.instance.currentOrientation);
    }

    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj) {
        // Both branches need a ScrollRect on the parent, and both disable it; only non-Portrait
        // orientations schedule the re-enable.
        if (obj == ScreenOrientation.Portrait) {
            transform.parent.GetComponent<ScrollRect>().enabled = false;
        } else {
            transform.parent.GetComponent<ScrollRect>().enabled = false;
            Invoke("EnableScrollRect", 0.3f);

        }

    }

    void EnableScrollRect() {

        startpos = GetComponent<RectTransform>().anchoredPosition.y;
        xPos = Mathf.Abs(GetComponent<RectTransform>().anchoredPosition.y);
        // Because startpos was just set to this same y, newpos is zero here.
        newpos = GetComponent<RectTransform>().anchoredPosition.y - startpos;
        transform.parent.GetComponent<ScrollRect>().enabled = true;
    }

    private void OnDisable() {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;

    }

    public void OnValueChange(Vector2 pos)
    {          
        xPos = Mathf.Abs(GetComponent<RectTransform>().anchoredPosition.y);
        // For example, with startpos 100 and a current y of 130, newpos is 30, so an entry with
        // MoveFactor 0.5 moves up by 15.
        newpos = GetComponent<RectTransform>().anchoredPosition.y - startpos;
        // The direction compares absolute y values, so it reports growth in magnitude rather than
        // the sign of the movement.
        if (xPos > lastpos) {
            scrollDirection = 1;
        } else {
            scrollDirection = -1;
        }

        foreach (MovePositionDetailsNew obj in objectDetails) {
            float _yPos = obj.ObjectToMove.transform.GetComponent<RectTransform>().anchoredPosition.y + (newpos * obj.MoveFactor * smotthing_factor);
            obj.ObjectToMove.GetComponent<RectTransform>().anchoredPosition = new Vector3(obj.ObjectToMove.transform.GetComponent<RectTransform>().anchoredPosition.x, _yPos);
        } 
        // Resetting the baseline makes each call apply only the increment since the previous call,
        // not the total since enable.
        startpos = GetComponent<RectTransform>().anchoredPosition.y;
        // Cancelling before rescheduling means OnScrollEnd runs only once changes have paused for
        // 0.1 seconds.
        CancelInvoke("OnScrollEnd");
        Invoke("OnScrollEnd", 0.1f);
        lastpos = xPos;
    }

    void OnScrollEnd() {
        isScrolling = false; 
    }

}

/// <summary>
/// Serializable so the objectDetails list can be edited in the inspector; a negative MoveFactor
/// moves the object against the scroll.
/// </summary>
[Serializable]
public class MovePositionDetailsNew {
    public Transform ObjectToMove;
    public float MoveFactor;
    public MovePositionDetailsNew() {
    }

    public MovePositionDetailsNew(Transform _objectToMove, float _moveFactor) {
        this.ObjectToMove = _objectToMove;
        this.MoveFactor = _moveFactor;
    }
}
