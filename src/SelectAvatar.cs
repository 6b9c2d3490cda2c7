/*
 * Avatar and name picker screen. When first enabled, it clones a template frame for each avatar in
 * the UserAvatar asset into a scroll list and badges the current one. Clicks move the badge and
 * preview and record the pick in oldSelectedAvatarId. Save and close run after a short delay.
 * Saving writes the pick and any edited name to the profile, preferences and database, raises
 * OnDataChanged, then leaves the screen.
 */
using System;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectAvatar : MonoBehaviour
{
	public UserAvatar useravtarData;
	public Transform frameContainer;
	public Transform ScrollContent;
	public Transform ScrollRect;
	public InputField nameField;
	public int CurrentSelectedAvatarId;
	/// <summary>
	/// Despite its name, this holds the most recently picked avatar, and SaveDetails commits it.
	/// </summary>
	public int oldSelectedAvatarId;
	public Image selectedAvatarSprite;

	/// <summary>
	/// Raised at the end of every save, whether or not anything changed; SetUserImage refreshes on
	/// it.
	/// </summary>
	public static event Action OnDataChanged;

	private string NameBefore = string.Empty;
	private bool framesInitiated = false;

	void OnEnable()
    {
         // Frames are cloned only once per object, because OnEnable runs again on every re-enable.
         if (!framesInitiated)
         {
             framesInitiated = true;
             InitiateFrames();
         }
    }

	void Start()
	{
		oldSelectedAvatarId = UserProfile.avatarId;

		selectedAvatarSprite.sprite = useravtarData.lst_avatarImages.Find(o => o.avatarId == UserProfile.avatarId).avatarImage;

		string userName = PlayerPrefs.GetString("GameUserName", string.Empty);
		// A stored "Guest User" or empty name is replaced by a localized text when isAgeAbove13 is
		// false, else by a short unique id.
		if (!Constants.isAgeAbove13)
		{
			nameField.text = (userName == "Guest User" || string.IsNullOrEmpty(userName)) ? LocaleManager.instance.GetTextFromID ("txtYou") : userName;
		}

		else
		{
			nameField.text = (userName == "Guest User" || string.IsNullOrEmpty(userName)) ? UserProfile.instance.GetShortUniqueId () : userName;
		}
		NameBefore = nameField.text;
	}

	void InitiateFrames()
	{
		List<AvatarImages> lstOfAvatars = useravtarData.lst_avatarImages;
		foreach (var data in lstOfAvatars) 
		{
			GameObject frame = Instantiate(frameContainer.gameObject) as GameObject;
			frame.transform.SetParent (ScrollContent);
			frame.transform.localScale = Vector3.one;
			frame.GetComponent<Image> ().sprite = data.avatarImage;
			// AssingnAvatar finds frames by this exact name, so both formats must match.
			frame.name = "avatar_" + data.avatarId;
			frame.SetActive (true);
			if (data.avatarId == UserProfile.avatarId) 
			{
				frame.transform.Find ("badge").gameObject.SetActive (true);
			}
			frame.GetComponent<Button> ().onClick.AddListener (delegate {
				OnAvatarButtonClicked (data.avatarId);
			});
		}
	}

	#region BUTTON_CLICK
	public void OnCloseButtonPressed (Button clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.Instance.DisableInputForDelay (0.5f);
			// Invoke finds the method by its name string, so renaming onclose or SaveDetails makes
			// these calls do nothing.
			Invoke ("onclose", 0.2f);
		}
	}

	void onclose()
	{
		StackManager.Instance.OnBackButtonPressed (true);
	}

	public void OnSaveButtonPressed (Button clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.Instance.DisableInputForDelay (0.5f);
			Invoke ("SaveDetails", 0.2f);
		}
	}

	void SaveDetails()
	{
		bool changedAvatar = false;
		bool changedName = false;
		// && binds tighter than ||, so this is true when the pick changed, or when online and
		// logged in.
		if (UserProfile.avatarId != oldSelectedAvatarId || UserProfile.instance.isInternetAvailable() && FacebookHelper.instance.isUserLoggedIn())
		{
			changedAvatar = true;
			UserProfile.avatarId = oldSelectedAvatarId;
			PlayerPrefs.SetInt("AvatarID", UserProfile.avatarId);
		}
		// Unchanged or whitespace-only text keeps the old name.
		if (NameBefore != nameField.text && !string.IsNullOrEmpty(nameField.text.Trim()))
		{
			changedName = true;
			UserProfile.UserName = nameField.text;
			UserProfile.instance.SetUserName(UserProfile.UserName);
		}
		if(changedAvatar || changedName)
		{
			PlayerPrefs.SetInt("setAvatarByUser", 1);
			Singleton<DataBaseManager>.Instance.SetPlayersAvatarId(UserProfile.uniqueId, UserProfile.avatarId);
		}

		if(OnDataChanged != null)
			OnDataChanged ();
		
		StackManager.Instance.OnBackButtonPressed (true);
	}

	/// <summary>
	/// Moves the badge from the previous pick to the new one and updates the preview. For example,
	/// with old 3 and a click on 5, avatar_5 is badged and avatar_3 is cleared, then old becomes 5
	/// and current 0.
	/// </summary>
	void AssingnAvatar()
	{
		Transform avatar = ScrollContent.Find("avatar_" + CurrentSelectedAvatarId);
		AvatarImages data = useravtarData.lst_avatarImages.Find(o => o.avatarId == CurrentSelectedAvatarId);
		if (data != null) 
		{
			avatar.GetComponent<Image> ().sprite = data.avatarImage;
			avatar.transform.Find ("badge").gameObject.SetActive (true);
			selectedAvatarSprite.sprite = data.avatarImage;
		}

		if (oldSelectedAvatarId != CurrentSelectedAvatarId) 
		{
			Transform oldavatar = ScrollContent.Find("avatar_" + oldSelectedAvatarId);
			oldavatar.transform.Find ("badge").gameObject.SetActive (false);
		}
		oldSelectedAvatarId = CurrentSelectedAvatarId;
		CurrentSelectedAvatarId=0;
	}

	void OnAvatarButtonClicked (int Id)
	{
		if (InputController.canInput)
		{
			CurrentSelectedAvatarId = Id;
			AssingnAvatar ();
		}
	}

	public void ClearName()
	{
		nameField.text = string.Empty;
	}
	public void OnValueChange(string s)
	{
		if (nameField.text.Length > 15) 
		{
			// Caps the text at 16 characters, so a 20-character entry keeps its first 16.
			nameField.text = nameField.text.Substring(0,16);
		}
	}
	#endregion
    Vector2 DownPosition;
    bool hasSwiped;
}
