/*
 * Shows the player's picture and, optionally, their name in UI. It refreshes on enable and
 * whenever SelectAvatar saves, and unsubscribes on disable. When online and logged into Facebook,
 * it uses the player's downloaded photo, otherwise the sprite for the current avatar id.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetUserImage : MonoBehaviour 
{
	public Image imgUser;
	public Text txtUserName;
	public bool doWrapName;

	void Awake()
	{
		// Falls back to an Image on the same object when none is assigned.
		if(imgUser==null && GetComponent<Image>()!=null)
		{
			imgUser = GetComponent<Image>();
		}
	}

	void OnEnable()
	{
		SelectAvatar.OnDataChanged += UserAvatarChanged;
		FacebookHelper.OnImageDownloadCompleted += OnImageDownloadCompleted;
		UserAvatarChanged ();
	}

	void OnLogoutCompleted(bool status)
	{
		Invoke ("UserAvatarChanged",1f);
	}
	void UserAvatarChanged()
	{
		setImage ();
		setUserName ();
	}

	void setUserName()
	{
		if(txtUserName!=null)
		{
			txtUserName.text = UserProfile.instance.GetUserName();
			if(doWrapName)
			{
				string name = txtUserName.text;
				// Names over 7 characters are shortened, so "Jonathan" becomes "Jonatha..".
				txtUserName.text = name.Length>7 ? name.Substring(0,7) + ".." : name;
			}
		}
	}

	void setImage()
	{
		if(imgUser!=null)
		{
			if(UserProfile.instance.isInternetAvailable() && FacebookHelper.instance.isUserLoggedIn())
			{
				int Id = FacebookHelper.instance.lstServerFriendData.FindIndex(data=>data.id == FacebookHelper.instance.MeId);
				// If the player's own entry is missing from the friend list, the sprite is left
				// unchanged.
				if(Id>-1)
				{
					if(FacebookHelper.instance.lstServerFriendData[Id].isImageLoaded)
					{
						imgUser.sprite = FacebookHelper.instance.lstServerFriendData[Id].photoTexture;
					}
					else
					{
						// The photo is not downloaded yet, so the avatar sprite is shown until
						// OnImageDownloadCompleted refreshes it.
						imgUser.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages.Find(o=>o.avatarId == UserProfile.avatarId).avatarImage;
					}
				}
			}
			else
			{
				imgUser.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages.Find(o=>o.avatarId == UserProfile.avatarId).avatarImage;
			}
		}
	}

	void OnImageDownloadCompleted(string uid)
	{
		// Only downloads of the player's own picture trigger a refresh.
		if(FacebookHelper.instance.MeId == uid)
		{
			setImage();
		}

	}
	void OnDisable()
	{
		SelectAvatar.OnDataChanged -= UserAvatarChanged;
		FacebookHelper.OnImageDownloadCompleted -= OnImageDownloadCompleted;
	}
}
