/*
 * Builds a list of invitable Facebook friends from FacebookHelper's invite data, lets the player
 * tick rows or use a select-all toggle, and sends app-request invites to the ticked friends in
 * batches. Each row's name ends in "_N", where N is the position of its FriendsData record in
 * lstAllFriendsData. Every toggle handler parses that suffix to find the record to update. Accept
 * copies the selected records into a send queue. SendInvitation, Fb_InviteFriend and
 * OnSuccessfulSent then chain through delayed Invoke calls until the queue is empty, after which
 * the list is rebuilt from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FacebookInviteFriends : MonoBehaviour
{
    public Transform FriendsDataPanel;
    public Transform FriendDataPanelTemplate;
    public Toggle ToggleSelectAll;

    /// <summary>
    /// Selection record for one row. Index equals the row's "_N" suffix, and Status holds a
    /// FacebookConstants.FriendStatus value cast to int, or the literal 1 written when the list is
    /// built.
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
    /// Queue of selected records still waiting to be sent. Each batch is removed from its front,
    /// and an empty queue ends the send chain.
    /// </summary>
    List<FriendsData> lstSendFriendData = new List<FriendsData>();
    /// <summary>
    /// One record per built row, in row order, so a row suffixed "_3" is backed by
    /// lstAllFriendsData[3].
    /// </summary>
    List<FriendsData> lstAllFriendsData = new List<FriendsData>();
    /// <summary>
    /// Set when the first batch is scheduled and cleared only when SendInvitation finds the queue
    /// empty; while it is set, accept presses return early.
    /// </summary>
    private bool isSendingInvites;

    void OnEnable()
    {
       
    }

    // Use this for initialization
    IEnumerator Start()
    {
        OnInvitableFriendsListReceivedEvent();

        yield return new WaitForSeconds(1f);
    }

    void OnDisable()
    {
        // Reactivates the left and right particle objects held by Display_SocialData when this
        // screen is disabled, skipping either one that is null.
        if (Display_SocialData.Particle_Left != null)
            Display_SocialData.Particle_Left.gameObject.SetActive(true);

        if (Display_SocialData.Particle_Right != null)
            Display_SocialData.Particle_Right.gameObject.SetActive(true);
    }

    public void OnFriendSelectStateChanged(Toggle selectedToggle)
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
            // The toggle sits directly under its row, so the row name gives the index: a row named
            // "Row_4" splits on '_' into "Row" and "4", and record 4 is updated.
            int index = int.Parse(selectedToggle.transform.parent.name.Split('_')[1]);
            lstAllFriendsData[index].Status = selectedToggle.isOn ? (int)FacebookConstants.FriendStatus.SELEECTED : (int)FacebookConstants.FriendStatus.UNSELEECTED;
            // Unticking any row clears select-all. Ticking one sets select-all only when every
            // toggle found under the panel is on; GetComponentsInChildren by default looks at
            // active objects only.
            if (!selectedToggle.isOn)
            {
                ToggleSelectAll.isOn = false;
            }
            else
            {
                bool isToSelectAll = true;
                Toggle[] lsttoggleSelect = FriendsDataPanel.GetComponentsInChildren<Toggle>();
                foreach (var item in lsttoggleSelect)
                {
                    if (!item.isOn)
                    {
                        isToSelectAll = false;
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
            // Inactive children are skipped. The bounds check means a row with no matching record
            // still has its toggle changed, but no status is written.
            foreach (Transform item in FriendsDataPanel)
            {
                if (item.gameObject.activeSelf)
                {
                    Toggle tgle = item.Find("Toggle-select").GetComponent<Toggle>();
                    tgle.isOn = state;
                    int index = int.Parse(item.name.Split('_')[1]);
                    if (index > -1 && lstAllFriendsData.Count > index)
                    {
                        lstAllFriendsData[index].Status = tgle.isOn ? (int)FacebookConstants.FriendStatus.SELEECTED : (int)FacebookConstants.FriendStatus.UNSELEECTED;
                    }
                }
            }
        }
    }

    private void DeleteAllRecords()
    {
        // Only active children are destroyed. Unity carries out Destroy at the end of the frame,
        // so the old rows are still children while the new ones are being added.
        foreach (Transform item in FriendsDataPanel)
        {
            if (item.gameObject.activeSelf)
            {
                Destroy(item.gameObject);
            }
        }
    }

    void OnInvitableFriendsListReceivedEvent()
    {
        // count both names each row and indexes each new record, so the two stay aligned even
        // though the viewer's own id is skipped.
        int count = 0;
        DeleteAllRecords();
        lstAllFriendsData.Clear();
        ToggleSelectAll.isOn = true;
        foreach (FacebookHelper.InviteFriendsData item in FacebookHelper.instance.lstInviteFriendData)
        {
            if (FriendDataPanelTemplate != null && item.id != FacebookHelper.instance.MeId)
            {
                Transform trans = GameObject.Instantiate(FriendDataPanelTemplate);
                trans.SetParent(FriendsDataPanel);
                trans.localScale = Vector3.one;
                // Instantiate appends "(Clone)" to the copy's name, so a template named "Row"
                // gives "Row(Clone)_0", which becomes "Row_0" once the marker is removed.
                trans.name = (trans.name + "_" + count).Replace("(Clone)", string.Empty);

                trans.transform.Find("Text-name").GetComponent<Text>().text = System.Text.RegularExpressions.Regex.Unescape(item.name);
                // The friend is looked up again by id to read its sprite. The picture is replaced
                // only when isImageDownloaded is true; otherwise the template image stays.
                int currentIndex = FacebookHelper.instance.lstInviteFriendData.FindIndex(f => f.id == item.id);
                if (currentIndex > -1 && FacebookHelper.instance.lstInviteFriendData[currentIndex].isImageDownloaded)
                {
                    trans.transform.Find("Friend-image/Image-Frame/Image-Profilepic").GetComponent<Image>().sprite = FacebookHelper.instance.lstInviteFriendData[currentIndex].sprite;
                }
                int status = 1;
                foreach (Toggle toggle in trans.GetComponentsInChildren<Toggle>())
                {
                    toggle.isOn = false;
                }
                lstAllFriendsData.Add(new FriendsData(status, count, item.id, item.name));
                count++;
                trans.gameObject.SetActive(true);               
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
                if (isSendingInvites)
                    return;
                lstSendFriendData.Clear();
                // FindAll returns a new list holding the same record objects. With nothing
                // selected no send is scheduled and isSendingInvites stays false.
                lstSendFriendData = lstAllFriendsData.FindAll(f => f.Status == (int)FacebookConstants.FriendStatus.SELEECTED);
                if (lstSendFriendData.Count > 0)
                {
                    isSendingInvites = true;
                    Invoke("SendInvitation", 0.5f);
                }
            }
            else
            {
                GameObject obj = LannoLin.Controllers.StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, false);
                obj.GetComponent<LoginToFacebook>().isConnectionFailed = true;
            }
        }
    }
    void SendInvitation()
    {
        if (lstSendFriendData.Count > 0)
        {
            int count = lstSendFriendData.Count;
            // Requests go out in batches of at most 50 ids. With 120 queued friends the chain
            // sends 50, 50 and 20, and the fourth call finds the queue empty.
            if (count > 50)
                count = 50;
            var items = lstSendFriendData.FindAll(f => f.Status == (int)FacebookConstants.FriendStatus.SELEECTED).Take(count);
            List<string> invitableFriends = new List<string>();
            invitableFriends.Clear();
            foreach (FriendsData item in items)
            {
                invitableFriends.Add(item.friendUid);
            }
            // The batch is removed from the front of the queue before the request, so the next
            // call starts with the remaining entries.
            lstSendFriendData.RemoveRange(0, count);
            Fb_InviteFriend(invitableFriends);

        }
        else
        {
            // Queue empty: clears the guard and rebuilds the rows and records, which resets every
            // selection.
            isSendingInvites = false;
            OnInvitableFriendsListReceivedEvent();
        }
    }

    void Fb_InviteFriend(List<string> friendId)
    {
        string title = "Invite Friends!";
        // Only the first space-separated word of the player's name goes into the message, and the
        // ids are sent as one comma-separated string.
        string tmpMessage = FacebookHelper.instance.MeName.Split(' ')[0] + " has invited you to play Christmas Cookie!";
        FacebookHelper.instance.SendAppRequest(title, tmpMessage, "invite", string.Join(",", friendId.ToArray()), OnSuccessfulSent);
    }

    void OnSuccessfulSent(bool isRequestSent, List<object> lstFriendIds)
    {
        // A failed request empties the queue, so the scheduled SendInvitation takes its empty
        // branch and ends the chain. On success the next batch follows after half a second.
        if (!isRequestSent)
        {
            lstSendFriendData.Clear();
        }
        Invoke("SendInvitation", 0.5f);
    }
}
