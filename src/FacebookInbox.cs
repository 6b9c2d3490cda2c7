/*
 * Shows the player's pending life gifts and life requests as a toggle list and acts on the
 * selected ones. On enable it copies FacebookHelper's request list into a local list, and each
 * row's name ends in that entry's index. SendMessagesCon parses that index to find the data behind
 * a checked toggle. Accepting adds a life per gift and answers all requests with one app request;
 * both paths delete handled requests from the shared list and the local one, then rebuild the
 * rows. If anything changed, disabling the screen asks FacebookHelper to check requests again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using LannoLin.Controllers;

public class FacebookInbox : MonoBehaviour {

    public Transform MessagesPanel;
    public Transform MessagesDataPanelTemplate;
    public Button BtnAccept;
	public GameObject SendLives;
	public Sprite image_life;

    public Toggle ToggleSelectAll;

    /// <summary>
    /// Local copy of the requests shown; row name suffixes index into it, so it must not be
    /// reordered between building the rows and reading the toggles.
    /// </summary>
    private List<FacebookHelper.FbAppRequestData1> lstAppRequestData = new List<FacebookHelper.FbAppRequestData1>();

    /// <summary>
    /// Set once any request is handled; OnDisable then asks FacebookHelper to refresh the requests.
    /// </summary>
    private bool isInboxChanges;

    void OnEnable()
    {
        OnApprequestListReceivedEvent();
    }
    void OnDisable()
    {
        if (isInboxChanges)
        {
            UpdateFriendsdata();
        }
    }
    void UpdateFriendsdata()
    {
        FacebookHelper.instance.CheckAppRequest();
    }

    void OnApprequestListReceivedEvent()
    {
        foreach (FacebookHelper.FbAppRequestData appRequest in FacebookHelper.instance.lstappRequestsData)
        {

            if (MessagesDataPanelTemplate != null)
            {
                lstAppRequestData.Add(new FacebookHelper.FbAppRequestData1(appRequest.request_id, appRequest.sender_uid, appRequest.data, appRequest.SenderName,appRequest.message,appRequest.createdTime,appRequest.requestType, appRequest.DataValue));
            }
        }
        CreateMessageContainer();

        
    }

    void CreateMessageContainer()
    {
        // Only active children are destroyed, so inactive children of the panel are kept; Destroy
        // takes effect at the end of the frame.
        foreach (Transform _obj in MessagesPanel)
        {
            if (_obj.gameObject.activeInHierarchy) { Destroy(_obj.gameObject); }
        }

        if (lstAppRequestData.Count > 0)
        {
            foreach (FacebookHelper.FbAppRequestData1 data in lstAppRequestData)
            {
                bool isValidRequest = true;
                Transform _lTransform = Instantiate(MessagesDataPanelTemplate) as Transform;
                _lTransform.SetParent(MessagesPanel);
                _lTransform.localScale = Vector3.one;

                // Only the first word of the sender's name is shown, with escape sequences decoded
                // by Regex.Unescape.
                string Name = data.SenderName.Split(' ')[0];
                Name = Regex.Unescape(Name);
                
                // Matching is by substring: "send_life" takes this branch and "ask_life" the next
                // one, while any other tag builds a row that is then destroyed.
                if (data.data.Contains("send") == true)
                {
					_lTransform.Find("Image-message").GetComponent<Image>().sprite = image_life;
					_lTransform.Find("Image-message").GetComponent<Image>().SetNativeSize();
                    LocalizationExtention.setFormattedTextWithID(_lTransform.Find("Text-messgae").GetComponent<Text>(), "txt_fbmsglifeaccept", new TextFormation("###", Name));
					_lTransform.Find("Image-message").GetComponent<RectTransform>().sizeDelta = new Vector2(85,65);
					_lTransform.Find("Image-message").localEulerAngles = new Vector3 (0,0,-16);
                }
                else if (data.data.Contains("ask") == true)
                {
                    LocalizationExtention.setFormattedTextWithID(_lTransform.Find("Text-messgae").GetComponent<Text>(), "txt_fbmsglifesend", new TextFormation("###", Name));
				}
                else
                {
                    isValidRequest = false;
                    
                }

                // The photo comes from the server friend list, looked up by sender id; without a
                // loaded photo the template's image stays.
                int _FriendIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == data.sender_uid);
                if (_FriendIndex > -1)
                {
                    if (FacebookHelper.instance.lstServerFriendData[_FriendIndex].isImageLoaded)
                    {
                        _lTransform.Find("Friend-image/Image-Frame/Image-Profilepic").GetComponent<Image>().sprite = FacebookHelper.instance.lstServerFriendData[_FriendIndex].photoTexture;
                    }
                }

                

                if (isValidRequest)
                {
                    _lTransform.gameObject.SetActive(true);

                    // The name suffix is the first list entry with the same request id, so each
                    // distinct request keeps its own index for SendMessagesCon.
                    _FriendIndex = lstAppRequestData.FindIndex(f => (f.request_id == data.request_id));
                    _lTransform.name = (_lTransform.name + "_" + _FriendIndex).Replace("(Clone)", string.Empty);
                }
                else
                {
                    Destroy(_lTransform.gameObject);
                }
            }

            ToggleSelectAll.isOn = true;
        }
        else
        {
            // An empty list hides the select-all and accept controls and shows the no-messages
            // view with the send-lives button.
            ToggleSelectAll.isOn = false;
            ToggleSelectAll.gameObject.SetActive(false);
            transform.Find("MainContent/NoMainPopup").gameObject.SetActive(true);
            BtnAccept.gameObject.SetActive(false);
			SendLives.SetActive (true);
        }

    }
    public void OnFriendSelectStateChanged(Toggle selectedToggle)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            // Unchecking any row clears select-all; checking one sets select-all only when every
            // active row toggle is on.
            if (!selectedToggle.isOn)
            {
                ToggleSelectAll.isOn = false;
            }
            else
            {
                bool isAllSelected = true;
                foreach (Toggle _toggle in MessagesPanel.GetComponentsInChildren<Toggle>())
                {
                    if (!_toggle.isOn)
                    {
                        isAllSelected = false;
                    }
                }
                if (isAllSelected)
                {
                    ToggleSelectAll.isOn = true;
                }
            }

        }
    }

    public void OnSelectAllButtonPressed(Toggle selectedToggle)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);

            // GetComponentsInChildren skips inactive objects, so only shown rows follow the
            // select-all state.
            foreach (Toggle _toggle in MessagesPanel.GetComponentsInChildren<Toggle>())
            {
                _toggle.isOn = selectedToggle.isOn;
            }

        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap((Button)null, true);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    public void OnAcceptButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
			// With nothing to act on, the same empty-inbox view as in CreateMessageContainer is
			// shown.
			if (lstAppRequestData.Count > 0) {
				InputController.instance.DisableInputForDelay (1.0f);
				GameUIController.instance.OnButtonTap ((Button)null, true);
                // Without internet, the connection screen opens flagged as failed instead of
                // sending.
                if (GameUIController.instance.isInternetAvailable())
                {
                    Invoke("SendMessagesCon", 0.4f);
                }
                else
                {
                    GameObject fbConnection = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, false);
                    LoginToFacebook useLives = fbConnection.GetComponent<LoginToFacebook>();
                    useLives.isConnectionFailed = true;
                }
            } else {
				ToggleSelectAll.gameObject.SetActive(false);
				transform.Find("MainContent/NoMainPopup").gameObject.SetActive(true);
				BtnAccept.gameObject.SetActive(false);
				SendLives.SetActive (true);
			}
        }
    }

	public void OnSendLifeButtonPressed (Transform clickedButton)
	{
		if(InputController.canInput) {
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap((Button)null, true);
			Invoke("SendLivesClick", 0.5f);
		}
	}

    void SendLivesClick()
    {
        // The inbox is closed before the lives screen is spawned.
        StackManager.instance.OnBackButtonPressed(true);
        StackManager.instance.SpawnUIScreen("Facebook-Lives",false,0.7f, false);
    }
	void SendMessagesCon()
	{

		List<string> lstRequestToId = new List<string>();
		List<FacebookHelper.FbAppRequestData1> selectedAcceptFBIds = new List<FacebookHelper.FbAppRequestData1>();

		foreach (Toggle _toggle in MessagesPanel.GetComponentsInChildren<Toggle>())
		{
			if (_toggle.isOn)
			{
				// A row named "Row_3", for example, gives part [1] = 3, the index into
				// lstAppRequestData; the template name must contain no other underscore.
				int _FriendIndex = int.Parse(_toggle.transform.parent.name.Split('_')[1]);

				// Exact tags are checked here, "send_life" for gifts to accept and "ask_life" for
				// requests to answer, so other rows are ignored.
				if (lstAppRequestData[_FriendIndex].data.Contains("send_life") == true)
				{
					selectedAcceptFBIds.Add(lstAppRequestData[_FriendIndex]);
				}
				else if (lstAppRequestData[_FriendIndex].data.Contains("ask_life") == true)
				{
					lstRequestToId.Add(lstAppRequestData[_FriendIndex].sender_uid);
				}
			}
		}

		if (selectedAcceptFBIds.Count > 0 || lstRequestToId.Count > 0)
		{

			// For example, gifts from A and B plus a request from C give two lives, two deleted
			// requests and one app request sent to C.
			for (int i = 0; i < selectedAcceptFBIds.Count; i++)
			{
				isInboxChanges = true;
				// Each accepted gift adds one life, and the timer is refreshed right after so it
				// reflects the new count.
				Singleton<LifeController>.Instance.AddLife(1, false);
				Singleton<LifeController>.Instance.RefreshTimerData();
				FacebookHelper.instance.DeleteAppRequests(selectedAcceptFBIds[i].request_id);
				// Removes the first send_life entry from the same sender in both the shared list
				// and the local one. This shifts indexes, which is why the rows are rebuilt
				// afterwards.
				int fbRequestIndex = FacebookHelper.instance.lstappRequestsData.FindIndex(f => f.sender_uid == selectedAcceptFBIds[i].sender_uid && f.data.Contains("send_life"));
				if (fbRequestIndex > -1)
				{
					FacebookHelper.instance.lstappRequestsData.RemoveAt(fbRequestIndex);
				}
				fbRequestIndex = lstAppRequestData.FindIndex(f => f.sender_uid == selectedAcceptFBIds[i].sender_uid && f.data.Contains("send_life"));
				if (fbRequestIndex > -1)
				{
					lstAppRequestData.RemoveAt(fbRequestIndex);
				}

			}
			// When there are requests to answer, the rebuild waits for the send callback, which
			// calls CreateMessageContainer itself.
			if (lstRequestToId.Count > 0)
			{
				SendMessages(lstRequestToId);
			}
			else
			{
				CreateMessageContainer();
			}

			selectedAcceptFBIds.Clear();
			lstRequestToId.Clear();

		}
	}


    void SendMessages(List<string> toId)
    {
        string _lMessage = "Send Life!";

        // Only the player's first name goes into the title.
        string friendName = FacebookHelper.instance.MeName.Split(' ')[0];

        string _lTitle = friendName + " Sent You A Life In Christmas Cookie!";

        // Records in PlayerPrefs that a life was sent from the inbox.
        PlayerPrefs.SetInt("LifeSentFromMessage", 1);

        // All recipients go in one request as a comma-separated id list, for example "11,22",
        // tagged "send_life".
        FacebookHelper.instance.SendAppRequest(_lMessage, _lTitle, "send_life", string.Join(",", toId.ToArray()), OnSuccessfulMessageSent);
    }


	void OnSuccessfulMessageSent(bool isMessageSent, List<object> lstFriendIds)
	{
		if (isMessageSent)
		{
			// For each recipient, the first ask_life request from that sender is deleted on the
			// server and dropped from both lists.
			for (int i = 0; i < lstFriendIds.Count; i++)
			{
				isInboxChanges = true;

				int fbRequestIndex = FacebookHelper.instance.lstappRequestsData.FindIndex(f => f.sender_uid == lstFriendIds[i].ToString() && f.data.Contains("ask_life"));
				if (fbRequestIndex > -1)
				{
					FacebookHelper.instance.DeleteAppRequests(FacebookHelper.instance.lstappRequestsData[fbRequestIndex].request_id);
					FacebookHelper.instance.lstappRequestsData.RemoveAt(fbRequestIndex);
				}
				fbRequestIndex = lstAppRequestData.FindIndex(f => f.sender_uid == lstFriendIds[i].ToString() && f.data.Contains("ask_life"));
				if (fbRequestIndex > -1)
				{
					lstAppRequestData.RemoveAt(fbRequestIndex);
				}
			}
		}
		// Runs on failure too, so gifts accepted before the send are already gone from the rebuilt
		// rows.
		CreateMessageContainer();
	}
}
