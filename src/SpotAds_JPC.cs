/*
 * Cross-promotion popup for a single game. It places its content for landscape or portrait and
 * relabels the download button when that app is already installed. Both download and close end by
 * popping the screen stack. Disabling it hands control back to the episode screen, which either
 * enables the boost screen or moves on to its next popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.UI;

public class SpotAds_JPC : MonoBehaviour
{
    [SerializeField]
    Transform Content, btnDownload;
    /// <summary>
    /// Local content positions, one for landscape-left and one for every other orientation.
    /// </summary>
    Vector3 Content_Pos_L = new Vector3(245, -30, 0);
    Vector3 Content_Pos_P = new Vector3(0, -275, 0);

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged +=OrientationDetector_OnScreenOrientationChange;
        // Started by name with the current orientation as its argument; later orientation changes
        // restart it through the event handler.
        StartCoroutine("ChangelayoutGroup", OrientationDetector.Instance.currentOrientation);

        if (isAppInstall())
        {
            btnDownload.transform.Find("Text").GetComponent<Text>().setTextWithID("txtPlayNow1");
        }
    }

    void OrientationDetector_OnScreenOrientationChange(ScreenOrientation obj)
    {
        StartCoroutine("ChangelayoutGroup", obj);
    }

    IEnumerator ChangelayoutGroup(ScreenOrientation obj)
    {
        yield return new WaitForEndOfFrame();
        // Only LandscapeLeft takes the landscape position; LandscapeRight and both portraits use
        // the portrait one.
        if (obj == ScreenOrientation.LandscapeLeft)
        {
            Content.transform.localPosition = Content_Pos_L;
            yield return new WaitForEndOfFrame();
        }else{
            Content.transform.localPosition = Content_Pos_P;
        }
    }

    void OnDisable(){
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnScreenOrientationChange;
        if(EpisodeScreenManager.instance != null){
            if(EpisodeScreenManager.instance.EpisodeData._callBoostScreen){
                EpisodeScreenManager.instance.OnCallBoostEnable();
            }else{
                EpisodeScreenManager.instance.CallOtherPopupCodeFromTrophy();
            }
        }
    }
    public void OnDownloadPressed(Transform clickedButton){
        if(InputController.canInput){
            // Input stays locked for a full second, which is longer than the 0.5-second delay
            // before the store opens and the popup closes.
            InputController.Instance.DisableInputForDelay(1f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("OnDownload",0.5f);
        }
    }

    void OnDownload(){
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.lannolin.jigsaw.puzzles");
        OnClose();
    }

    public void OnClosePressed(Transform clickedButton){
        if(InputController.canInput){
            InputController.Instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("OnClose", 0.5f);
        }
    }

    /// <summary>
    /// Asks an Android plugin class whether the promoted package is installed and returns its
    /// answer; the call passes the current Unity activity.
    /// </summary>
    bool isAppInstall()
    {
        bool flag = false;

        AndroidJavaClass objCustomUnityPlugin = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
        AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objJavaActivity = unityActivity.GetStatic<AndroidJavaObject>("currentActivity");

        //calling the method of plugin and saving return value to a bool variable
        bool result = objCustomUnityPlugin.CallStatic<bool>("appInstalledOrNot", objJavaActivity, "com.lannolin.jigsaw.puzzles");
        
        flag = result;

        return flag;
    }

    void OnClose(){
        StackManager.Instance.OnBackButtonPressed(true);
        
    }

}
