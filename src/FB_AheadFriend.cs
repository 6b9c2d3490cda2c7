/*
 * Shows a popup telling the player they passed a friend, or all friends, on the current level, and
 * lets them share that result. AhedadFriend starts a coroutine that waits 0.1s and then fills the
 * player's photo and short first name from FacebookHelper's server friend list. Unless the player
 * is ahead of everyone, it also fills in the first other friend whose last unlocked level equals
 * the current level. The share button builds its post from the LevelNo, isAheadAll and FriendName
 * that this coroutine stored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LannoLin.Controllers;

public class FB_AheadFriend : MonoBehaviour
{
	/// <summary>
	/// Replaced by UserProfile.CurrentLevel once the coroutine runs; share text reads it from here.
	/// </summary>
	private int LevelNo = 1;
	private bool isAheadAll;
	/// <summary>
	/// Remains empty when no friend matches, so the share text then ends with "got ahead of ".
	/// </summary>
	private string FriendName = string.Empty;

	public Image user_Image,friend_Image;
	public Text user_Name,friend_Name;

	public void OnCloseButtonPressed()
	{
		if (InputController.canInput)
		{
			// The 1s input block keeps a double tap from popping the screen stack twice.
			InputController.instance.DisableInputForDelay(1f);
			GameUIController.instance.OnButtonTap();
			StackManager.instance.OnBackButtonPressed(true);
		}

	}
	public void OnShareButtonPressed(Button clickbutton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(1f);
			GameUIController.instance.OnButtonTap(clickbutton);
			OnPublishBtnClick ();
		}
	}

	public void AhedadFriend(int _levelNo,bool _isAheadAll)
	{
		StartCoroutine(AhedadFriendWithDelay(_levelNo,_isAheadAll));
	}

	IEnumerator AhedadFriendWithDelay(int _levelNo,bool _isAheadAll)
	{
		yield return new WaitForSeconds (0.1f);

		// These fields are read later by OnPublishBtnClick.
		isAheadAll = _isAheadAll;
		LevelNo = UserProfile.CurrentLevel;

		int meIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == FacebookHelper.instance.MeId);
		if (FacebookHelper.instance.lstServerFriendData[meIndex].isImageLoaded)
		{
			user_Image.sprite= FacebookHelper.instance.lstServerFriendData[meIndex].photoTexture;
		}
		else
		{
			// When the photo isn't loaded yet, a FacebookImageUpdator on the image object is given
			// the id to load it.
			user_Image.gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = FacebookHelper.instance.lstServerFriendData[meIndex].id;
		}
		// Takes the first word of the name and cuts it to 7 characters plus "..", so "Alexandra"
		// becomes "Alexand..".
		string mName = FacebookHelper.instance.lstServerFriendData[meIndex].name.Split(' ')[0];
		if (mName.Length > 7)
		{
			mName = mName.Substring(0, 7) + "..";
		}
		user_Name.text = mName;


		if (!isAheadAll)
		{
			// Lists other friends sitting on this level; the loop breaks after the first, so only
			// one is shown and with none the friend fields keep their prefab values.
			var friendData = FacebookHelper.instance.lstServerFriendData.FindAll(data => data.LastUnlockLevel == LevelNo && data.id != FacebookHelper.instance.MeId);
			foreach (FacebookHelper.ServerFriendsData ld in friendData)
			{
				FacebookHelper.ServerFriendsData rld = ld;
				FriendName = rld.name.Split(' ')[0];
				mName = FriendName;
				if (mName.Length > 7)
				{
					mName = mName.Substring(0, 7) + "..";
				}
				friend_Name.text = mName;
				if (rld.isImageLoaded)
				{
					friend_Image.sprite = rld.photoTexture;
				}
				else
				{
					friend_Image.gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = rld.id;
				}
				break;
			}
		}
	}

	private void OnPublishBtnClick()
	{
		if (FacebookHelper.instance.isUserLoggedIn())
		{
			string mlink = string.Empty;
			string mDescription = string.Empty;
			string mPhotoUrl = string.Empty;
			// Picks the post text: one line for being ahead of everyone, another naming the stored
			// friend.
			if (isAheadAll)
			{
				mDescription = "Passed level " + LevelNo + " and got ahead of all friends.";
				mlink = "Yeah! I got ahead of all friends";
			}
			else
			{
				mDescription = "Passed Level " + LevelNo + " and got ahead of you.";
				mlink = "Yeah! I got ahead of " + FriendName;
			}
			mPhotoUrl = ServerSettings.Host + "/serverdata/game/Images/Banner.jpg";
			string mName = "https://play.google.com/store/apps/details?id=com.example.game";
			FacebookHelper.instance.PostMessageDialog(mName, mlink, mPhotoUrl, mDescription, BragFriendResult);
		}
	}
	/// <summary>
	/// Re-shows the particle objects from Display_SocialData, skipping either one that is null.
	/// </summary>
	void OnDisable()
	{
		if(Display_SocialData.Particle_Left != null)
			Display_SocialData.Particle_Left.gameObject.SetActive(true);
		if(Display_SocialData.Particle_Right != null)
			Display_SocialData.Particle_Right.gameObject.SetActive(true);
	}

	/// <summary>
	/// Callback from PostMessageDialog; the popup closes only when posting succeeded.
	/// </summary>
	private void BragFriendResult(bool isresult)
	{
		if (isresult)
		{
			StackManager.instance.OnBackButtonPressed(true);
		}
	}

}
