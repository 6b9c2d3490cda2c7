/*
 * Lists the player's Facebook friends as selectable rows and sends them lives as app requests. On
 * Start, one row is cloned from a template for each friend other than the player. A parallel
 * FriendsData list records each row's selection in Status, and every friend starts selected. Row
 * toggles and the select-all toggle keep that list and each other in step, using the numeric
 * suffix of each row's name as the list index. Accept takes a snapshot of the selected friends and
 * sends them in batches of at most 50, with each success callback scheduling the next batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class FacebookSendLives : MonoBehaviour
{
    public Transform PlayingFriendsDataPanel;
    public Transform PlayingFriendDataPanelTemplate;
    public Toggle ToggleSelectAll;

    List<FriendsData> lstPlayingFriendsData = new List<FriendsData>();
    List<FriendsData> lstSendFriendData = new List<FriendsData>();
    Transform currentActiveTab;

    /// <summary>
    /// One entry per friend row; Status 1 means selected, and Index equals both the row's name
    /// suffix and the entry's position in the list.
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

    void OnEnable()
    {
        // The select-all handler and the all-selected check both iterate over this panel's
        // children.
        currentActiveTab = PlayingFriendsDataPanel;
    }

    void Start()
    {
        OnPlayingFriendsListReceivedEvent();
    }

    void OnDisable()
    {
    }

    public void OnFriendSelectStateChanged(Toggle selectedToggle)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap((Button)null, true);
            // Each row is named after the template plus an underscore and its index, so the text
            // after the first underscore is the list index; this parse requires a template name
            // with no underscore in it.
            int index = int.Parse(selectedToggle.transform.parent.name.Split('_')[1]);
            lstPlayingFriendsData[index].Status = selectedToggle.isOn ? 1 : 0;
            if (selectedToggle.isOn == false)
            {
                ToggleSelectAll.isOn = false;
            }
            else
            {
                // Select-all is switched on only when every active row is now checked; for
                // example, three rows with one still unchecked leave it off.
                bool findToUnselect = true;
                foreach (Transform item in currentActiveTab)
                {
                    if (item.gameObject.activeSelf)
                    {
                        Toggle tc = item.Find("Toggle-select").GetComponent<Toggle>();
                        if (tc.isOn == false)
                        {
                            findToUnselect = false;
                        }
                    }
                }

                if (findToUnselect)
                {
                    ToggleSelectAll.isOn = true;
                }
            }
        }
    }

    public void OnSelectAllButtonPressed(bool state)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap((Button)null, true);
            foreach (Transform item in currentActiveTab)
            {
                if (item.gameObject.activeSelf)
                {
                    Toggle tc = item.Find("Toggle-select").GetComponent<Toggle>();
                    tc.isOn = state;
                    // Each active row's data entry follows its toggle, so deselecting all sets
                    // every Status to 0.
                    int index = int.Parse(item.name.Split('_')[1]);
                    lstPlayingFriendsData[index].Status = tc.isOn ? 1 : 0;
                }
            }
        }
    }

    void OnPlayingFriendsListReceivedEvent()
    {
        int i = 0;
        // i counts only rows that are actually created, so a row's suffix and its list position
        // stay equal even when the player's own entry is skipped.
        foreach (FacebookHelper.ServerFriendsData data in FacebookHelper.instance.lstServerFriendData)
        {
            if (PlayingFriendDataPanelTemplate != null && data.id != FacebookHelper.instance.MeId)
            {
                Transform playingFriendData = Transform.Instantiate(PlayingFriendDataPanelTemplate) as Transform;
                playingFriendData.SetParent(PlayingFriendsDataPanel);
                playingFriendData.localScale = Vector3.one;
                playingFriendData.Find("Text-name").GetComponent<Text>().text =
                    System.Text.RegularExpressions.Regex.Unescape(data.name);
                // Instantiate appends (Clone) to the name; removing it leaves the template name
                // followed by the index suffix.
                playingFriendData.name = (playingFriendData.name + "_" + i).Replace("(Clone)", string.Empty);
                int profileIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == data.id);
                // The profile picture is assigned only if it has already loaded; otherwise the
                // template's image stays.
                if (profileIndex > -1 && FacebookHelper.instance.lstServerFriendData[profileIndex].isImageLoaded)
                {
                    playingFriendData.Find("Friend-image/Image-Frame/Image-Profilepic").GetComponent<Image>().sprite
                        = FacebookHelper.instance.lstServerFriendData[profileIndex].photoTexture;
                }

                playingFriendData.gameObject.SetActive(true);
                lstPlayingFriendsData.Add(new FriendsData(1, i, data.id, data.name));
                i++;
            }
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("OnClose", 0.5f);
        }
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    public void OnAcceptButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(1f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            if (GameUIController.instance.isInternetAvailable())
            {
                lstSendFriendData.Clear();
                // FindAll builds a new list, so only the selected entries, in row order, are
                // queued.
                lstSendFriendData =
                    lstPlayingFriendsData.FindAll(f => f.Status == 1);
                if (lstSendFriendData.Count > 0)
                {
                    // With nothing selected, no request is sent and the screen stays open.
                    Invoke("SendLifeRequest", 0.5f);
                }
            }
            else
            {
                GameObject connectionPrefab = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, false);
                connectionPrefab.GetComponent<LoginToFacebook>().isConnectionFailed = true;
            }
        }
    }

    void SendLifeRequest()
    {
        if (lstSendFriendData.Count > 0)
        {
            int size = lstSendFriendData.Count;
            // Batches are capped at 50: 120 selected friends go out as 50, 50 and then 20, with
            // each later batch started from the success callback.
            if (size > 50)
                size = 50;
            var top50 = lstSendFriendData.FindAll(f => f.Status == 1).Take(size);
            List<string> friendIdz = new List<string>();
            friendIdz.Clear();
            foreach (var item in top50)
            {
                friendIdz.Add(item.friendUid);
            }

            if (friendIdz.Count > 0)
            {
                // The first size entries are exactly the ones just taken, because the queue holds
                // only selected entries in their original order.
                lstSendFriendData.RemoveRange(0, size);
                Fb_InviteFriend(friendIdz);
            }
            else
            {
                OnSuccessfulSent(false, null);
            }
        }
    }

    void Fb_InviteFriend(List<string> friendId)
    {
        string Name = "Send Life!";
        // The greeting uses the first space-separated word of the player's name.
        string Message = FacebookHelper.instance.MeName.Split(' ')[0] + " sent you a life in Christmas Cookie!";
        FacebookHelper.instance.SendAppRequest(Name, Message, "send_life",
            String.Join(",", friendId.ToArray()), OnSuccessfulSent);
    }

    void OnSuccessfulSent(bool isRequestSent, List<object> lstFriendIds = null)
    {
        // A false result empties the rest of the queue, so the rescheduled SendLifeRequest finds
        // nothing and stops.
        if (!isRequestSent)
        {
            lstSendFriendData.Clear();
        }

        Invoke("SendLifeRequest", 0.5f);
    }

    public void OnGameFriendsTabSelected()
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
        }
    }
}
