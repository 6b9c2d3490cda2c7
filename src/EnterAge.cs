/*
 * Runs a numeric keypad popup that collects the user's age. It accepts up to three digits with no
 * leading zero and dims the OK button until a digit is entered. OKPressed schedules Enterdetails,
 * which stores the age in UserProfile and PlayerPrefs, sets the age flags around 13, and closes
 * the popup through StackManager. While the popup is enabled, GameUIController marks the side
 * panel as open.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class EnterAge : MonoBehaviour {

	public Text inputField;
	public Image btnOk;
	public GameObject imgBlink;
	public string userAge =string.Empty;

	void Start ()
	{
		Invoke ("LogAgePopupOpened",1f);
		// The OK button and its label outline start at 0.7 alpha, which shows them as inactive
		// while the field is empty.
		btnOk.color = new Color(1f,1f,1f,0.7f);
		btnOk.transform.Find("txt_ok").GetComponent<Text>().color = btnOk.color;
		Color clr = btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor;
		clr.a = 0.7f;
		btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor = clr;
	}

	void LogAgePopupOpened()
	{
	}
	
	void OnEnable()
	{
		GameUIController.instance.isSidePanelOpen = true;
		if (btnOk != null)
		{
			// Japanese and Korean locales label the button with the ok text, and every other
			// locale uses txtContinue.
			if(LocaleManager._instance.currentLocale.languageLocale == "JA" || LocaleManager._instance.currentLocale.languageLocale == "KO")
			{
				btnOk.transform.Find("txt_ok").GetComponent<Text>().setTextWithID("ok");
			}
			else
			{
				btnOk.transform.Find("txt_ok").GetComponent<Text>().setTextWithID("txtContinue");
			}
		}
	}
	
	void OnDisable()
	{
		GameUIController.instance.isSidePanelOpen = false;
	}

	public void NumberPressed(Transform btnName)
	{
		if (imgBlink != null) {
			if(imgBlink.activeSelf)
				imgBlink.SetActive(false);
		}
		GameUIController.instance.OnButtonTap ((Button)null, true);
		// Once three digits are entered, further presses still play the tap but change nothing.
		if(userAge.Length<3)
		{
			// The button's name must be a single digit. A 0 is appended only after another digit,
			// so pressing 0 first leaves the field empty.
			if(int.Parse(btnName.name) == 0)
			{
				if(userAge.Length>0)
				{
					inputField.text += btnName.name;
					userAge = inputField.text;
				}
			}
			else
			{
				inputField.text += btnName.name;
				userAge = inputField.text;
			}

			if(userAge.Length>0)
			{
				btnOk.color = new Color(1f,1f,1f,1f);
				btnOk.transform.Find("txt_ok").GetComponent<Text>().color = btnOk.color;
				Color clr = btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor;
				clr.a = 1f;
				btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor = clr;
			}
		}
	}

	public void CancelPressed(Transform button)
	{
		if (imgBlink != null) {
			imgBlink.SetActive(true);
		}
		inputField.text = string.Empty;
		userAge = inputField.text;
		
		// Clears the entry and dims the OK button and its outline to 0.8 alpha.
		btnOk.color = new Color(1f,1f,1f,0.8f);
		btnOk.transform.Find("txt_ok").GetComponent<Text>().color = btnOk.color;
		Color clr = btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor;
		clr.a = 0.8f;
		btnOk.transform.Find("txt_ok").GetComponent<Outline>().effectColor = clr;
		GameUIController.instance.OnButtonTap ((Button)null, true);
	}

	public void OKPressed(Transform button)
	{
		// An empty entry makes OK do nothing, with no tap sound.
		if(userAge.Length>0) 
		{
			GameUIController.instance.OnButtonTap ((Button)null, true);
			Invoke("Enterdetails", 0.3f);
		}
	}
	
	void Enterdetails()
	{
		UserProfile.Me_Age = int.Parse(userAge);
		PlayerPrefs.SetInt("userage", int.Parse(userAge));

		// For example, 12 clears both isAgeAbove13 and AWSSync, while 13 sets isAgeAbove13 and
		// leaves AWSSync unchanged.
		if (int.Parse (userAge) >= 13) {
			Constants.isAgeAbove13 = true;
		} else {
			Constants.AWSSync = false;
			Constants.isAgeAbove13 = false;
		}
		
		Invoke ("OnClose", 0.5f);
	}
	
	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed (true);
	}

	public void onPrivacyPolicyClicked()
	{
		GameUIController.instance.OnButtonTap ((Button)null, true);
		Invoke ("OpenURL", 0.3f);

	}
	
	void OpenURL()
	{
		Application.OpenURL("http://www.studio.example/family_privacy_policy.php");
	}
}
