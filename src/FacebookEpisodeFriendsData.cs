/*
 * Fills a panel with one row per friend whose last unlocked level equals levelNo, leaving out the
 * player, then after one second moves the panel to z = -700. Rows are copies of a template, named
 * with a running index. The close button goes back through the screen stack after a 0.5 s delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;

public class FacebookEpisodeFriendsData : MonoBehaviour {

    public Transform FriendsDataPanel;
    public Transform FriendDataPanelTemplate;
    public int levelNo;

    IEnumerator Start()
    {
        OnInvitableFriendsListReceivedEvent();

        yield return new WaitForSeconds(1);

        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -700);
    }
    
    void OnInvitableFriendsListReceivedEvent()
    {
        int i = 0;
        // FacebookHelper's server friend list must already be filled; if no friend matches, the
        // panel is left without rows.
        List<FacebookHelper.ServerFriendsData> lstServerFriend = FacebookHelper.instance.lstServerFriendData.FindAll(f => f.LastUnlockLevel == levelNo && f.id != FacebookHelper.instance.MeId);
        foreach (FacebookHelper.ServerFriendsData friendData in lstServerFriend)
        {
            if (FriendDataPanelTemplate != null)
            {
                Transform _lTransform = Instantiate(FriendDataPanelTemplate) as Transform;
                _lTransform.SetParent(FriendsDataPanel);
                _lTransform.localScale = Vector3.one;

                // Strips "(Clone)", so a template named "Row", for example, yields "Row_0",
                // "Row_1" and so on.
                _lTransform.name = (_lTransform.name + "_" + i).Replace("(Clone)", string.Empty);
                _lTransform.Find("Text-name").GetComponent<Text>().text = friendData.name;

                // A friend whose photo has not loaded keeps the template's default sprite.
                if (friendData.isImageLoaded == true)
                {
                    _lTransform.Find("Friend-image/Image-Frame/Image-Profilepic").GetComponent<Image>().sprite = friendData.photoTexture;
                }
                i++;
                _lTransform.gameObject.SetActive(true);
            }
        }
    }
      
	public void OnCloseButtonPressed (Transform clickedButton)
	{
		if(InputController.canInput) {
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, true);
			Invoke("OnClose", 0.5f);
		}
	}

	private void OnClose ()
	{
		StackManager.instance.OnBackButtonPressed(true);
	}
}
