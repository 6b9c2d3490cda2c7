/*
 * Renders one leaderboard row for a LevelScoreDetails entry. It sets the rank text and badge,
 * picks colours and sprites from the lists on screenObj, and fills in the avatar, name and score.
 * On the local user's row it can also attach a Button that opens avatar selection. Callers fill
 * currentUserDetails and then call one of the two public update methods, which set rankToDisplay
 * before painting. While the row is enabled it listens to SelectAvatar.OnDataChanged and repaints
 * itself. Every style list is indexed by rank minus one for the top three, by 3 for lower ranks
 * and by 4 for the local user's frame and score style.
 */
using System;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardContainer : MonoBehaviour
{
    public LeaderBoardScreen screenObj;
    public Text txt_rank;
    public Text txt_score;
    public Text txt_userName;
    public Image img_frame;
    public Image img_avatar;
    public Image img_scoreBG;
    public Transform img_badge;

    public LevelScoreDetails currentUserDetails = new LevelScoreDetails();
    /// <summary>
    /// -1 means no rank has been chosen yet, so UpdateUserDetails falls back to rankToDisplay_anim;
    /// NonSerialized keeps Unity from saving it with the component.
    /// </summary>
    [NonSerialized] public int rankToDisplay = -1;

    /// <summary>
    /// Copies the entry's own rank before painting, so the rankToDisplay_anim fallback in
    /// UpdateUserDetails is skipped.
    /// </summary>
    public void UpdateUserDetailsWithRank()
    {
        rankToDisplay = currentUserDetails.rank;
        UpdateUserDetails();
    }

    /// <summary>
    /// Removes any Button that was added for avatar editing, so a row that is enabled again starts
    /// without a click target, and drops the subscription made in OnEnable.
    /// </summary>
    private void OnDisable()
    {
        if (GetComponent<Button>())
        {
            Destroy(gameObject.GetComponent<Button>());
        }

        SelectAvatar.OnDataChanged -= OnDataChangedEvent;
    }

    void OnEnable()
    {
        SelectAvatar.OnDataChanged += OnDataChangedEvent;
    }

    /// <summary>
    /// After the avatar data changes, the local user's row hides the edit marker and loses its
    /// Button before the full repaint; the repaint then reads UserProfile.avatarId, so the new
    /// avatar appears.
    /// </summary>
    void OnDataChangedEvent()
    {
        if (UserProfile.uniqueId == currentUserDetails.uID)
        {
            img_frame.transform.Find("img-edit").gameObject.SetActive(false);
            if (GetComponent<Button>() != null)
            {
                Destroy(gameObject.GetComponent<Button>());
            }
        }

        UpdateUserDetails();
    }
    
    /// <summary>
    /// Paints with the rank the caller passes. Unlike UpdateUserDetails, it never writes a random
    /// avatar id back into the details. It can show the edit marker and Button when the user is not
    /// logged in to Facebook, the row is the local user's and the setAvatarByUser pref is still 0.
    /// </summary>
    public void UpdateUserDetailsWithSpecificRank(int rankToSet)
    {
        rankToDisplay = rankToSet;
        if (currentUserDetails.uID == UserProfile.uniqueId)
        {
            GetComponent<Image>().sprite = screenObj.UserContainerBG;
        }

        txt_rank.text = string.Format("{0}", rankToDisplay);
        // The top three show a single badge child and take per-rank colours; for example rank 2
        // activates badge child 1 and uses rank colour 1, and frame index 1 unless the row is the
        // local user's, which uses 4.
        if (rankToDisplay <= 3)
        {
            foreach (Transform trans in img_badge)
            {
                trans.gameObject.SetActive(false);
            }

            img_badge.transform.GetChild(rankToDisplay - 1).gameObject.SetActive(true);
            txt_userName.color = UserProfile.uniqueId == currentUserDetails.uID ? screenObj.currentUserName : screenObj.normalUserName;
            int tempRankColorIndex = rankToDisplay - 1;
            int tempFrameSpriteIndex = UserProfile.uniqueId == currentUserDetails.uID ? 4 : (rankToDisplay - 1);
            // Each lookup is guarded by the list count, so a short list leaves the previous colour
            // or sprite in place instead of throwing.
            if (screenObj.lst_rankColor.Count > tempRankColorIndex)
            {
                txt_rank.color = screenObj.lst_rankColor[tempRankColorIndex];
            }

            if (screenObj.lst_userFrame.Count > tempFrameSpriteIndex)
            {
                img_frame.sprite = screenObj.lst_userFrame[tempFrameSpriteIndex];
            }

            if (screenObj.lst_scoreColor.Count > tempFrameSpriteIndex)
            {
                txt_score.color = screenObj.lst_scoreColor[tempFrameSpriteIndex];
            }
            if (screenObj.lst_scoreBG.Count > tempFrameSpriteIndex)
            {
                img_scoreBG.sprite = screenObj.lst_scoreBG[tempFrameSpriteIndex];
            }
        }
        else
        {
            foreach (Transform trans in img_badge)
            {
                trans.gameObject.SetActive(false);
            }

            if (screenObj.lst_rankColor.Count > 3)
            {
                txt_rank.color = screenObj.lst_rankColor[3];
            }

            // Only ranks above 3 get the max text size set to 30; the top-three branch leaves it
            // as it was.
            txt_rank.resizeTextMaxSize = 30;
            int tempFrameSpriteIndex = UserProfile.uniqueId == currentUserDetails.uID ? 4 : 3;
            if (screenObj.lst_userFrame.Count > tempFrameSpriteIndex)
            {
                img_frame.sprite = screenObj.lst_userFrame[tempFrameSpriteIndex];
            }

            if (screenObj.lst_scoreColor.Count > tempFrameSpriteIndex)
            {
                txt_score.color = screenObj.lst_scoreColor[tempFrameSpriteIndex];
            }
            if (screenObj.lst_scoreBG.Count > tempFrameSpriteIndex)
            {
                img_scoreBG.sprite = screenObj.lst_scoreBG[tempFrameSpriteIndex];
            }

            txt_userName.color = UserProfile.uniqueId == currentUserDetails.uID ? screenObj.currentUserName : screenObj.normalUserName;
            
        }
        
        // If the entry's avatar id has no image, the fallback asks for a random avatar id with an
        // empty user id; the ?. yields a null sprite when that id also has no match.
        if (UserProfile.instance.AvatarDetails.lst_avatarImages.Find(o => o.avatarId == currentUserDetails.avatarId) != null)
        {
            img_avatar.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages
                .Find(o => o.avatarId == currentUserDetails.avatarId).avatarImage;
        }
        else
        {
               img_avatar.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages
                .Find(o => o.avatarId == Singleton<DataBaseManager>.Instance.GetUserRandomAvatarId(string.Empty))?.avatarImage;

        }

        // The edit affordance appears only for the local user who is not logged in to Facebook and
        // has not chosen an avatar yet.
        if (!FacebookHelper.instance.isUserLoggedIn() &&
            UserProfile.uniqueId == currentUserDetails.uID && PlayerPrefs.GetInt("setAvatarByUser", 0) == 0)
        {
            img_frame.transform.Find("img-edit").gameObject.SetActive(true);
            // raycastTarget must be on for the row's Image to receive the taps that the added
            // Button listens for.
            transform.GetComponent<Image>().raycastTarget = true;
            if (GetComponent<Button>() == null)
            {
                gameObject.AddComponent<Button>();
            }

            if (GetComponent<Button>() != null)
            {
                transform.GetComponent<Button>().onClick.AddListener(delegate
                {
                    OpenAvatarPopup();
                });
            }
        }
        else
        {
            img_frame.transform.Find("img-edit").gameObject.SetActive(false);
            if (GetComponent<Button>() != null)
            {
                Destroy(gameObject.GetComponent<Button>());
            }

            transform.GetComponent<Image>().raycastTarget = false;
        }
        // The local user's name comes from the profile; entries stored as "Guest User" show
        // GetShortUniqueId of their uID instead; all others show the stored name.
        if (currentUserDetails.uID == UserProfile.uniqueId)
        {
            txt_userName.text = UserProfile.instance.GetUserName();
        }
        else if (!string.IsNullOrEmpty(currentUserDetails.userName) &&
                 currentUserDetails.userName == "Guest User")
        {
            txt_userName.text = UserProfile.instance.GetShortUniqueId(currentUserDetails.uID);
        }
        else
        {
            txt_userName.text = currentUserDetails.userName;
        }

        txt_score.text = string.Format("{0}", currentUserDetails.score);
    }

    /// <summary>
    /// Gated by InputController.canInput and followed by a 0.5 second input lock so a double tap
    /// opens the selection screen only once.
    /// </summary>
    public void OpenAvatarPopup()
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            StackManager.Instance.SpawnUIScreen("UserAvatarSelection", false, 0.7f, false);
        }
    }

    public void UpdateUserDetails()
    {
        // Used when neither update method chose a rank, for example a row painted directly from
        // the event handler.
        if (rankToDisplay == -1)
        {
            rankToDisplay = currentUserDetails.rankToDisplay_anim;
        }

        if (currentUserDetails.uID == UserProfile.uniqueId)
        {
            GetComponent<Image>().sprite = screenObj.UserContainerBG;
        }

        txt_rank.text = string.Format("{0}", rankToDisplay);

        if (rankToDisplay <= 3)
        {
            foreach (Transform trans in img_badge)
            {
                trans.gameObject.SetActive(false);
            }

            img_badge.transform.GetChild(rankToDisplay - 1).gameObject.SetActive(true);
            int tempRankColorIndex = rankToDisplay - 1;
            int tempFrameSpriteIndex = UserProfile.uniqueId == currentUserDetails.uID ? 4 : (rankToDisplay - 1);
            if (screenObj.lst_rankColor.Count > tempRankColorIndex)
            {
                txt_rank.color = screenObj.lst_rankColor[tempRankColorIndex];
            }

            if (screenObj.lst_userFrame.Count > tempFrameSpriteIndex)
            {
                img_frame.sprite = screenObj.lst_userFrame[tempFrameSpriteIndex];
            }

            if (screenObj.lst_scoreColor.Count > tempFrameSpriteIndex)
            {
                txt_score.color = screenObj.lst_scoreColor[tempFrameSpriteIndex];
            }
            if (screenObj.lst_scoreBG.Count > tempFrameSpriteIndex)
            {
                img_scoreBG.sprite = screenObj.lst_scoreBG[tempFrameSpriteIndex];
            }

            txt_userName.color = UserProfile.uniqueId == currentUserDetails.uID ? screenObj.currentUserName :screenObj.normalUserName;
        }
        else
        {
            foreach (Transform trans in img_badge)
            {
                trans.gameObject.SetActive(false);
            }

            txt_userName.color = UserProfile.uniqueId == currentUserDetails.uID ? screenObj.currentUserName :screenObj.normalUserName;

            if (screenObj.lst_rankColor.Count > 3)
            {
                txt_rank.color = screenObj.lst_rankColor[3];
            }

            txt_rank.resizeTextMaxSize = 30;
            int tempFrameSpriteIndex = UserProfile.uniqueId == currentUserDetails.uID ? 4 : 3;
            if (screenObj.lst_userFrame.Count > tempFrameSpriteIndex)
            {
                img_frame.sprite = screenObj.lst_userFrame[tempFrameSpriteIndex];
            }

            if (screenObj.lst_scoreColor.Count > tempFrameSpriteIndex)
            {
                txt_score.color = screenObj.lst_scoreColor[tempFrameSpriteIndex];
            }
            if (screenObj.lst_scoreBG.Count > tempFrameSpriteIndex)
            {
                img_scoreBG.sprite = screenObj.lst_scoreBG[tempFrameSpriteIndex];
            }
        }

        // A missing avatar id (0 or less) is replaced by a random one derived from the uID and
        // stored back into the details, so later repaints show the same avatar.
        if (currentUserDetails.avatarId <= 0)
        {
            currentUserDetails.avatarId = Singleton<DataBaseManager>.Instance.GetUserRandomAvatarId(currentUserDetails.uID);
        }

        // The local user's row reads UserProfile.avatarId rather than the stored entry, so a
        // just-changed avatar shows; if that id has no image, the sprite is left unchanged.
        if (UserProfile.uniqueId == currentUserDetails.uID)
        {
                 if (UserProfile.instance.AvatarDetails.lst_avatarImages.Find(o => o.avatarId == UserProfile.avatarId)!= null)
                 {
                     img_avatar.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages
                         .Find(o => o.avatarId == UserProfile.avatarId).avatarImage;
                 }
        }
        else
        {
            if (UserProfile.instance.AvatarDetails.lst_avatarImages.Find(o => o.avatarId == currentUserDetails.avatarId)!= null)
            {
                img_avatar.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages
                    .Find(o => o.avatarId == currentUserDetails.avatarId).avatarImage;
            }
            else
            {
                 img_avatar.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages
                     .Find(o => o.avatarId == Singleton<DataBaseManager>.Instance.GetUserRandomAvatarId(string.Empty))?.avatarImage;
            }
        }

        if (currentUserDetails.uID == UserProfile.uniqueId)
        {
            txt_userName.text = UserProfile.instance.GetUserName();
        }
        else if (!string.IsNullOrEmpty(currentUserDetails.userName) &&
                 currentUserDetails.userName == "Guest User")
        {
            txt_userName.text = UserProfile.instance.GetShortUniqueId(currentUserDetails.uID);
        }
        else
        {
            txt_userName.text = currentUserDetails.userName;
        }

        txt_score.text = string.Format("{0}", currentUserDetails.score);

        // Once the user has set an avatar (pref above 0), the edit marker is hidden and the Button
        // removed; this method never turns the marker on.
        if (PlayerPrefs.GetInt("setAvatarByUser", 0) > 0)
        { 
            img_frame.transform.Find("img-edit").gameObject.SetActive(false);
            if (GetComponent<Button>() != null)
            {
                Destroy(gameObject.GetComponent<Button>());
            }
        }
    }
}
