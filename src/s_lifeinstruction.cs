/*
 * While enabled, listens for touches on an instruction screen. Tapping the text_Continue collider,
 * when input is allowed, plays the touch effect, locks input for 0.5 s and asks StackManager to go
 * back.
 */
using UnityEngine;
using LannoLin.Controllers;

public class s_lifeinstruction : MonoBehaviour {
	void OnEnable()
	{
        Gesture.onTouchDownE += OnTouchDownEvent;
        Gesture.onMouse1DownE += OnTouchDownEvent;
	}

	void OnDisable()
	{
		// Every disable writes 2 under this PlayerPrefs key.
		PlayerPrefs.SetInt ("Energy_Instuction", 2);

		Gesture.onTouchDownE -= OnTouchDownEvent;
        Gesture.onMouse1DownE -= OnTouchDownEvent;
	}
	private void OnTouchDownEvent(Vector2 pos)
    {
        Ray ray = GameUIController.instance.UICamera.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10);

        if (hit.collider != null && hit.collider.name == "text_Continue" && InputController.canInput)
        {
            InputController.instance.AddButtonTouchEffect(hit.transform);
            InputController.instance.DisableInputForDelay(0.5f);
            StackManager.instance.OnBackButtonPressed(true);
        }
    }
}
