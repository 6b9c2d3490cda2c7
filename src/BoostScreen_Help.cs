/*
 * Keeps a power object visible above the help overlay and closes the overlay on a backdrop tap.
 * SetPowerDetails gives the object an overriding Canvas and stops its Unlocked image catching
 * raycasts, and OnDisable undoes both.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class BoostScreen_Help : MonoBehaviour {

	public Text displayHelp;
	GameObject power;

	void Start ()
	{
	}

	public void SetPowerDetails(GameObject PowerData)
	{
		power = PowerData;

		power.AddComponent<Canvas> ();
		power.GetComponent<Canvas> ().overrideSorting = true;
		power.transform.Find ("Unlocked").GetComponent<Image> ().raycastTarget = false;
	}
	public void OnBlackScreenPressed()
	{
		if (InputController.canInput) 
		{
			InputController.instance.DisableInputForDelay (0.5f);
			Invoke ("OnClose", 0.4f);
		}
	}

	void OnDisable()
	{
		// SetPowerDetails must have run before this is disabled, because power is read here.
		power.transform.Find ("Unlocked").GetComponent<Image> ().raycastTarget = true;
		Destroy(power.GetComponent<Canvas>());
	}

	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed (true);
	}

}
