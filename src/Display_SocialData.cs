/*
 * Builds the friends leaderboard on a level-end or level-start screen from FacebookHelper's score
 * lists, and handles its connect, invite and send-life buttons. OnEnable resets the state for each
 * showing, subscribes to FacebookHelper's login, server-fetch and display events, and calls
 * Check_Display_Container. When the user is logged in, that schedules DisplayLeaderBoard_Data
 * after DisplayLeaderTime; it merges the score just played into the player's entry and hands off
 * to DisplayLeaderBoard_Data_1. DisplayLeaderBoard_Data_1 rebuilds the rows from the template and
 * then calls Fetch_Level_Data, which requests scores for two levels at most once per showing. The
 * button handlers store the pressed button or the index parsed from its name, then run the request
 * after a short Invoke delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
using Facebook.Unity;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class Display_SocialData : MonoBehaviour
{
    /// <summary>
    /// Shown only while the user is logged in; FacebookConnectContainer below is shown only while
    /// logged out, and every toggle sets the two as opposites.
    /// </summary>
    public GameObject FacebookFriendsListContainer;
    public GameObject FacebookConnectContainer;
    /// <summary>
    /// Level the leaderboard shows, read from UserProfile.CurrentLevel by SetScreenName on each
    /// enable.
    /// </summary>
    private int LevelNo;
	/// <summary>
	/// Score of the level just played, taken from GamePlay.instance in OnEnable, or 0 when there is
	/// no GamePlay; DisplayLeaderBoard_Data merges it into the player's entry.
	/// </summary>
	private int CurrentLevelScore;

    private List<FriendsData> lstFriendSort;
	/// <summary>
	/// Set once a display has been triggered by the OnFBDisplayScreen event or by Fetch_Level_Data,
	/// so HandleOnResponse redraws at most once per showing.
	/// </summary>
	private bool isRecordDisplay ;

	/// <summary>
	/// Either this flag or isLevelStart makes Fetch_Level_Data request friend scores; isFetchLevels
	/// starts at the next level, isLevelStart at the current one, and isLevelStart also schedules
	/// BragFriend in OnEnable.
	/// </summary>
	public bool isFetchLevels ;
	public bool isLevelStart;

    private string ScreenName;
    /// <summary>
    /// Lets only the first server-fetch response of a showing rebuild the list.
    /// </summary>
    private bool isResultGot;
    /// <summary>
    /// Parent of the leaderboard rows, which are cloned from FacebookFriendsPanelTemplate; its
    /// active children are destroyed before each rebuild.
    /// </summary>
    public Transform FacebookFriendsPanel;
    public Transform FacebookFriendsPanelTemplate;
    /// <summary>
    /// Delay before DisplayLeaderBoard_Data runs: OnEnable resets it to 0.01 s, and a successful
    /// login raises it to 3 s.
    /// </summary>
    private float DisplayLeaderTime = 0.01f; 
    /// <summary>
    /// Makes the two-level score request go out at most once per showing, whether it comes from
    /// Fetch_Level_Data or from the login path.
    /// </summary>
    private bool isFetchLevelCalled =  false;
    /// <summary>
    /// Index into lstInviteFriendData, parsed from the pressed invite button's name and read later
    /// by SendInvitation.
    /// </summary>
    private int InviteIndex = -1;
    public Sprite btnEnergyDisabled;
    /// <summary>
    /// Send-life button held from the tap, through the delayed SendLife call, until
    /// SendEnergy_Callback clears it.
    /// </summary>
    private Transform btnClicked;
	// Leader Boards Screen  Congratulations Hippo 
	public static Transform Particle_Left = null;
	public static Transform Particle_Right =  null;

    private IEnumerator RestData()
    {
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Derives the screen label from the GameObject's name; any name other than LevelFail or
    /// LevelComplete keeps "LevelChanges". Only LevelComplete looks up the two particle transforms,
    /// by fixed child paths.
    /// </summary>
    private void SetScreenName()
    {
        ScreenName = "LevelChanges";
        LevelNo = UserProfile.CurrentLevel;
		Particle_Left = null;
		Particle_Right =  null;
        if (transform.name.Equals("LevelFail"))
        {
            ScreenName = "LevelFailed";
        }
        else if (transform.name.Equals("LevelComplete"))
        {
			Particle_Left =  transform.Find("LevelComplete-Content/MainContent/Top-Panel/Hippo-Content/Image-HippoMask/level_complete_left").transform;
			Particle_Right =  transform.Find("LevelComplete-Content/MainContent/Top-Panel/Hippo-Content/Image-HippoMask/level_complete_right").transform;
            ScreenName = "LevelComplete";
        }
        // On a failed level, the server time update is sent only when the player already has an
        // entry for this level and its score is below 1; with no entry, nothing is sent.
        if (ScreenName.Equals("LevelFailed"))
        {
            int FriendDataIndex = FacebookHelper.instance.lstPlayingFriendLevelData.FindIndex(f => f.id == FacebookHelper.instance.MeId && f.level == LevelNo);
            if (FriendDataIndex > -1)
            {
                if (FacebookHelper.instance.lstPlayingFriendLevelData[FriendDataIndex].score < 1)
                {
                    ServerDataManager.instance.UpdateUserCurrentTime(LevelNo);
                }
            }
        }

    }

    // Use this for initialization
    void OnEnable()
    {
        // Resets the per-showing guards so that each new enable can draw the list and fetch scores
        // again.
        isFetchLevelCalled = false; ;
        DisplayLeaderTime = 0.01f;
        StartCoroutine(RestData());
        // Check_Display_Container runs before SetScreenName, but its draw is Invoked with a delay,
        // so it runs after OnEnable returns, when LevelNo holds this showing's level.
        Check_Display_Container();
        SetScreenName();
        FacebookConnectContainer.SetActive(!FacebookHelper.instance.isUserLoggedIn());
        FacebookFriendsListContainer.SetActive(FacebookHelper.instance.isUserLoggedIn());
        // The handlers added here are removed in OnDisable; every enable needs its matching
        // disable, or a handler would be subscribed twice.
        FacebookHelper.OnFBLoginResponse += HandleOnFBLoginResponse;
        FacebookHelper.OnServerFatchResponse += HandleOnServerFatchResponse;
        FacebookHelper.OnFBDisplayScreen += HandleOnResponse;
        // Hides the coins badge on the connect button once the IsFirstTimeLoggedIn preference is
        // 1.
        if (PlayerPrefs.GetInt("IsFirstTimeLoggedIn", 0) == 1)
        {
            FacebookConnectContainer.transform.Find("FriendList-Content/btn-connect/data-coins").gameObject.SetActive(false);
        }

        isRecordDisplay = false;
        if (GamePlay.instance)
        {
            CurrentLevelScore = GamePlay.instance.levelScore;
        }
        else
        {
            CurrentLevelScore = 0;
        }

        if (lstFriendSort != null)
        {
            lstFriendSort.Clear();
            lstFriendSort = null;
        }

        // Only active rows are destroyed, and Destroy takes effect at the end of the frame, so the
        // old rows stay until then.
        foreach (Transform child in FacebookFriendsPanel)
        {
            if (child.gameObject.activeInHierarchy)
            {
                Destroy(child.gameObject);
            }
        }

        isResultGot = false;
        // On the level-start screen, the brag check runs 2 s after enabling.
        if (isLevelStart)
        {
            Invoke("BragFriend", 2f);
        }
    }

    /// <summary>
    /// Login result handler: shows the particles again and re-toggles the containers. When logged
    /// in, it sets a 3 s draw delay, marks the fetch as done, requests the current and next level
    /// after 2 s, and replays the DOTween animations with ids "1" and "0".
    /// </summary>
    private void HandleOnFBLoginResponse()
    {
		if(Particle_Left != null)
		{
		Particle_Left.gameObject.SetActive(true);

		}
		if(Particle_Right != null)
		{
		Particle_Right.gameObject.SetActive(true);
	
		}

        FacebookConnectContainer.SetActive(!FacebookHelper.instance.isUserLoggedIn());
        FacebookFriendsListContainer.SetActive(FacebookHelper.instance.isUserLoggedIn());
        if (FacebookHelper.instance.isUserLoggedIn())
        {
            DisplayLeaderTime = 3f;
            isFetchLevelCalled = true;
            Invoke("FB_LoginFetch_Level_Data", 2f); // Here Fetch the next 2 friends levels data 
            FBLoginSuccessfully();
            FacebookConnectContainer.GetComponent<DOTweenAnimation>().DORestartById("1");
            FacebookFriendsListContainer.GetComponent<DOTweenAnimation>().DORestartById("0");
        }
        else
        {
            // Still logged out, so the connect content that OnConnectButtonPressed hid is shown
            // again.
            FacebookConnectContainer.transform.Find("FriendList-Content").gameObject.SetActive(true);
        }
        if (PlayerPrefs.GetInt("IsFirstTimeLoggedIn", 0) == 1)
        {
            FacebookConnectContainer.transform.Find("FriendList-Content/btn-connect/data-coins").gameObject.SetActive(false);
        }
    }

    private void HandleOnResponse()
    {
        // Redraws on the display event only when logged in and no display has been triggered yet
        // in this showing.
        if (FacebookHelper.instance.isUserLoggedIn() && isRecordDisplay == false)
        {
            isRecordDisplay = true;
            Check_Display_Container();
        }
    }

    private void FBLoginSuccessfully()
    { 
    }

    private void HandleOnServerFatchResponse()
    {
        if (!isResultGot)
        {
            isResultGot = true;
            DisplayLeaderBoard_Data_1();
        }
    }

    /// <summary>
    /// Logged out: shows the connect container with its content. Logged in: shows the friends
    /// container and schedules the leaderboard draw after DisplayLeaderTime (0.01 s normally, 3 s
    /// after a login).
    /// </summary>
    void Check_Display_Container()
    {
        bool isLogged = false;
        if (FacebookHelper.instance.isUserLoggedIn())
        {
            isLogged = true;
        }
        FacebookConnectContainer.SetActive(!isLogged);
        FacebookConnectContainer.transform.Find("FriendList-Content").gameObject.SetActive(true);
        FacebookFriendsListContainer.SetActive(isLogged);
        if (isLogged)
        {
            Invoke("DisplayLeaderBoard_Data", DisplayLeaderTime);
        }
        Remove_All_Object();
    }

    void OnDisable()
    {
		// Unsubscribing mirrors OnEnable, so a disabled screen no longer reacts to FacebookHelper
		// events.
		FacebookHelper.OnFBLoginResponse -= HandleOnFBLoginResponse;
		FacebookHelper.OnServerFatchResponse -= HandleOnServerFatchResponse;
		FacebookHelper.OnFBDisplayScreen -= HandleOnResponse;
        Remove_All_Object();
		Particle_Left =  null;
		Particle_Right =  null;
    }

    private void StartLoadingIndicator()
    {
    }

    private IEnumerator StartThresholdTimer()
    {
        // Measures 10 s in real time, which Time.timeScale does not affect, by polling once per
        // frame, then calls StopLoadingIndicator.
        float pauseTime = Time.realtimeSinceStartup + 10;
        while (Time.realtimeSinceStartup < pauseTime)
            yield return 0;
        StopLoadingIndicator();
    }

    private void StopLoadingIndicator()
    {
    }

    private void Remove_All_Object()
    {
       
    }

    #region "Facebook Button Press Operators"

    // Connect Button Action
    public void OnConnectButtonPressed(Button thisbtn)
    {
        // canInput gates taps, and input is then disabled for 0.5 s so that one tap is handled
        // only once.
        if (InputController.canInput)
        {
			if(Particle_Left != null)
			{
				Particle_Left.gameObject.SetActive(false);
				
			}
			if(Particle_Right != null)
			{
				Particle_Right.gameObject.SetActive(false);
			}
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(thisbtn, true);
            // Both branches open the Facebook-Connection screen; without internet it opens with
            // isConnectionFailed set.
            if (GameUIController.instance.isInternetAvailable())
            {
                FacebookConnectContainer.transform.Find("FriendList-Content").gameObject.SetActive(false);
                StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1f, false);
            }
            else
            {
                GameObject _obj = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1f, false);
                _obj.GetComponent<LoginToFacebook>().isConnectionFailed = true;
            }
        }
    }


    // Invite Friends Button Action
    public void OnInviteButtonPressed(Button thisbtn)
    {
        if (InputController.canInput)
        {
			if(Particle_Left != null)
			{
				Particle_Left.gameObject.SetActive(false);
				
			}
			if(Particle_Right != null)
			{
				Particle_Right.gameObject.SetActive(false);
			}
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(thisbtn, true);
            if (GameUIController.instance.isInternetAvailable())
            {
                // With internet, logged-in users get the invite screen and logged-out users get
                // the connection screen.
                if (FacebookHelper.instance.isUserLoggedIn())
                {
                    StackManager.instance.SpawnUIScreen("Facebook-InviteFriends", false, 1f, false);
                }
                else
                {
                    StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1f, false);
                }
            }
            else
            {
                GameObject _obj = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1f, false);
                _obj.GetComponent<LoginToFacebook>().isConnectionFailed = true;
            }
        }
    }


    void Login_Callback(bool isresult)
    {
       
    }



    // Send Life Button Action
    public void OnSendEnergyButtonPressed(Button thisbtn)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(1f);
            GameUIController.instance.OnButtonTap(thisbtn, true);
            if (GameUIController.instance.isInternetAvailable())
            {
                // Stores the button so that SendLife can read the friend index from its name; the
                // request follows 0.5 s later.
                btnClicked = thisbtn.transform;
                Invoke("SendLife", 0.5f);
            }
            else
            {
                GameObject _obj = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1f, false);
                _obj.GetComponent<LoginToFacebook>().isConnectionFailed = true;
            }
        }

    }

    public void SendLife()
    {
        StartLoadingIndicator();
        string cap = "Send Life!";
        string msg = FacebookHelper.instance.MeName + " sent you a life in Christmas Cookie!";
        // DisplayLeaderBoard_Data_1 names these buttons "btn_sendlife_" plus an index, so
        // Split('_')[2] is the lstServerFriendData index: for example, "btn_sendlife_4" gives 4.
        int btnIndex = int.Parse(btnClicked.name.Split('_')[2]);
        string toId = FacebookHelper.instance.lstServerFriendData[btnIndex].id;
        FacebookHelper.instance.SendAppRequest(cap, msg, "send_life", toId, SendEnergy_Callback);
    }
    // Send Life CallBack
    private void SendEnergy_Callback(bool isSent, List<object> toId)
    {
        StopLoadingIndicator();
        // Only a sent request disables the button and swaps its sprite to btnEnergyDisabled;
        // either way, the stored button is released.
        if (isSent)
        {
            btnClicked.GetComponent<Button>().interactable = false;
            btnClicked.GetComponent<Image>().sprite = btnEnergyDisabled;
        }
        btnClicked = null;
    }



    // Invite Button Action On LeaderBoards
    public void OnInviteButtonClicked(Button thisbtn)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(1f);
            GameUIController.instance.OnButtonTap(thisbtn, true);
            if (GameUIController.instance.isInternetAvailable())
            {
                // Invite buttons are named "Invite_" plus an index into lstInviteFriendData, so
                // "Invite_3" gives 3; the request follows 0.3 s later.
                InviteIndex = int.Parse(thisbtn.name.Split('_')[1]);
                Invoke("SendInvitation", 0.3f);
            }
            else
            {
                GameObject _obj = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1f, false);
                _obj.GetComponent<LoginToFacebook>().isConnectionFailed = true;
            }
        }
    }

    private void SendInvitation()
    {
        string cap = "Invite Friends!";
        // The message uses only the first word of the player's name.
        string msg = FacebookHelper.instance.MeName.Split(' ')[0] + " has invited you to play Christmas Cookie!";
        FacebookHelper.instance.SendAppRequest(cap, msg, "invite", FacebookHelper.instance.lstInviteFriendData[InviteIndex].id, OnSuccessfulSent);
    }


    // Invite CallBack
    private void OnSuccessfulSent(bool isRequestSent, List<object> lstFriendIds)
    {
    }

    #endregion


    /// <summary>
    /// Reconciles the player's stored score for LevelNo before drawing, so their row shows the
    /// better of the known scores.
    /// </summary>
    private void DisplayLeaderBoard_Data()
    {
        FacebookHelper.instance.Check_Level_User_Score(LevelNo);

        // An entry for this level with the id "1111111" is folded into the player's own entry: its
        // score replaces the player's score when it is higher.
        int NullFriendDataIndex = FacebookHelper.instance.lstPlayingFriendLevelData.FindIndex(f => f.id == "1111111" && f.level == LevelNo);
        if (NullFriendDataIndex > -1)
        {
            // When the player's own id is "1111111", nothing is merged and the entry is only
            // removed.
            if (FacebookHelper.instance.MeId != "1111111")
            {
                int FriendDataIndex = FacebookHelper.instance.lstPlayingFriendLevelData.FindIndex(f => f.id == FacebookHelper.instance.MeId && f.level == LevelNo);
                if (FriendDataIndex > -1)
                {
                    int fisrtData = FacebookHelper.instance.lstPlayingFriendLevelData[FriendDataIndex].score;
                    int sdata = FacebookHelper.instance.lstPlayingFriendLevelData[NullFriendDataIndex].score;
                    if (sdata > fisrtData)
                    {
                        FacebookHelper.instance.lstPlayingFriendLevelData[FriendDataIndex].score = sdata;
                    }
                }
            }
            // The entry is removed whether or not the merge ran, so it never appears as a row.
            FacebookHelper.instance.lstPlayingFriendLevelData.RemoveAt(NullFriendDataIndex);
        }
        else
        {
            // Without such an entry, the score just played is merged instead: a stored 1200 with a
            // CurrentLevelScore of 1500 becomes 1500, while a CurrentLevelScore of 0 never lowers
            // it.
            if (FacebookHelper.instance.MeId != "1111111")
            {
                int FriendDataIndex = FacebookHelper.instance.lstPlayingFriendLevelData.FindIndex(f => f.id == FacebookHelper.instance.MeId && f.level == LevelNo);
                if (FriendDataIndex > -1)
                {
                    int fisrtData = FacebookHelper.instance.lstPlayingFriendLevelData[FriendDataIndex].score;
                    
                    int sdata = CurrentLevelScore;
                    if (sdata > fisrtData)
                    {
                        FacebookHelper.instance.lstPlayingFriendLevelData[FriendDataIndex].score = sdata;
                    }
                }
            }
        }

        DisplayLeaderBoard_Data_1();
    }

    /// <summary>
    /// Clears the active rows and rebuilds them for LevelNo, then calls Fetch_Level_Data. The
    /// server-fetch event also calls this directly, without the merge step.
    /// </summary>
    public void DisplayLeaderBoard_Data_1()
    {
        foreach (Transform child in FacebookFriendsPanel)
        {
            if (child.gameObject.activeInHierarchy)
            {
                Destroy(child.gameObject);
            }
        }

        // Sorts this level's entries from highest score to lowest; OrderByDescending is a stable
        // sort, so equal scores keep their list order.
        List<FacebookHelper.PlayingFriendsLevelData> levelScoreData =
            FacebookHelper.instance.lstPlayingFriendLevelData.FindAll(f => f.level == LevelNo).OrderByDescending(data => data.score).ToList();

        // Keeps only the top 25 scores.
        if (levelScoreData.Count > 25)
        {
            levelScoreData.RemoveRange(25, levelScoreData.Count - 25);
        }
        // LeaderBoardRank counts only rows matched to a server friend, while count numbers every
        // row created, so the two diverge when a score's id has no server friend.
        int LeaderBoardRank = 1;
        int count = 1;
        // Two or more scores draw a ranked list; zero or one score draws a single row followed by
        // the invitable friends.
        if (levelScoreData.Count > 1)
        {
            foreach (FacebookHelper.PlayingFriendsLevelData result in levelScoreData)
            {
                Transform lineItem = (Transform)Instantiate(FacebookFriendsPanelTemplate);
                lineItem.SetParent(FacebookFriendsPanel);
                lineItem.name = "leaderboard_" + count;
                lineItem.localScale = Vector3.one;
                lineItem.gameObject.SetActive(true);
                count++;
                // A score whose id is not in lstServerFriendData still gets an active row, but it
                // keeps the template's content and uses no rank.
                int UserIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == result.id);
                if (UserIndex > -1)
                {
                    FacebookHelper.ServerFriendsData fuser = FacebookHelper.instance.lstServerFriendData[UserIndex];
                    // Uses the cached sprite when it is loaded; otherwise, a FacebookImageUpdator
                    // is added to the picture and given the friend's id.
                    if (fuser.isImageLoaded)
                    {
                        lineItem.Find("Image-Profilepic").GetComponent<Image>().sprite = fuser.photoTexture;
                    }
                    else
                    {
                        lineItem.Find("Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = fuser.id;
                    }

                    // The send-life button shows only on other friends' rows and is greyed out
                    // when canSendLife is false; the player's own row gets the crown only when it
                    // ranks first with a positive score.
                    lineItem.Find("btn-Energy").gameObject.SetActive(false);
                    if (fuser.id != FacebookHelper.instance.MeId)
                    {
                        lineItem.Find("btn-Energy").gameObject.SetActive(true);
                        if (fuser.canSendLife == false)
                        {
                            lineItem.Find("btn-Energy").GetComponent<Button>().interactable = false;
                            lineItem.Find("btn-Energy").GetComponent<Image>().sprite = btnEnergyDisabled;
                        }
                    }
                    else
                    {
                        if (LeaderBoardRank == 1)
                        {
                           if(result.score > 0)
						   lineItem.Find("crown").gameObject.SetActive(true);
                        }
                    }

                    // The renamed button carries the lstServerFriendData index that SendLife reads
                    // back.
                    lineItem.Find("btn-Energy").name = "btn_sendlife_" + UserIndex;
                    // The shown name is the first word, unescaped, and cut to 9 characters plus
                    // ".." when it is longer than 10: "Alexandrina" (11 characters) becomes
                    // "Alexandri..".
                    string nameuser = fuser.name.Split(' ')[0];
                    nameuser = Regex.Unescape(nameuser);
                    if (nameuser.Length > 10)
                    {
                        nameuser = nameuser.Substring(0, 9) + "..";
                    }

                  

                    lineItem.Find("name").GetComponent<Text>().text = nameuser;
                    // Scores of zero or below show as "0".
                    if (result.score > 0)
                    {
                        lineItem.Find("score").GetComponent<Text>().text = result.score.ToString();
                    }
                    else
                    {
                        lineItem.Find("score").GetComponent<Text>().text = "0";
                    }

                    lineItem.Find("rank").gameObject.SetActive(true);
                    lineItem.Find("rank").GetComponent<Text>().text = LeaderBoardRank.ToString();
                    LeaderBoardRank++;
                }
            }
        }
        else
        {
            // Level Score With Only 1 FriendData
            Transform lineItem = (Transform)Instantiate(FacebookFriendsPanelTemplate);
            // This row is created even when the level has no scores, in which case it keeps the
            // template's content.
            lineItem.SetParent(FacebookFriendsPanel);
            lineItem.name = "leaderboard_" + count;
            lineItem.localScale = Vector3.one;
            lineItem.gameObject.SetActive(true);


            if (levelScoreData.Count > 0)
            {
                int UserIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == levelScoreData[0].id);
                if (UserIndex > -1)
                {
                    FacebookHelper.ServerFriendsData fuser = FacebookHelper.instance.lstServerFriendData[UserIndex];
                    if (fuser.isImageLoaded)
                    {
                        lineItem.Find("Image-Profilepic").GetComponent<Image>().sprite = fuser.photoTexture;
                    }
                    else
                    {
                        lineItem.Find("Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = fuser.id;
                    }

                    lineItem.Find("btn-Energy").gameObject.SetActive(false);
                    if (fuser.id != FacebookHelper.instance.MeId)
                    {
                        lineItem.Find("btn-Energy").gameObject.SetActive(true);
                        if (fuser.canSendLife == false)
                        {
                            lineItem.Find("btn-Energy").GetComponent<Button>().interactable = false;
                            lineItem.Find("btn-Energy").GetComponent<Image>().sprite = btnEnergyDisabled;
                        }
                    }
                    else
                    {
                        // LeaderBoardRank is still 1 here, so the player's single row gets the
                        // crown whenever its score is positive.
                        if (LeaderBoardRank == 1)
                        {
							if(levelScoreData[0].score > 0)
						lineItem.Find("crown").gameObject.SetActive(true);
                        }
                    }

                    lineItem.Find("btn-Energy").name = "btn_sendlife_" + UserIndex;

                    string nameuser = fuser.name.Split(' ')[0];
                    nameuser = Regex.Unescape(nameuser);
                    if (nameuser.Length > 10)
                    {
                        nameuser = nameuser.Substring(0, 9) + "..";
                    }

                    lineItem.Find("name").GetComponent<Text>().text = nameuser;
                    if (levelScoreData[0].score > 0)
                    {
                        lineItem.Find("score").GetComponent<Text>().text = levelScoreData[0].score.ToString();
                    }
                    else
                    {
                        lineItem.Find("score").GetComponent<Text>().text = "0";
                    }

                    lineItem.Find("rank").gameObject.SetActive(true);
                    lineItem.Find("rank").GetComponent<Text>().text = LeaderBoardRank.ToString();
                    LeaderBoardRank++;
                }
            }


            // Every invitable friend then gets a row with an invite button; a name already added
            // is skipped, so two friends who share a name appear once.
            List<string> lstNamesAdded = new List<string>();
            foreach (FacebookHelper.InviteFriendsData result in FacebookHelper.instance.lstInviteFriendData)
            {
                Transform lineItem1 = (Transform)Instantiate(FacebookFriendsPanelTemplate);
                lineItem1.SetParent(FacebookFriendsPanel);
                lineItem1.name = "leaderboard_" + count;
                lineItem1.localScale = Vector3.one;
                lineItem1.gameObject.SetActive(true);
                // FindIndex returns the first entry with this id, so a repeated id points its
                // button at that first entry.
                int g = FacebookHelper.instance.lstInviteFriendData.FindIndex(f => f.id == result.id);
                if (g > -1)
                {
                    if (lstNamesAdded.Count == 0 || lstNamesAdded.Contains(result.name) == false)
                    {
                        lstNamesAdded.Add(result.name);
                        // count advances only for invite rows that stay.
                        count++;
                        if (result.isImageDownloaded)
                        {
                            lineItem1.Find("Image-Profilepic").GetComponent<Image>().sprite = result.sprite;
                        }
                        else
                        {
                            lineItem1.Find("Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = result.id;
                        }

                        lineItem1.Find("btn-Energy").gameObject.SetActive(false);
                        lineItem1.Find("btn-invite").gameObject.SetActive(true);
                        // The index in the name is read back by OnInviteButtonClicked.
                        lineItem1.Find("btn-invite").name = "Invite_" + g;

                        string nameuser = result.name.Split(' ')[0];
                        nameuser = Regex.Unescape(nameuser);
                        if (nameuser.Length > 10)
                        {
                            nameuser = nameuser.Substring(0, 9) + "..";
                        }

                        lineItem1.Find("invite-name").GetComponent<Text>().text = nameuser;
                        lineItem1.Find("invite-name").gameObject.SetActive(true);


                        // Invite rows hide rank, score and the leaderboard name, and show
                        // invite-name instead.
                        lineItem1.Find("rank").gameObject.SetActive(false);
                        lineItem1.Find("score").gameObject.SetActive(false);
                        lineItem1.Find("name").gameObject.SetActive(false);

                    }
                    else
                    {
                        // A row for a skipped name is destroyed right after it is created.
                        Destroy(lineItem1.gameObject);
                    }
                }
                else
                {
                    Destroy(lineItem1.gameObject);
                }
            }
            lstNamesAdded = null;
        }
        // Drawing is followed by the once-per-showing request for more level scores.
        Fetch_Level_Data();
    }

    /// <summary>
    /// Runs at most once per showing, and only on screens flagged isFetchLevels or isLevelStart. It
    /// requests two consecutive levels: with CurrentLevel 7, isFetchLevels asks for "8" and "9",
    /// and isLevelStart alone asks for "7" and "8".
    /// </summary>
    void Fetch_Level_Data()
    {
        if (isFetchLevelCalled == false)
        {
            if (isFetchLevels || isLevelStart)
            {
                /*
                 * We fetch Next Level Data 
                 *  
                 */
                isFetchLevelCalled = true;
                // This local LevelNo hides the field, so the level the leaderboard shows does not
                // change.
                int LevelNo = 1;
                // Setting isRecordDisplay stops a later display event from redrawing in this
                // showing.
                isRecordDisplay = true;

                if (isFetchLevels)
                {
                    LevelNo = UserProfile.CurrentLevel + 1;
                }
                else if (isLevelStart)
                {
                    LevelNo = UserProfile.CurrentLevel;
                }
                List<string> Levels = new List<string>();
                Levels.Add(LevelNo.ToString());
                Levels.Add((LevelNo + 1).ToString());
                FacebookHelper.instance.GetFriendsSingleLevelData(Levels);
            }
        }
    }

    /// <summary>
    /// Runs 2 s after a successful login, records the isFetchFirstTime preference, and requests the
    /// current and next level: level 7 gives "7" and "8".
    /// </summary>
    void FB_LoginFetch_Level_Data()
    {
        PlayerPrefs.SetInt("isFetchFirstTime", 1);
        int LevelNo = UserProfile.CurrentLevel;
        List<string> Levels = new List<string>();
        Levels.Add(LevelNo.ToString());
        Levels.Add((LevelNo + 1).ToString());
        FacebookHelper.instance.GetFriendsSingleLevelData(Levels);
    }

    void ShowInvitableFriends()
    { 
        
    }

    /// <summary>
    /// Offers the ahead-of-friends screen at most once per level. The offer needs the player in
    /// lstServerFriendData, internet, a LevelNo above the stored BragLevel, a login, LevelNo at
    /// least LastUnlockLevel minus 1, and AllowBrag equal to 0.
    /// </summary>
    public void BragFriend()
    {
        int indexuserid =FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == FacebookHelper.instance.MeId);
        if (indexuserid > -1 &&
            UserProfile.instance.isInternetAvailable() &&
            (LevelNo > PlayerPrefs.GetInt("BragLevel", 0)))
        {
            
            // For example, a LastUnlockLevel of 10 gives 9, so LevelNo 9 or higher passes.
            int LastLevel = FacebookHelper.instance.lstServerFriendData[indexuserid].LastUnlockLevel - 1;
            if (FacebookHelper.instance.isUserLoggedIn() && (LevelNo >= LastLevel) && PlayerPrefs.GetInt("AllowBrag", 0) == 0)
            {

                // With only the player in the list, NumberOfBrag becomes 0 and nothing is shown.
                if (FacebookHelper.instance.lstServerFriendData.Count > 1)
                {
                    // Friends at or past LevelNo decide the outcome: with none, NumberOfBrag
                    // becomes 1; with some, it resets to 0, and the screen opens only if a
                    // friend's LastUnlockLevel equals LevelNo exactly.
                    List<FacebookHelper.ServerFriendsData> aheadFriends =
                        FacebookHelper.instance.lstServerFriendData.FindAll(data => data.LastUnlockLevel >= LevelNo && data.id != FacebookHelper.instance.MeId);

                    if (aheadFriends.Count > 0)
                    {
                        PlayerPrefs.SetInt("NumberOfBrag", 0);
                        List<FacebookHelper.ServerFriendsData> aheadFriends1 =
                        FacebookHelper.instance.lstServerFriendData.FindAll(data1 => data1.LastUnlockLevel == LevelNo && data1.id != FacebookHelper.instance.MeId);

                        if (aheadFriends1.Count > 0)
                        {
                            GameObject _obj = StackManager.instance.SpawnUIScreen("Facebook-AheadOfFriends", false);
                            _obj.GetComponent<FB_AheadFriend>().AhedadFriend(LevelNo,false);
                            // Storing BragLevel blocks any further offer until a higher level is
                            // reached.
                            PlayerPrefs.SetInt("BragLevel", LevelNo);
							if(Particle_Left != null)
							{
								Particle_Left.gameObject.SetActive(false);
								
							}
							if(Particle_Right != null)
							{
								Particle_Right.gameObject.SetActive(false);
							}
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetInt("NumberOfBrag", 1);
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("NumberOfBrag", 0);
                }
            } 
        }
    }

    /// <summary>
    /// Plain holder of a friend's index, uid, name, image flag and photo; lstFriendSort is declared
    /// with this type.
    /// </summary>
    public class FriendsData
    {
        public int Index;
        public string friendUid;
        public string friendName;
        public bool isImageDownload;
        public Texture2D UserPhoto;

        public FriendsData(int index, string uid, string fname, bool isimagedownload, Texture2D userphoto)
        {
            Index = index;
            friendUid = uid;
            friendName = fname;
            isImageDownload = isimagedownload;
            UserPhoto  = userphoto;
        }
    }
}
