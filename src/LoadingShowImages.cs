/*
 * When this object is enabled, it picks which loading-screen art shows. With no special theme
 * running, it hides the event images and shows the standard content. Otherwise it hides the
 * standard content and text and then shows only the event image that matches the current
 * tournament type. The event image children are optional and null-checked, but
 * "LoadingScreen-Content" must exist.
 */
using UnityEngine;

public class LoadingShowImages : MonoBehaviour
{
    void OnEnable()
    {
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            if (transform.Find("img_Event_5") != null)
            {
                transform.Find("img_Event_5").gameObject.SetActive(false);
            }
            if (transform.Find("img_Event_10") != null)
            {
                transform.Find("img_Event_10").gameObject.SetActive(false);
            }
            // This branch leaves "LoadingScreen-Text" in whatever state it already had.
            transform.Find("LoadingScreen-Content").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("LoadingScreen-Content").gameObject.SetActive(false);
            transform.Find("LoadingScreen-Text").gameObject.SetActive(false);

            // Both event images are hidden first, so at most one ends up visible, and none does
            // when the tournament type is neither Level_5 nor Level_10.
            if (transform.Find("img_Event_5") != null)
            {
                transform.Find("img_Event_5").gameObject.SetActive(false);
            }
            if (transform.Find("img_Event_10") != null)
            {
                transform.Find("img_Event_10").gameObject.SetActive(false);
            }
            
            if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5 && transform.Find("img_Event_5") != null)
            {
                transform.Find("img_Event_5").gameObject.SetActive(true);
            }
            if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_10 && transform.Find("img_Event_10") != null)
            {
                transform.Find("img_Event_10").gameObject.SetActive(true);
            }
        }
    }

    public Sprite BundleIcon;
    public Sprite FBIcon;
    public Sprite TWIcon;    
}
