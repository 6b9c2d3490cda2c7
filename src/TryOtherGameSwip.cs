/*
 * Runs a horizontal image carousel with four page dots. Every move shifts all Images by 600 units
 * over 0.5 s, then animComp updates the dots; StartAnimation reschedules itself every 5 s,
 * bouncing back at either end. A drag moves one page toward the drag and restarts that 5 s timer.
 */
using LannoLin.Controllers;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TryOtherGameSwip : MonoBehaviour, IDragHandler, IBeginDragHandler
{
	private bool canInputLocal = true;
	private Vector2 touchDownPos = Vector2.zero;
	private Vector2 SwipeMovePosition = Vector2.zero;
	/// <summary>
	/// Current auto-advance direction: 1 moves to the next image, -1 to the previous.
	/// </summary>
	private int direction = 1;
	public GameObject circle1;
	public GameObject circle2;
	public GameObject circle3;
	public GameObject circle4;
	public Sprite circle1Img;
	public Sprite circle2Img;

	/// <summary>
	/// Index of the image on screen; the moves below keep it within 0 to Images.Count - 1.
	/// </summary>
	public int CurrentOnScreenimage;

	public List<Transform> Images = new List<Transform>();

	/// <summary>
	/// Runs 0.5 s after each move, matching the tween length; circle1Img marks the dot of the
	/// current image and circle2Img all others, for indices 0 to 3.
	/// </summary>
	void animComp()
	{
		if(CurrentOnScreenimage==0)
		{
			if(circle1!=null && circle2!=null)
			{
				circle1.GetComponent<Image>().sprite = circle1Img;
				circle2.GetComponent<Image>().sprite = circle2Img;
				circle3.GetComponent<Image>().sprite = circle2Img;
				circle4.GetComponent<Image>().sprite = circle2Img;
			}
		}
		else if(CurrentOnScreenimage==1)
		{
			if(circle1!=null && circle2!=null)
			{
				circle1.GetComponent<Image>().sprite = circle2Img;
				circle2.GetComponent<Image>().sprite = circle1Img;
				circle3.GetComponent<Image>().sprite = circle2Img;
				circle4.GetComponent<Image>().sprite = circle2Img;
			}
		}
		else if(CurrentOnScreenimage==2)
		{
			if(circle1!=null && circle2!=null)
			{
				circle1.GetComponent<Image>().sprite = circle2Img;
				circle2.GetComponent<Image>().sprite = circle2Img;
				circle3.GetComponent<Image>().sprite = circle1Img;
				circle4.GetComponent<Image>().sprite = circle2Img;
			}
		}
		else if(CurrentOnScreenimage==3)
		{
			if(circle1!=null && circle2!=null)
			{
				circle1.GetComponent<Image>().sprite = circle2Img;
				circle2.GetComponent<Image>().sprite = circle2Img;
				circle3.GetComponent<Image>().sprite = circle2Img;
				circle4.GetComponent<Image>().sprite = circle1Img;
			}
		}

	}



	void OnEnable(){
		// Cancelling first keeps a re-enable from leaving two pending timers.
		CancelInvoke ("StartAnimation");
		Invoke ("StartAnimation",5f);
	}

	void IBeginDragHandler.OnBeginDrag (PointerEventData eventData)
	{
		if (InputController.canInput) {
			touchDownPos = eventData.position;
		}
	}

	void IDragHandler.OnDrag (PointerEventData eventData)
	{
		if (InputController.canInput) {
			SwipeMovePosition = eventData.position;
			// Dragging right (x grows) asks for the previous image, dragging left for the next
			// one.
			if (SwipeMovePosition.x - touchDownPos.x > 0)
			{
				// Move to right
				InputController.instance.DisableInputForDelay(1f);
				OnSwipe(-1);

			}
			else if(SwipeMovePosition.x - touchDownPos.x < 0) 
			{
				// Move Left
				InputController.instance.DisableInputForDelay(1f);
				OnSwipe(1);
			}
		}
	}

	void OnSwipe(int SwipeDirection)
	{
		if (SwipeDirection == 1) {
			// A swipe past either end is ignored, and the pending auto-advance then keeps its
			// schedule.
			if (CurrentOnScreenimage < Images.Count - 1) {
				// The pending timer is cancelled because StartAnimation schedules a new one 5 s
				// after this move.
				CancelInvoke ("StartAnimation");
				direction = SwipeDirection;
				StartAnimation ();
			}
		}
		else {
			if (CurrentOnScreenimage > 0) {
				CancelInvoke ("StartAnimation");
				direction = SwipeDirection;
				StartAnimation ();
			}
		}
	}

	private void StartAnimation()
	{
		
		InputController.instance.DisableInputForDelay(0.8f);
		if (direction == 1) {
			if (CurrentOnScreenimage < Images.Count - 1) {
				CurrentOnScreenimage++;
				foreach (Transform image in Images) {
					float x = image.transform.GetComponent<RectTransform> ().anchoredPosition.x;
					image.transform.GetComponent<RectTransform> ().DOAnchorPosX (x - 600, 0.5f).SetEase(Ease.Linear);
				}
			} else {
				// At the end, e.g. index 3 of 4 images, the direction flips to -1 and the carousel
				// steps back to index 2.
				if (CurrentOnScreenimage == Images.Count - 1) {
					direction = -1;
					CurrentOnScreenimage--;
					foreach (Transform image in Images) {
						float x = image.transform.GetComponent<RectTransform> ().anchoredPosition.x;
						image.transform.GetComponent<RectTransform> ().DOAnchorPosX (x + 600, 0.5f).SetEase(Ease.Linear);
					}
				}
			}
		}else{
			if (CurrentOnScreenimage > 0) {
				CurrentOnScreenimage--;
				foreach (Transform image in Images) {
					float x = image.transform.GetComponent<RectTransform> ().anchoredPosition.x;
					image.transform.GetComponent<RectTransform> ().DOAnchorPosX (x + 600, 0.5f).SetEase(Ease.Linear);
				}
			} else {
				// Mirror case: at index 0 the direction flips to 1 and the carousel steps forward
				// to index 1.
				if (CurrentOnScreenimage == 0) {
					direction = 1;
					CurrentOnScreenimage++;
					foreach (Transform image in Images) {
						float x = image.transform.GetComponent<RectTransform> ().anchoredPosition.x;
						image.transform.GetComponent<RectTransform> ().DOAnchorPosX (x - 600, 0.5f).SetEase(Ease.Linear);
					}
				}
			}
		}

		Invoke("animComp",0.5f);
		Invoke ("StartAnimation",5f);
	}
}
