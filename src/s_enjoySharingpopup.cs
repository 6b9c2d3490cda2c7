/*
 * Runs a sharing popup. While enabled, it listens for touch-up and mouse-up events and moves an
 * arrow back and forth. When the close button is hit, it goes back through StackManager.
 */
using UnityEngine;

public class s_enjoySharingpopup : MonoBehaviour {

	private Transform thisTransform;

	void OnEnable()
	{
		// Handlers are added here and removed in OnDisable, so they are active only while the
		// popup is, and they do not pile up across re-enables.
		Gesture.onTouchUpE += OnTouchDown;
		Gesture.onMouse1UpE += OnTouchDown ;

		thisTransform = transform.Find ("PopupBox");
		iTween.MoveTo(thisTransform.Find("arrow").gameObject, iTween.Hash("x", 2.1f,"easeType",iTween.EaseType.linear,"loopType",iTween.LoopType.pingPong,"time",1f,"islocal",true));

	}

	void OnTouchDown(Vector2 pos) 
	{    
		Ray ray = LannoLin.Controllers.GameUIController.instance.UICamera.ScreenPointToRay(pos);
		
		// Casts up to 10 units from the UI camera and hits only 2D colliders on the UI layer.
		RaycastHit2D hitPoint = Physics2D.Raycast(ray.origin,ray.direction,10,1 << LayerMask.NameToLayer("UI"));
		if(hitPoint.collider!=null )
		{
			if(hitPoint.transform.name == "btn-close-sharing")
			{
				// Input is locked for 0.5 seconds and a touch effect is added. The close then runs
				// after Invokedelay.
				if(LannoLin.Controllers.InputController.canInput)
				{
				LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
				LannoLin.Controllers.InputController.instance.AddButtonTouchEffect(hitPoint.transform);
					Invoke("OnCloseClick",LannoLin.Controllers.GameUIController.instance.Invokedelay);
				}
			}
		}
	}

	void OnCloseClick()
	{
		LannoLin.Controllers.StackManager.instance.OnBackButtonPressed (true);
	}

	void OnDisable()
	{
		Gesture.onTouchUpE -= OnTouchDown;
		Gesture.onMouse1UpE -= OnTouchDown ;
	}

}
