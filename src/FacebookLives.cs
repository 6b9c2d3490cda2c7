/*
 * Shows a life-request screen with two friend tabs and sends "ask_life" app requests to the ticked
 * friends. One panel lists server friends followed by invitable friends; the other lists server
 * friends only. Each panel's rows carry a "_N" suffix that indexes a parallel record list, and
 * currentActiveTab decides which panel and list the toggle, select-all and accept handlers use.
 * Both panels are filled once in Start. Accept queues the active tab's selected records, which
 * SendLifeRequest, Fb_InviteFriend and OnSuccessfulSent send in batches through delayed Invoke
 * calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;

public class FacebookLives : MonoBehaviour 
{
    public Transform AllFriendsDataPanel;
    public Transform AllFriendDataPanelTemplate;

    public Transform PlayingFriendsDataPanel;
    public Transform PlayingFriendDataPanelTemplate;

    public Toggle ToggleSelectAll;

    /// <summary>
    /// Besides styling the tab buttons, the active sprite's name marks which tab is shown. The tab
    /// handlers compare a button's sprite name with it to decide whether to switch.
    /// </summary>
    public Sprite ActiveTabSprite;
    public Sprite NormalTabSprite;

    public Color ActiveTabFontColor;
    public Color NormalTabFontColor;
    
    public Button BtnAllFriendsTab;
    public Button BtnPlayingFriendsTab;

    /// <summary>
    /// Picks which record list the toggle handlers and the accept button use; it starts on the
    /// all-friends tab and keeps the shown tab across enables.
    /// </summary>
    Transform currentActiveTab;
    /// <summary>
    /// Selection record for one row. Index equals the row's "_N" suffix within its own panel, and
    /// Status holds a FacebookConstants.FriendStatus value as int.
    /// </summary>
    public class FriendsData
    {
        public int Status;
        public int Index;
        public string friendUid;
        public string friendName;
        public FriendsData(int status, int index, string uid, string fname)
        {
            Status = status;
            Index = index;
            friendUid = uid;
            friendName = fname;
        }
    }
    
    /// <summary>
    /// Records for the all-friends panel: server friends first, then invitable friends numbered on
    /// from where the server friends stop.
    /// </summary>
    List<FriendsData> lstAllFriendsData = new List<FriendsData>();
    /// <summary>
    /// Records for the playing-friends panel, numbered from 0 on their own counter.
    /// </summary>
    List<FriendsData> lstPlayingFriendsData = new List<FriendsData>();
    /// <summary>
    /// Queue of selected records waiting to be sent. Batches are removed from its front, and once
    /// it is empty SendLifeRequest does nothing, which ends the chain.
    /// </summary>
    List<FriendsData> lstSendFriendData = new List<FriendsData>();

    void OnEnable()
    {
        if (currentActiveTab == null)
            currentActiveTab = AllFriendsDataPanel;
    }
    // Use this for initialization
    void Start()
    {
        // Both panels are built only here, and their record lists are never cleared, so they hold
        // the helper's data as it stood when Start ran.
        OnInvitableFriendsListReceivedEvent();
        OnPlayingFriendsListReceivedEvent();
    }

    void OnDisable()
    {
       
    }


    public void OnFriendSelectStateChanged(Toggle selectedToggle)
    {

        if (LannoLin.Controllers.InputController.canInput)
        {
            LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
            LannoLin.Controllers.GameUIController.instance.OnButtonTap(null, true);
            // The index comes from the parent row's name ("Row_5" gives 5). It is applied to the
            // active tab's list, since only that tab's rows are shown.
            int index = int.Parse(selectedToggle.transform.parent.name.Split('_')[1]);

            if (currentActiveTab == AllFriendsDataPanel)
            {
                lstAllFriendsData[index].Status = selectedToggle.isOn ? (int)FacebookConstants.FriendStatus.SELEECTED : (int)FacebookConstants.FriendStatus.UNSELEECTED;
            }
            else
            {
                lstPlayingFriendsData[index].Status = selectedToggle.isOn ? (int)FacebookConstants.FriendStatus.SELEECTED : (int)FacebookConstants.FriendStatus.UNSELEECTED;
            }

            // Unticking a row clears select-all. Ticking one turns select-all on only when every
            // active row of the current tab, checked through its "Toggle-select" child, is on.
            if (!selectedToggle.isOn)
            {
                ToggleSelectAll.isOn = false;
            }
            else
            {
                bool isToSelectAll = true;
                Toggle lsttoggleSelect;
                foreach (Transform obj in currentActiveTab)
                {
                    if (obj.gameObject.activeSelf)
                    {
                        lsttoggleSelect = obj.Find("Toggle-select").GetComponent<Toggle>();
                        if (!lsttoggleSelect.isOn)
                        {
                            isToSelectAll = false;
                        }
                    }
                }
                if (isToSelectAll)
                {
                    ToggleSelectAll.isOn = true;
                }
            }
        }
    }
    public void OnSelectAllButtonPressed(bool state)
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
            LannoLin.Controllers.GameUIController.instance.OnButtonTap(null, true);
            // The state is applied to every active row of the current tab and its record; the
            // other tab's rows and records are left as they were.
            foreach (Transform item in currentActiveTab)
            {
                if (item.gameObject.activeSelf)
                {
                    Toggle tgle = item.Find("Toggle-select").GetComponent<Toggle>();
                    tgle.isOn = state;
                    int index = int.Parse(item.name.Split('_')[1]);
                    if (currentActiveTab == AllFriendsDataPanel)
                    {
                        lstAllFriendsData[index].Status = tgle.isOn ? (int)FacebookConstants.FriendStatus.SELEECTED : (int)FacebookConstants.FriendStatus.UNSELEECTED;
                    }
                    else
                    {
                        lstPlayingFriendsData[index].Status = tgle.isOn ? (int)FacebookConstants.FriendStatus.SELEECTED : (int)FacebookConstants.FriendStatus.UNSELEECTED;
                    }                    
                }
            }
        }
    }

    void OnInvitableFriendsListReceivedEvent()
    {
        int count = 0;

        // First pass: server friends other than the viewer, each added as an already selected
        // record.
        foreach (FacebookHelper.ServerFriendsData item in FacebookHelper.instance.lstServerFriendData)
        {
            if (PlayingFriendDataPanelTemplate != null && item.id != FacebookHelper.instance.MeId)
            {
                Transform trans = GameObject.Instantiate(AllFriendDataPanelTemplate);
                trans.SetParent(AllFriendsDataPanel);
                trans.localScale = Vector3.one;
                trans.transform.Find("Text-name").GetComponent<Text>().text = item.name;
                // Instantiate appends "(Clone)", so "Row(Clone)_2" is trimmed to "Row_2". count
                // carries on into the second loop, so after three server friends the first
                // invitable friend becomes "Row_3".
                trans.name = (trans.name + "_" + count).Replace("(Clone)", string.Empty);

                int currentIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == item.id);
                // The profile picture is set only when the helper marks the server friend's image
                // as loaded; otherwise the template's image stays.
                if (currentIndex > -1 && FacebookHelper.instance.lstServerFriendData[currentIndex].isImageLoaded)
                {
                    trans.transform.Find("Friend-image/Image-Frame/Image-Profilepic").GetComponent<Image>().sprite = FacebookHelper.instance.lstServerFriendData[currentIndex].photoTexture;
                }
                trans.gameObject.SetActive(true);
                
                lstAllFriendsData.Add(new FriendsData((int)FacebookConstants.FriendStatus.SELEECTED, count, item.id, item.name));
                count++;
            }
        }
        // Second pass: invitable friends, with no check against the viewer's id. The loop stops at
        // the first item if the all-friends template is missing.
        foreach (FacebookHelper.InviteFriendsData item in FacebookHelper.instance.lstInviteFriendData)
        {
            if (AllFriendDataPanelTemplate != null)
            {
                Transform trans = GameObject.Instantiate(AllFriendDataPanelTemplate);
                trans.SetParent(AllFriendsDataPanel);
                trans.localScale = Vector3.one;
                trans.name = (trans.name + "_" + count).Replace("(Clone)", string.Empty);
                // Invitable names go through Regex.Unescape before display, which turns escape
                // sequences in the text into the characters they stand for.
                trans.transform.Find("Text-name").GetComponent<Text>().text = System.Text.RegularExpressions.Regex.Unescape(item.name);
                trans.gameObject.SetActive(true);

                int currentIndex = FacebookHelper.instance.lstInviteFriendData.FindIndex(f => f.id == item.id);
                if (currentIndex > -1 && FacebookHelper.instance.lstInviteFriendData[currentIndex].isImageDownloaded)
                {
                    trans.transform.Find("Friend-image/Image-Frame/Image-Profilepic").GetComponent<Image>().sprite = FacebookHelper.instance.lstInviteFriendData[currentIndex].sprite;
                }
                lstAllFriendsData.Add(new FriendsData((int)FacebookConstants.FriendStatus.SELEECTED, count, item.id, item.name));
                count++;
            }
            else
            {
                break;
            }
        }
    }

    void OnPlayingFriendsListReceivedEvent()
    {
        // Uses its own counter starting at 0, so suffixes in this panel index
        // lstPlayingFriendsData only.
        int count = 0;
        foreach (FacebookHelper.ServerFriendsData item in FacebookHelper.instance.lstServerFriendData)
        {
            if (PlayingFriendDataPanelTemplate != null && item.id != FacebookHelper.instance.MeId)
            {
                Transform trans = GameObject.Instantiate(PlayingFriendDataPanelTemplate);
                trans.SetParent(PlayingFriendsDataPanel);
                trans.localScale = Vector3.one;

                trans.Find("Text-name").GetComponent<Text>().text = System.Text.RegularExpressions.Regex.Unescape(item.name);
                trans.name = (trans.name + "_" + count).Replace("(Clone)", string.Empty);

                int currentIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == item.id);
                if (currentIndex > -1 && FacebookHelper.instance.lstServerFriendData[currentIndex].isImageLoaded)
                {
                    trans.transform.Find("Friend-image/Image-Frame/Image-Profilepic").GetComponent<Image>().sprite = FacebookHelper.instance.lstServerFriendData[currentIndex].photoTexture;
                }
                trans.gameObject.SetActive(true);

                lstPlayingFriendsData.Add(new FriendsData((int)FacebookConstants.FriendStatus.SELEECTED, count, item.id, item.name));
                count++;
            }
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
            LannoLin.Controllers.GameUIController.instance.OnButtonTap(clickedButton, true);
            // The back action through StackManager runs half a second later, after the tap
            // feedback.
            Invoke("OnClose", 0.5f);
        }
    }
    private void OnClose()
    {
        LannoLin.Controllers.StackManager.instance.OnBackButtonPressed(true);
    }
    public void OnAcceptButtonPressed(Button clickedButton)
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            LannoLin.Controllers.InputController.instance.DisableInputForDelay(1f);
            LannoLin.Controllers.GameUIController.instance.OnButtonTap(clickedButton, true);
            // Offline players get the Facebook-Connection screen with its failure flag set, and no
            // request is made.
            if (LannoLin.Controllers.GameUIController.instance.isInternetAvailable())
            {
                lstSendFriendData.Clear();
                if (currentActiveTab == AllFriendsDataPanel)
                {
                    // FindAll returns a new list of the active tab's selected records, so the
                    // queue holds only that tab's friends. With nothing selected no send is
                    // scheduled.
                    lstSendFriendData = lstAllFriendsData.FindAll(f => f.Status == (int)FacebookConstants.FriendStatus.SELEECTED);
                }
                else
                {
                    lstSendFriendData = lstPlayingFriendsData.FindAll(f => f.Status == (int)FacebookConstants.FriendStatus.SELEECTED);
                }
                if (lstSendFriendData.Count > 0)
                    Invoke("SendLifeRequest", 0.5f);
            }
            else
            {
                GameObject obj = LannoLin.Controllers.StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, false);
                obj.GetComponent<LoginToFacebook>().isConnectionFailed = true;
            }
        }
    }

    void SendLifeRequest()
    {
        if (lstSendFriendData.Count > 0)
        {
            int count = lstSendFriendData.Count;
            // Batches hold at most 50 ids. 75 queued friends go out as 50 then 25, and the third
            // call finds the queue empty and stops.
            if (count > 50)
                count = 50;
            var items = lstSendFriendData.FindAll(f => f.Status == (int)FacebookConstants.FriendStatus.SELEECTED).Take(count);
            List<string> invitableFriends = new List<string>();
            invitableFriends.Clear();
            foreach (FriendsData item in items)
            {
                invitableFriends.Add(item.friendUid);
            }
            // If the status filter yields no ids, the batch is not removed; instead
            // OnSuccessfulSent(false) empties the queue, so the next scheduled call ends the
            // chain.
            if (invitableFriends.Count > 0)
            {
                lstSendFriendData.RemoveRange(0, count);
                Fb_InviteFriend(invitableFriends);
            }
            else
                OnSuccessfulSent(false);
        }
    }

    void Fb_InviteFriend(List<string> friendId)
    {
        string title = "Ask Life!";
        string tmpMessage = FacebookHelper.instance.MeName.Split(' ')[0] + " has asked you to send life. True friend always helps!";

        // The request type string is the enum member's name, and the ids are joined into one
        // comma-separated string. Only the first word of the player's name goes into the message.
        FacebookHelper.instance.SendAppRequest(title, tmpMessage, FacebookConstants.RequestType.ask_life.ToString(), string.Join(",", friendId.ToArray()), OnSuccessfulSent);
    }

    /// <summary>
    /// The optional second parameter lets SendLifeRequest call this with one argument, while the
    /// same method also serves as the SendAppRequest callback. A failure clears the queue so the
    /// chain stops; a success moves to the next batch after 0.5 seconds.
    /// </summary>
    void OnSuccessfulSent(bool isRequestSent, List<object> lstFriendIds = null)
    {        
        if (!isRequestSent)
        {
            lstSendFriendData.Clear();
        }
        Invoke("SendLifeRequest", 0.5f);
    }



    public void OnGameFriendsTabSelected()
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
        }
    }
    public void OnAllFriendsTabSelected()
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
            LannoLin.Controllers.GameUIController.instance.OnButtonTap(null, true);
            // Acts only when this tab's button does not already show the active sprite, so
            // pressing the shown tab again keeps its selections.
            if (BtnAllFriendsTab.GetComponent<Image>().sprite.name != ActiveTabSprite.name)
            {
                // Each panel's parent is switched as well as the panel itself, so the hidden tab's
                // container disappears too.
                PlayingFriendsDataPanel.gameObject.SetActive(false);
                PlayingFriendsDataPanel.parent.gameObject.SetActive(false);
                AllFriendsDataPanel.gameObject.SetActive(true);
                AllFriendsDataPanel.parent.gameObject.SetActive(true);
                currentActiveTab = AllFriendsDataPanel;
                // Switching reselects every active row and every record of the newly shown tab,
                // discarding earlier choices there; the other tab's records keep their statuses.
                foreach (Transform obj in currentActiveTab)
                {
                    if (obj.gameObject.activeSelf)
                    {
                        Toggle lsttoggleSelect = obj.Find("Toggle-select").GetComponent<Toggle>();
                        lsttoggleSelect.isOn = true;
                    }
                }
                foreach (FriendsData item in lstAllFriendsData)
                {
                    item.Status = (int)FacebookConstants.FriendStatus.SELEECTED;
                }
                ToggleSelectAll.isOn = true;
                // Swapping the sprites here is what the sprite-name check above reads on the next
                // press.
                BtnAllFriendsTab.GetComponent<Image>().sprite = ActiveTabSprite;
                BtnAllFriendsTab.transform.Find("Text").GetComponent<Text>().color = ActiveTabFontColor;
                BtnPlayingFriendsTab.GetComponent<Image>().sprite = NormalTabSprite;
                BtnPlayingFriendsTab.transform.Find("Text").GetComponent<Text>().color = NormalTabFontColor;
            }
        }
    }

    public void OnPlayingFriendsTabSelected()
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
            LannoLin.Controllers.GameUIController.instance.OnButtonTap(null, true);
            // Runs only when this button is not already active; it then shows the playing panel,
            // makes it current, and reselects all its rows and records.
            if (BtnPlayingFriendsTab.GetComponent<Image>().sprite.name != ActiveTabSprite.name)
            {
                AllFriendsDataPanel.gameObject.SetActive(false);
                AllFriendsDataPanel.parent.gameObject.SetActive(false);
                PlayingFriendsDataPanel.gameObject.SetActive(true);
                PlayingFriendsDataPanel.parent.gameObject.SetActive(true);
                currentActiveTab = PlayingFriendsDataPanel;
                foreach (Transform obj in currentActiveTab)
                {
                    if (obj.gameObject.activeSelf)
                    {
                        Toggle lsttoggleSelect = obj.Find("Toggle-select").GetComponent<Toggle>();
                        lsttoggleSelect.isOn = true;                       
                    }
                }
                foreach (FriendsData item in lstPlayingFriendsData)
                {
                    item.Status = (int)FacebookConstants.FriendStatus.SELEECTED;
                }
                ToggleSelectAll.isOn = true;

                BtnPlayingFriendsTab.GetComponent<Image>().sprite = ActiveTabSprite;
                BtnPlayingFriendsTab.transform.Find("Text").GetComponent<Text>().color = ActiveTabFontColor;
                BtnAllFriendsTab.GetComponent<Image>().sprite = NormalTabSprite;
                BtnAllFriendsTab.transform.Find("Text").GetComponent<Text>().color = NormalTabFontColor;
            }
        }
    }

    private void UpdateFriendsdata()
    {

    }
}
