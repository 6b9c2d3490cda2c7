/*
 * Handles finger-release input and power-button taps for the game board. onTouchUpCoroutine first
 * casts a ray through the UI camera against layers 9 and 13. If the object it hits carries the
 * same tag as the stored uiTag, the release goes to pause or to OnPowerTap. Otherwise it casts a
 * ray through the board camera on layer 8 and acts on whichever power-mode flag is set, or treats
 * it as an ordinary tap through triggerThis, moving tutorial stage counters on ccms forward along
 * the way. OnPowerTapUI reaches the same OnPowerTap switch from a button. The Trigger*Power
 * methods toggle a mode: a first tap spends a charge and sets the flag and powerUseMultiplier, and
 * a second tap refunds the charge and clears them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;

public partial class GameProcess : MonoBehaviour {
	
	/// <summary>
	/// Runs as a coroutine only because of the one-frame yield in help levels; every other path
	/// finishes within the same frame it starts in.
	/// </summary>
	private IEnumerator onTouchUpCoroutine(Vector2 pos){
		
		if(ccms != null) {
			
		// The screen position is turned into a ray from the UI camera, and its origin and
		// direction are then flattened to 2D for the Physics2D cast.
		Ray ray = GameUIController.instance.UICamera.ScreenPointToRay(new Vector3(pos.x,pos.y,0));
		// The mask (1 << 9) | (1 << 13) limits the cast to colliders on layers 9 and 13, with a
		// maximum distance of 10 units.
		RaycastHit2D rayhit = Physics2D.Raycast(new Vector2(ray.origin.x,ray.origin.y), 
		                                        new Vector2(ray.direction.x,ray.direction.y), 10, (1 << 9) | (1 << 13));
		
		// The UI branch needs a hit, a stored uiTag other than "Untagged", askedOnce false and
		// helpTouch true. If any of these fails, control falls through to the board branch below.
		if (rayhit.collider != null && uiTag != "Untagged" && !ccms.askedOnce && ccms.helpTouch){
			// In help levels canBeSwiped is dropped for one frame (yield return 0 resumes on the
			// next frame), so board-swipe handling that checks it is held off while this UI tap is
			// processed.
			if(ccms.helpLevel){
				if(ccms.canBeSwiped){
					ccms.canBeSwiped = false;
					yield return 0;
					ccms.canBeSwiped = true;
				}
			}
			// The tag under the finger at release must equal uiTag. A release over a different
			// tagged object, for example hit tag "7" with uiTag "2", matches no case and does
			// nothing.
			if (rayhit.transform.tag.Equals ("0") && uiTag.Equals ("0")) {
					ccms.CallPauseGame (rayhit.transform);
			} else if (rayhit.transform.tag.Equals ("7") && uiTag.Equals ("7")) {
					OnPowerTap (7);
			} else if (rayhit.transform.tag.Equals ("2") && uiTag.Equals ("2")) {
					OnPowerTap (2);
			} else if (rayhit.transform.tag.Equals ("8") && uiTag.Equals ("8") && !ccms.onFireOn) {
					OnPowerTap (8);
			} else if (rayhit.transform.tag.Equals ("9") && uiTag.Equals ("9")) {
					OnPowerTap (9);
			}
		}
		
		else if (ccms.canBeSwiped && !GamePlayUI.instance.isGamePaused && doCheckMove){
			// Clearing doCheckMove consumes the flag, so each release handles at most one board
			// action until other code sets it again.
			doCheckMove = false;
			
				// The power flags are checked in a fixed priority: swap, hammer, trigger, stripe
				// 1, stripe 2, wrap, rainbow, tear-surprise, break. Only the first flag that is
				// set acts, and the plain-tap path runs only when none is set.
				if(swapOnce){
				
					// Started by name, so this coroutine can be stopped by name with
					// StopCoroutine("swappingProcess").
					StartCoroutine("swappingProcess");
						
				}else if( hammerPower){
					// During hammer help stage 2, only a tap on the object named "3_3" applies the
					// hammer and ends the step. Taps anywhere else do nothing, and hammerPower
					// stays set.
					if(ccms.helpHammerPowerStage == 2 && Constants.showHelp){
						ray = boardCam.ScreenPointToRay(new Vector3(pos.x,pos.y,0));
						RaycastHit2D hitObjects = Physics2D.Raycast(new Vector2(ray.origin.x,ray.origin.y), new Vector2(ray.direction.x,ray.direction.y), 10, 1 << 8);
						GameObject onHit = hitObjects.collider != null? hitObjects.transform.gameObject: null;
						if(onHit != null && onHit.name.Equals("3_3")){
							ccms.helpHammerPowerStage = 0;
							transform.GetComponent<HelpHammerPower>().finishHelp1();
							StartCoroutine(HammerPower(true));
						}
					}else{
						StartCoroutine(HammerPower(true));
					}
				}
				else if(triggerPower)
					StartCoroutine(TriggerPower());
				else if(makeStripePower1)
					MakePower(1);
				else if(makeStripePower2)
					MakePower(2);
				else if(makeWrapPower){
					// Same tutorial guard for the wrap power: only the object named "5_2" is
					// accepted during help stage 2.
					if(ccms.helpBombPowerStage == 2 && Constants.showHelp){
						ray = boardCam.ScreenPointToRay(new Vector3(pos.x,pos.y,0));
						RaycastHit2D hitObjects = Physics2D.Raycast(new Vector2(ray.origin.x,ray.origin.y), new Vector2(ray.direction.x,ray.direction.y), 10, 1 << 8);
						GameObject onHit = hitObjects.collider != null? hitObjects.transform.gameObject: null;
						if(onHit != null && onHit.name.Equals("5_2")){
							ccms.helpBombPowerStage = 0;
							transform.GetComponent<HelpBombPower>().finishHelp1();
							MakePower(3);
						}
					}else{
						MakePower(3);
					}
				}
				else if(makeRainbowPower){
					// Rainbow tutorial guard. Unlike the hammer and wrap guards, it only resets
					// the stage and calls no helper component.
					if(ccms.helpPowerRainbowStage == 2 && Constants.showHelp){
						ray = boardCam.ScreenPointToRay(new Vector3(pos.x,pos.y,0));
						RaycastHit2D hitObjects = Physics2D.Raycast(new Vector2(ray.origin.x,ray.origin.y), new Vector2(ray.direction.x,ray.direction.y), 10, 1 << 8);
						GameObject onHit = hitObjects.collider != null? hitObjects.transform.gameObject: null;
						if(onHit != null && onHit.name.Equals("2_6")){
							ccms.helpPowerRainbowStage = 0;
							MakePower(4);
						}
					}else{
						MakePower(4);
					}
				}else if(tearSurprisePower){
					// Tear-surprise tutorial guard, which accepts only the object named "5_4".
					if(ccms.helpPowerOpenGiftStage == 2 && Constants.showHelp){
						ray = boardCam.ScreenPointToRay(new Vector3(pos.x,pos.y,0));
						RaycastHit2D hitObjects = Physics2D.Raycast(new Vector2(ray.origin.x,ray.origin.y), new Vector2(ray.direction.x,ray.direction.y), 10, 1 << 8);
						GameObject onHit = hitObjects.collider != null? hitObjects.transform.gameObject: null;
						if(onHit != null && onHit.name.Equals("5_4")){
							ccms.helpPowerOpenGiftStage = 0;
							tearThisSurprisePower();
						}
					}else{
						tearThisSurprisePower();
					}
				}
				else if(breakPower)
				 	StartCoroutine(HammerPower(true));
				else{
					
				
					// Plain tap: a second cast on board layer 8 finds the tapped cell object, if
					// any.
					ray = boardCam.ScreenPointToRay(new Vector3(pos.x,pos.y,0));
					RaycastHit2D hitObject = Physics2D.Raycast(new Vector2(ray.origin.x,ray.origin.y), new Vector2(ray.direction.x,ray.direction.y), 10, 1 << 8);

					// onHitGO is null when nothing on layer 8 was hit. Every name check below
					// tests for null first, and triggerThis receives the null value as it is.
					GameObject onHitGO = hitObject.collider != null? hitObject.transform.gameObject: null;
					
					// Only the first tutorial stage in this else-if chain that matches is
					// examined, so at most one of these five steps can advance on a single tap.
					if(ccms.helpMatch4Stage == 2 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("3_4")){
							ccms.helpMatch4Stage = 0;
							transform.GetComponent<HelpMatch4>().finish2Start3();
						}
					}else if(ccms.helpMatchLTStage == 2 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("3_1")){
							ccms.helpMatchLTStage = 3;
							transform.GetComponent<HelpMatchLT>().finish2Start3();
						}
					}else if(ccms.helpApple == 5 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("5_5")){
							ccms.helpApple = 6;
							transform.GetComponent<HelpApple>().finishThisHelp();
						}
					}else if(ccms.helpDragonStage == 2 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("1_6")){
							ccms.helpDragonStage = 3;
						}
					}else if(ccms.helpRocketStage == 2 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("4_3")){
							ccms.helpRocketStage = 3;
							transform.GetComponent<HelpRocket>().finish2Start3();
						}	
					}
					// Checked separately from the chain above, so a toy-match step can advance on
					// the same tap as one of those steps.
					if(ccms.helpMatchToyStage == 3 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("3_5")){
							ccms.helpMatchToyStage = 0;
							transform.GetComponent<HelpMatchToy>().finish3Start4();
						}
					}
					
					// With help shown, the tap triggers a move only if no listed tutorial state
					// blocks it. For example, helpTeddyStage 6 or 7, or any
					// helpMatchStripeWrapStage other than 0, suppresses triggerThis.
					if(Constants.showHelp){
						if(ccms.helpMatchStripeWrapStage != 1 && ccms.helpMatchLTStage != 4 && ccms.helpMatchSpecialWrap != 1 &&ccms.helpRainbowMatchStage != 1 && ccms.helpMatch5Stage != 3 && ccms.helpMatchStripeWrapStage == 0 && ccms.helpTeddyStage !=6 && ccms.helpTeddyStage !=7)
							StartCoroutine(triggerThis(onHitGO));
					}else{
						// With help off, every plain tap is passed to triggerThis.
						StartCoroutine(triggerThis(onHitGO));
					}
					
					// These stage updates run after triggerThis has been started. StartCoroutine
					// runs it up to its first yield, so its opening part sees the stage values
					// from before this tap.
					if(ccms.helpMatch5Stage == 2 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("7_3")){
							ccms.helpMatch5Stage = 3;
							transform.GetComponent<HelpMatch5>().finish2Start3();
						}
					}else if(ccms.helpTeddyStage == 1 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("2_2")){
							ccms.helpTeddyStage = 2;
						}
					}else if(ccms.helpTeddyStage == 2 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("2_2")){
							ccms.helpTeddyStage = 3;
						}
					}else if(ccms.helpTeddyStage == 3 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("2_2")){
							ccms.helpTeddyStage = 4;
							// Stage 3 to 4 and stage 5 to 6 are the two transitions that also
							// notify HelpTeddy.
							transform.GetComponent<HelpTeddy>().finish1Start2();
						}
					}else if(ccms.helpTeddyStage == 4 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("2_2")){
							ccms.helpTeddyStage = 5;
						}
					}else if(ccms.helpTeddyStage == 5 && Constants.showHelp){
						if(onHitGO != null && onHitGO.name.Equals("2_2")){
							ccms.helpTeddyStage = 6;
							transform.GetComponent<HelpTeddy>().finish2Start3();
						}
					}
				}
			}//doCheckMove check
		}
		
			// Reset on every release while ccms is set, so a stored UI tag applies to at most one
			// release.
			uiTag = "Untagged";
		
		}
	
	/// <summary>
	/// Button entry point; taps are dropped entirely while swiping is disabled.
	/// </summary>
	public void OnPowerTapUI(int powerId){
		if(ccms.canBeSwiped){
			StartCoroutine(OnPowerTapUI1(powerId));
		}
	}
	
	/// <summary>
	/// Same gating and one-frame swipe hold as the UI-raycast branch, but with no tag matching,
	/// because the caller supplies the power id directly.
	/// </summary>
	public IEnumerator OnPowerTapUI1(int powerId)
	{
		if(!ccms.askedOnce && ccms.helpTouch){
			
			if(ccms.helpLevel){
				if(ccms.canBeSwiped){
					ccms.canBeSwiped = false;
					yield return 0;
					ccms.canBeSwiped = true;
				}
			}
			OnPowerTap(powerId);
		}
	}

	/// <summary>
	/// Maps power ids to handlers; any id not listed is ignored. Id 3 has no tag case in the
	/// raycast branch, so it is reached only through OnPowerTapUI.
	/// </summary>
	void OnPowerTap(int powerID )
	{
		switch(powerID)
		{
		case 2:
			TriggerBombPower();
			break;
		case 3:
			if(GamePlay.instance.helpHammerPowerStage == 1){
				TriggerHammerPowerHelp();
			}else{
				TriggerHammerPower();
			}
			break;
		case 7:
			TriggerSwapPower();
			break;
		case 8:
			TriggerOnFirePower();
			break;
		case 9:
			TriggerScissorPower();
			break;

		}

	}

	//POWER 3 METHOD
	public void TriggerHammerPower()
	{
		// The delay is the time, in seconds, that input is disabled after the button is pressed.
		float delay = 0.5f;
		// Three outcomes. With no power in use and at least one hammer charge (slot 2), the hammer
		// is armed unless the game is paused or help is on screen. With a power in use, the hammer
		// is cancelled only if it is the active mode. With no power in use and no charges, the
		// shop opens.
		if(!GamePlayUI.instance.isPowerInUse && UserProfile.instance.GetPowerCount(2) > 0){
			if(!GamePlayUI.instance.isGamePaused && !GamePlayUI.instance.isHelpOnScreen){			
				InputController.instance.DisableInputForDelay(delay);
				
				InputController.instance.AddButtonTouchEffect(power3, true);
				
				InputController.instance.DisableInputForDelay(delay);
				
				hammerPower = true;
				
				// The multiplier stays at 5 while the hammer is armed and goes back to 1 on
				// cancel.
				ccms.powerUseMultiplier = 5;
				
				GamePlayUI.instance.isPowerInUse = true;
				// The stored count is read and written back minus one. For example, 3 becomes 2,
				// and a cancel restores it to 3.
				UserProfile.instance.SetPowerCount(2, UserProfile.instance.GetPowerCount(2) - 1);
				GamePlayUI.instance.setGamePowerTextCount(2);
				
				ccms.startPowerBtnAnim(power3);
	
				GamePlay.instance.startTapToGeneratePowerAnim(1);
			}
		}
		else if(GamePlayUI.instance.isPowerInUse){
			// If a different power is in use, this tap does nothing.
			if(hammerPower){

				InputController.instance.DisableInputForDelay(delay);
				
				InputController.instance.AddButtonTouchEffect(power3, true);
				
				UserProfile.instance.SetPowerCount(2, UserProfile.instance.GetPowerCount(2) + 1);
				GamePlayUI.instance.setGamePowerTextCount(2);
				
				ccms.endPowerBtnAnim(power3);
				StartCoroutine(GamePlay.instance.endTapToGeneratePowerAnim());
				

				StartHint();
				GamePlayUI.instance.isPowerInUse = false;
				
				hammerPower = false;
				ccms.powerUseMultiplier = 1;
				
				InputController.instance.DisableInputForDelay(delay);
			}	
		}else{
			InputController.instance.DisableInputForDelay(delay);
			
			InputController.instance.AddButtonTouchEffect(power3, true);
			// Opening the shop for the hammer also records hammerPowerFreeUsed as 1 and saves it.
			PlayerPrefs.SetInt("hammerPowerFreeUsed",1);
			PlayerPrefs.Save();
			showShop(2);			
		}
	}
	
	/// <summary>
	/// Tutorial version of the hammer tap. It takes its count from
	/// GameUIController.HammerPowerCount rather than checking UserProfile, and arming it does not
	/// set isPowerInUse.
	/// </summary>
	private void TriggerHammerPowerHelp(){
		float delay = 0.5f;
		InputController.instance.DisableInputForDelay(delay);
		
		InputController.instance.AddButtonTouchEffect(power3, true);
		
		if(!GamePlayUI.instance.isPowerInUse){
			
			if(!GamePlayUI.instance.isGamePaused){
				
				InputController.instance.DisableInputForDelay(delay);
				
				hammerPower = true;
				// Along with the hammer mode, reduceEnergyPower is set only on this tutorial path.
				reduceEnergyPower = true;
				
				PlayerPrefs.SetInt("HammerPowerHelpDone",1);
				
				// Only stage 1 spends the charge, updates the label and moves the tutorial to
				// stage 2. For example, a count of 2 shows "1".
				if(GamePlay.instance.helpHammerPowerStage == 1){
					GameUIController.instance.HammerPowerCount--;
					UserProfile.instance.SetPowerCount(2, GameUIController.instance.HammerPowerCount);
					power3.transform.Find("count").GetComponent<Text>().text = GameUIController.instance.HammerPowerCount.ToString();
					GamePlay.instance.helpHammerPowerStage = 2;
					GamePlay.instance.transform.GetComponent<HelpHammerPower>().finish1Start2();
				}
			}
		}else if(hammerPower){
			StartCoroutine(GamePlay.instance.endTapToGeneratePowerAnim());
			StartHint();
			GamePlayUI.instance.isPowerInUse = false;
			
			hammerPower = false;
			InputController.instance.DisableInputForDelay(delay);
		}
	}
	
	
	//POWER 2 METHOD
	private void TriggerBombPower(){
		float delay = 0.5f;
		if(!GamePlayUI.instance.isPowerInUse){
			// Activation needs normal input conditions, or bomb help stage 1 with help shown. The
			// tutorial step therefore works even when input or swiping would otherwise be blocked.
			if(((InputController.canInput && ccms.canBeSwiped && !GamePlayUI.instance.isGamePaused && !GamePlayUI.instance.isHelpOnScreen) || (ccms.helpBombPowerStage == 1 && Constants.showHelp))){
				
				InputController.instance.DisableInputForDelay(delay);
				
				InputController.instance.AddButtonTouchEffect(power2, true);
				
				bool done = false;
				if(ccms.helpBombPowerStage == 1 && Constants.showHelp){
					ccms.helpBombPowerStage = 2;
					OrientationDetector.instance.LockOrientation(true);
					transform.GetComponent<HelpBombPower>().finish1Start2();
					GamePlayUI.instance.isGamePaused = false;
					
					// A charge is spent on the tutorial only the first time wrapPowerHelpDone is
					// 0. Later tutorial runs arm the power without changing the count.
					if(PlayerPrefs.GetInt("wrapPowerHelpDone",0) == 0){
						PlayerPrefs.SetInt("wrapPowerHelpDone",1);
						PlayerPrefs.Save();
						
						UserProfile.instance.SetPowerStatus(1,1);
						if(GameUIController.instance.WrapPowerCount > 0 ){
							GameUIController.instance.WrapPowerCount--;
							UserProfile.instance.SetPowerCount(1, GameUIController.instance.WrapPowerCount);
							
							// The label shows the remaining count. At zero, the count and its
							// background are hidden and the add-power icon is shown instead.
							if(GameUIController.instance.WrapPowerCount > 0 ){
								power2.transform.Find("count").GetComponent<Text>().text = GameUIController.instance.WrapPowerCount.ToString();
								power2.transform.Find("count_bg").gameObject.SetActive(true);
							}else{
								power2.transform.Find("count").gameObject.SetActive(false);
								power2.transform.Find("count_bg").gameObject.SetActive(false);
								power2.transform.Find("add_power").gameObject.SetActive(true);
							}
						}
					}
					done = true;
					GameUIController.instance.LogFlurryEvent("Power_Used", "1_Power_Used", "Bomb_Power_Help");
					GameUIController.instance.LogFlurryEvent("Power_Used", "2_Bomb_Power_Used", "Bomb_Power_Used_Help");
					
					makeWrapPower = true;
					ccms.startPowerBtnAnim(power2);
					ccms.powerUseMultiplier = 2;
				}
				else if(GameUIController.instance.WrapPowerCount > 0){
					// A normal use spends a charge only if some board cell holds a candy tagged
					// "0". If none does, nothing is armed, done stays false and the count is kept.
					bool matchExists = false;
					
					foreach(List<BlockManager> li in ccms._BlockList){
						foreach(BlockManager c in li){
							if(c._Candy != null && c._Candy.tag == "0"){
								matchExists = true;
								break;
							}
						}
						// The inner break only leaves one row, so this second check stops the
						// outer loop as soon as a match is found.
						if(matchExists)
							break;
					}
					if(matchExists){
						GameUIController.instance.WrapPowerCount--;
						if(GameUIController.instance.WrapPowerCount > 0 ){
							power2.transform.Find("count").GetComponent<Text>().text = GameUIController.instance.WrapPowerCount.ToString();
							power2.transform.Find("count_bg").gameObject.SetActive(true);
							power2.transform.Find("add_power").gameObject.SetActive(false);
						}else{
							if(GameUIController.instance.WrapPowerCount < 1 ){
								power2.transform.Find("count").GetComponent<Text>().text = "0";
							}
							power2.transform.Find("count").gameObject.SetActive(false);
							power2.transform.Find("count_bg").gameObject.SetActive(false);
							power2.transform.Find("add_power").gameObject.SetActive(true);
						}
						done = true;

						GameUIController.instance.LogFlurryEvent("Power_Used", "1_Power_Used", "Bomb_Power_Other");
						
						ccms.startPowerBtnAnim(power2);
						UserProfile.instance.SetPowerCount(1, GameUIController.instance.WrapPowerCount);
						
						makeWrapPower = true;
						// The tap-to-generate animation takes an index: 0 for bomb here, 2 for
						// swap below, 1 for hammer.
						ccms.startTapToGeneratePowerAnim(0);
						ccms.powerUseMultiplier = 2;
						
					}
				}
				else{
					showShop(1);
				}
				
				// Usage is logged as free until wrapPowerFreeUsed is set. For example, with a
				// count of 1, the use drops it to 0, is logged as free because the flag is still
				// 0, and then the block below sets the flag, so later uses are logged in the other
				// category.
				if(done){
					ccms.bombPowerUsedInLevel = true;
					GameUIController.instance.LogFlurryEvent("Level_Status_After_Power_Used","7_Power_and_Onfire_Using_In_Level","Bomb_Power");
					if(PlayerPrefs.GetInt("wrapPowerFreeUsed",0) == 0){
						GameUIController.instance.LogFlurryEvent("Power_Used", "2_Bomb_Power_Used", "Bomb_Power_Used_Free");
						GameUIController.instance.LogFlurryEvent("Power_Used", "5_Bomb_Power_Used_Free", UserProfile.CurrentLevel.ToString());
					}else{
						GameUIController.instance.LogFlurryEvent("Power_Used", "2_Bomb_Power_Used", "Bomb_Power_Used_Coins");
						GameUIController.instance.LogFlurryEvent("Power_Used", "6_Bomb_Power_Used_Coins", UserProfile.CurrentLevel.ToString());
					}
					
				}
				// Runs whether or not a charge was spent here, so an empty count also marks the
				// flag, including when the shop was opened.
				if(GameUIController.instance.WrapPowerCount <= 0){
					PlayerPrefs.SetInt("wrapPowerFreeUsed",1);
					PlayerPrefs.Save();
				}
			}
		}
		else if(makeWrapPower && InputController.canInput){
			ccms.endPowerBtnAnim(power2);
			StartCoroutine(GamePlay.instance.endTapToGeneratePowerAnim());
			GamePlayUI.instance.isPowerInUse = false;
			
			InputController.instance.DisableInputForDelay(delay);
			
			InputController.instance.AddButtonTouchEffect(power2, true);
			makeWrapPower = false;
			ccms.powerUseMultiplier = 1;
			GameUIController.instance.WrapPowerCount++;
			
			UserProfile.instance.SetPowerCount(1, GameUIController.instance.WrapPowerCount);
			
			// When the refund lifts the count from 0 to 1, the count widgets are visible again and
			// the add-power icon is hidden.
			if(GameUIController.instance.WrapPowerCount == 1){
				power2.transform.Find("add_power").gameObject.SetActive(false);
				power2.transform.Find("count").gameObject.SetActive(true);
				power2.transform.Find("count_bg").gameObject.SetActive(true);
			}
			
			power2.transform.Find("count").GetComponent<Text>().text = GameUIController.instance.WrapPowerCount.ToString();
			InputController.instance.DisableInputForDelay(delay);
		}
		
		
	}
	
	//POWER 7 METHOD
	private void TriggerSwapPower(){
		float delay = 0.5f;
		if(!GamePlayUI.instance.isPowerInUse){
			// Same entry conditions as the bomb power, with swap help stage 1 as the override.
			if(((InputController.canInput && ccms.canBeSwiped && !GamePlayUI.instance.isGamePaused && !GamePlayUI.instance.isHelpOnScreen) || (ccms.helpPowerSwapStage == 1 && Constants.showHelp))){
				
				InputController.instance.AddButtonTouchEffect(power7, true);
				
				InputController.instance.DisableInputForDelay(delay);
				
				bool done = false;
				if(ccms.helpPowerSwapStage == 1 && Constants.showHelp){
					ccms.helpPowerSwapStage = 2;
					
					transform.GetComponent<HelpSwapPower>().finish1Start2();
					
					// As with the bomb, only the first tutorial run spends a swap charge (slot 3)
					// and marks the power status.
					if(PlayerPrefs.GetInt("swapPowerHelpDone",0) == 0){
						PlayerPrefs.SetInt("swapPowerHelpDone",1);
						PlayerPrefs.Save();
						
						UserProfile.instance.SetPowerStatus(3,1);
						if(GameUIController.instance.SwapPowerCount > 0 ){
							GameUIController.instance.SwapPowerCount--;
							UserProfile.instance.SetPowerCount(3, GameUIController.instance.SwapPowerCount);
							
							if(GameUIController.instance.SwapPowerCount > 0 ){
								power7.transform.Find("count").GetComponent<Text>().text = GameUIController.instance.SwapPowerCount.ToString();
								power7.transform.Find("count_bg").gameObject.SetActive(true);
								power7.transform.Find("add_power").gameObject.SetActive(false);
							}else{
								if(GameUIController.instance.SwapPowerCount < 1 ){
									power7.transform.Find("count").GetComponent<Text>().text = "0";
								}
								power7.transform.Find("count").gameObject.SetActive(false);
								power7.transform.Find("count_bg").gameObject.SetActive(false);
								power7.transform.Find("add_power").gameObject.SetActive(true);
							}
						}
					}
					done = true;
					GameUIController.instance.LogFlurryEvent("Power_Used", "1_Power_Used", "Swap_Power_Help");
					GameUIController.instance.LogFlurryEvent("Power_Used", "3_Swap_Power_Used", "Swap_Power_Used_Help");
					
					ccms.startPowerBtnAnim(power7);
					// canRevertSwapPower allows the tap below to cancel. Both flags must still be
					// true for the refund branch to run.
					swapOnce = true;
					canRevertSwapPower = true;
					ccms.powerUseMultiplier = 5;
				}
				else if(GameUIController.instance.SwapPowerCount > 0 ){
					GameUIController.instance.SwapPowerCount--;
					UserProfile.instance.SetPowerCount(3, GameUIController.instance.SwapPowerCount);
					
					if(GameUIController.instance.SwapPowerCount > 0 ){
						power7.transform.Find("count").GetComponent<Text>().text = GameUIController.instance.SwapPowerCount.ToString();
						power7.transform.Find("count_bg").gameObject.SetActive(true);
						power7.transform.Find("add_power").gameObject.SetActive(false);
					}else{
						if(GameUIController.instance.SwapPowerCount < 1 ){
							power7.transform.Find("count").GetComponent<Text>().text = "0";
						}
						power7.transform.Find("count").gameObject.SetActive(false);
						power7.transform.Find("count_bg").gameObject.SetActive(false);
						power7.transform.Find("add_power").gameObject.SetActive(true);
					}
					done = true;

					GameUIController.instance.LogFlurryEvent("Power_Used", "1_Power_Used", "Swap_Power_Other");
					
					ccms.startPowerBtnAnim(power7);
					swapOnce = true;
					canRevertSwapPower = true;
					
					ccms.powerUseMultiplier = 5;
					ccms.startTapToGeneratePowerAnim(2);
				}else{
					// With no swap charges left, the shop opens for slot 3 instead.
					showShop(3);
				}
				
				if(done){
					ccms.swapPowerUsedInLevel = true;
					GameUIController.instance.LogFlurryEvent("Level_Status_After_Power_Used","7_Power_and_Onfire_Using_In_Level","Swap_Power");
					// Free or other usage is logged depending on swapPowerFreeUsed, which the
					// block below sets once the count reaches zero.
					if(PlayerPrefs.GetInt("swapPowerFreeUsed",0) == 0){
						GameUIController.instance.LogFlurryEvent("Power_Used", "3_Swap_Power_Used", "Swap_Power_Used_Free");
						GameUIController.instance.LogFlurryEvent("Power_Used", "7_Swap_Power_Used_Free", UserProfile.CurrentLevel.ToString());
					}else{
						GameUIController.instance.LogFlurryEvent("Power_Used", "3_Swap_Power_Used", "Swap_Power_Used_Coins");
						GameUIController.instance.LogFlurryEvent("Power_Used", "8_Swap_Power_Used_Coins", UserProfile.CurrentLevel.ToString());
					}
				}
				if(GameUIController.instance.SwapPowerCount <= 0){
					PlayerPrefs.SetInt("swapPowerFreeUsed",1);
					PlayerPrefs.Save();
				}
			}
		}else if(swapOnce && canRevertSwapPower && InputController.canInput){
			
			ccms.endPowerBtnAnim(power7);
			StartCoroutine(ccms.endTapToGeneratePowerAnim());
			GamePlayUI.instance.isPowerInUse = false;
			swapOnce = false;
			canRevertSwapPower = false;
			
			ccms.powerUseMultiplier = 1;
			GameUIController.instance.SwapPowerCount++;
			
			UserProfile.instance.SetPowerCount(3, GameUIController.instance.SwapPowerCount);
			
			// A refund from 0 to 1 restores the count widgets and hides the add-power icon, the
			// same as the bomb cancel.
			if(GameUIController.instance.SwapPowerCount == 1){
				power7.transform.Find("add_power").gameObject.SetActive(false);
				power7.transform.Find("count").gameObject.SetActive(true);
				power7.transform.Find("count_bg").gameObject.SetActive(true);
			}
			
			power7.transform.Find("count").GetComponent<Text>().text = GameUIController.instance.SwapPowerCount.ToString();

			InputController.instance.AddButtonTouchEffect(power7, true);
			InputController.instance.DisableInputForDelay(delay);
			
		}
		
		
	}
}
