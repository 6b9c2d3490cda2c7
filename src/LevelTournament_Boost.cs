/*
 * Builds a pre-level boost screen for tournament and regular levels. When it is enabled it shows
 * the title, refreshes the state of powers 4 to 6, writes their prices, creates one objective tile
 * per goal read from the level's XML, and marks tournament level progress. Tapping a power toggles
 * it on, either by spending a stored charge or by buying one with coins, and tapping it again
 * undoes that purchase. Play takes one life and, after short delays, opens the gameplay screen and
 * hands it this screen's powerDetails list. When it is disabled it destroys the objective clones
 * and clears the direct-purchase flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using LannoLin.Controllers;
using LannoLin;

public class LevelTournament_Boost : MonoBehaviour, INavigationController {

	/// <summary>
	/// Title label, filled by SetTitleText after a 0.1 second delay.
	/// </summary>
	public Text txtLevelNo;
	/// <summary>
	/// Inactive prototype for objective tiles; clones go under its parent, and OnDisable keeps only
	/// the child named "objective".
	/// </summary>
	public Transform ObjectiveTemplate;
	public Transform ObjectiveRootContainer;
	public Transform powerContainer;
	public Transform LevelContainer;
	public Sprite icon_CurrentLevel,icon_CompletedLevel;

	[SerializeField]
	public List<PowerDetails>powerDetails;

	/// <summary>
	/// Replaced in ShowLevelObjective by whatever the level's Objectives element holds, so the
	/// initial size is not what sets its length.
	/// </summary>
	private bool[] objectives=new bool[5];
	
	void OnEnable(){
		Invoke("SetTitleText", 0.1f);
		
		// GetPowerData runs before the price labels are written, and it activates each Power_N
		// node first.
		GetPowerData();
		
		// These fixed numbers only set the label text; a purchase charges each power's coinValue,
		// which is a separate value.
		int historyJumpPrice =  8;
		int candyBombJumpPrice =10;
		int bombPrice = 9;
		
		powerContainer.Find("Power_4/Unlocked/coin_bg/coin_amount").GetComponent<Text>().text = historyJumpPrice.ToString();
		powerContainer.Find("Power_5/Unlocked/coin_bg/coin_amount").GetComponent<Text>().text = candyBombJumpPrice.ToString();
		powerContainer.Find("Power_6/Unlocked/coin_bg/coin_amount").GetComponent<Text>().text = bombPrice.ToString();
		
		ShowLevelObjective();
		DisplayLevelStatus();
	}

	void ShowLevelObjective(){

		bool isLocalLevel = false;
		XDocument xmlRoot=new XDocument();

		// An empty special theme means a normal level, loaded from resources or the editor server;
		// any other theme loads from a tournament folder.
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty) {
			if(GameEditor.localPath){
				// Pick the resource suffix for this level's type. For example, level 12 of type
				// MediumPlus loads "Level-12_MP", and any unlisted type keeps the plain name.
				LevelType type = LevelLoader.instance.GetLevelType(UserProfile.CurrentLevel);
				string levelName = "Level-" + UserProfile.CurrentLevel;
				switch(type){
				case LevelType.Regular:
					levelName = "Level-" + UserProfile.CurrentLevel;
					break;
				case LevelType.Alternate:
					levelName = "Level-" + UserProfile.CurrentLevel+"_1";
					break;
				case LevelType.MediumPlus:
					levelName = "Level-" + UserProfile.CurrentLevel+"_MP";
					break;
				case LevelType.SuperEasy:
					levelName = "Level-" + UserProfile.CurrentLevel+"_SP";
					break;
				}
				
				// A special-level file in the persistent SpecialLevels directory takes precedence;
				// the typed resource name is used only when that lookup returns null.
				xmlRoot = UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel + "_SPL", XMLParser.PersistantDirectory.SpecialLevels.ToString());
				if(xmlRoot != null){
				}else{
					xmlRoot = XDocument.Parse(Resources.Load("Xmls/Levels/" + levelName).ToString());
				}
			}else{
				// The user "Res" reads bundled resources; any other user reads that user's level
				// file from the test-levels folder under ServerSettings.Host.
				if(Constants.currentUser.Equals("Res")) {
					if(isLocalLevel){
						if(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel + "_1")!= null){
							xmlRoot = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel+"_1").ToString());
						}else{
							isLocalLevel = false;
							xmlRoot = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel).ToString());
						}
					}else{
						xmlRoot = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel).ToString());
					}
				} else {
					if(isLocalLevel){
						xmlRoot = XDocument.Load((ServerSettings.Host + "/and-apk/Unity/Match3CristmasLevels/creatorsTestingLevels/" + Constants.currentUser + "/Levels/Level-" + UserProfile.CurrentLevel + "_1.xml").ToString());
					}else{
						xmlRoot = XDocument.Load((ServerSettings.Host + "/and-apk/Unity/Match3CristmasLevels/creatorsTestingLevels/" + Constants.currentUser + "/Levels/Level-" + UserProfile.CurrentLevel + ".xml").ToString());
					}
				}
			}
		} else {
			// A tournament level number may be remapped. With CurrentLevel 3, a mapping {3:17},
			// the Level_5 theme and levelSlot 2, the path is "Xmls/Levels/Level5_2/Level-17".
			int randomLevelNum = UserProfile.CurrentLevel;
			if(Singleton<TournamentManager>.Instance.RandomlevelDetails.Count > 0 && Singleton<TournamentManager>.Instance.RandomlevelDetails.ContainsKey(randomLevelNum)){
				randomLevelNum = Singleton<TournamentManager>.Instance.RandomlevelDetails[randomLevelNum];
			}

			string LevelFolder = (UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString() ? "Level5" : "Level10") + "_" + Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.levelSlot;
			xmlRoot = XDocument.Parse(Resources.Load("Xmls/Levels/" + LevelFolder + "/Level-" + randomLevelNum).ToString());
		}
		
		// The Objectives element is a comma list of booleans, each parsed with bool.Parse. Indices
		// 1 to 5 are read below, so the list must have at least six entries; index 0 is not used
		// here.
		objectives = xmlRoot.Root.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();

		int index = 0;
		
		if (objectives[1]) {
			int count = 0;
			// Every BlockTag element in the document is scanned, and each comma-separated value is
			// parsed with int.Parse, so a non-numeric entry throws.
			var blogTagEl = from blogTag in xmlRoot.Descendants("BlockTag")
                    	       select blogTag;
			
			foreach (XElement item in blogTagEl){
				string[] tagArray = item.Value.Split(',');
				foreach (string s in tagArray) {
					// Tags in the first group add 2 and tags in the second add 1; any other tag
					// adds nothing. For example, "3,4,0" gives 2 + 1 + 0 = 3.
					switch(int.Parse(s.ToString())){
					case (int) 3:
					case (int) 6:
					case (int) 9:
					case (int) 12:
					case (int) 18:
					case (int) 21:
					case (int) 24:
					case (int) 27:
					case (int) 30:
					case (int) 36:
					case (int) 39:
					case (int) 42:
					case (int) 44:
						count = count + 2;
						break;
						
					case (int) 4:
					case (int) 7:
					case (int) 10:
					case (int) 13:
					case (int) 19:
					case (int) 22:
					case (int) 25:
					case (int) 28:
					case (int) 31:
					case (int) 37:
					case (int) 40:
					case (int) 43:
					case (int) 45:
						count++;
						break;
					}
				}
			}
			
			index = 0;
			bool breakObjctState = false;
			// Each pass makes a new clone, and a clone is set up only when it starts inactive,
			// which it does when the template is inactive. The first match ends the loop.
			for(index=1; index<=4; index++){
				Transform objTBS = (Transform)Instantiate(ObjectiveTemplate);
				objTBS.SetParent(ObjectiveTemplate.parent);
				objTBS.localScale = Vector3.one;
				if (objTBS != null && !objTBS.gameObject.activeSelf){
					objTBS.gameObject.SetActive(true);
					objTBS.name = "ObjJelly";
					objTBS.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objLayer");
					objTBS.Find("txt-Count").GetComponent<Text>().text = count.ToString();
					breakObjctState = true;
					break;
				}
			} 
			
			if (!breakObjctState) {
			}
		}
		
		if (objectives[3]) {
			int count = 0;
			var blogTagEl = from blogTag in xmlRoot.Descendants("BlockTag")
                    	       select blogTag;
			
			foreach (XElement item in blogTagEl){
				string[] tagArray = item.Value.Split(',');
				foreach (string s in tagArray) {
					// Tags add 4, 3, 2 or 1 by group, and unlisted tags add nothing. For example,
					// "3,9,50" gives 4 + 2 + 0 = 6.
					switch(int.Parse(s.ToString())){
					case (int) 3:
					case (int) 4:
					case (int) 5:
					case (int) 21:
					case (int) 22:
					case (int) 23:
						count = count + 4;
						break;
						
					case (int) 6:
					case (int) 7:
					case (int) 8:
					case (int) 24:
					case (int) 25:
					case (int) 26:
						count = count + 3;
						break;
						
					case (int) 9:
					case (int) 10:
					case (int) 11:
					case (int) 27:
					case (int) 28:
					case (int) 29:
						count = count + 2;
						break;
						
					case (int) 12:
					case (int) 13:
					case (int) 14:
					case (int) 30:
					case (int) 31:
					case (int) 32:
						count++;
						break;
					}
				}
			}
			
			index = 0;
			bool breakObjcstColed = false;
			for(index=1; index<=4; index++){
				Transform objStone = (Transform)Instantiate(ObjectiveTemplate);
				objStone.SetParent(ObjectiveTemplate.parent);
				objStone.localScale = Vector3.one;
				
				if (objStone != null && !objStone.gameObject.activeSelf){
					objStone.gameObject.SetActive(true);
					objStone.name = "ObjStone";
					objStone.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objWalnut");
					objStone.Find("txt-Count").GetComponent<Text>().text = count.ToString();
					breakObjcstColed = true;
					break;
				}
			} 
			
			if (!breakObjcstColed) {
			}
		}
		
		if (objectives[2]) {
			// No and Counts are parallel comma lists. Counts[i] is read for each No[i], so Counts
			// needs at least as many entries as No.
			List<int> orderNos=xmlRoot.Root.Element("Orders").Element("No").Value.Split(',').Select(int.Parse).ToArray().ToList();
			List<int> orderCounts=xmlRoot.Root.Element("Orders").Element("Counts").Value.Split(',').Select(int.Parse).ToArray().ToList();
			
			// One tile is made per order, named after its order number, and its sprite is chosen
			// by setOrderSprite.
			for (int i = 0; i < orderNos.Count; i++) {
				bool breakObjct = false;
				for(index=1; index<=4; index++){
					Transform objS = (Transform)Instantiate(ObjectiveTemplate);
					objS.SetParent(ObjectiveTemplate.parent);
					objS.localScale = Vector3.one;
					if (objS != null && !objS.gameObject.activeSelf){
						objS.gameObject.SetActive(true);
						objS.name = "img-gameobjective-"+orderNos[i];
						setOrderSprite(objS.Find("img-objective"),orderNos[i]);
						objS.Find("txt-Count").GetComponent<Text>().text = orderCounts[i].ToString();
						breakObjct = true;
						break;
					}
				} 
				
				// If no clone could be set up, the remaining orders are skipped.
				if (!breakObjct) {
					break;
				}
			}
			
			
		}
		
		if (objectives[4]) {
			List<List<int>> princessPositions = new List<List<int>> ();
			
			List<int> princessPositionX=new List<int>();
			princessPositionX=xmlRoot.Root.Element("PrincessBlockX").Value.Split(',').Select(int.Parse).ToArray().ToList();
			
			// Only the number of entries in PrincessBlockX matters; the inner lists stay empty,
			// and their count becomes the tile's number.
			for (int i = 0; i < princessPositionX.Count; i++) {
				princessPositions.Add(new List<int>());
			}
			
			bool breakObjt = false;
			for(index=1; index<=4; index++){
				Transform objBird = null;
				objBird = (Transform)Instantiate(ObjectiveTemplate);
				objBird.SetParent(ObjectiveTemplate.parent);
				objBird.localScale = Vector3.one;
				if (objBird != null && !objBird.gameObject.activeSelf){
					objBird.gameObject.SetActive(true);
					objBird.name = "ObjPrincess";
					objBird.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "bird-1");
					objBird.Find("txt-Count").GetComponent<Text>().text = princessPositions.Count.ToString();
					breakObjt = true;
					break;
				}
			} 
			
			if (!breakObjt) {
			}
			
		}
		
		if (objectives[5]) {
			
			bool breakObjIng = false;
			for(index=1; index<=4; index++){
				Transform objIng = null;
				objIng = (Transform)Instantiate(ObjectiveTemplate);
				objIng.SetParent(ObjectiveTemplate.parent);
				objIng.localScale = Vector3.one;
				
				if (objIng != null && !objIng.gameObject.activeSelf){
					objIng.gameObject.SetActive(true);
					objIng.name = "ObjIng";
					objIng.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objFish");
					// The Ingredient element's text is shown exactly as written, without parsing.
					objIng.Find("txt-Count").GetComponent<Text>().text = xmlRoot.Root.Element("Ingredient").Value;
					breakObjIng = true;
					
					break;
				}
			} 
			
			if (!breakObjIng) {
			}
			
		}
	}

	void SetTitleText() {
		// For the Level_5 theme the title shows the levels still left: totalLevels -
		// (Theme_LastUnlokedLevel - 1). With 5 levels and level 3 unlocked, that gives 3.
		if(UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString()) {
			//show the level left 
			int levelLeft = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels - (UserProfile.Theme_LastUnlokedLevel - 1);
			// More than one level left uses the plural text key; 1 or less uses the singular key.
			if(levelLeft > 1){
				LocalizationExtention.setFormattedTextWithID(txtLevelNo, "txtEvent_LevelLeft_2", new TextFormation("###", levelLeft.ToString()));
			}else{
				LocalizationExtention.setFormattedTextWithID(txtLevelNo, "txtEvent_LevelLeft",new TextFormation("###", levelLeft.ToString()));
			}
		}else{
			LocalizationExtention.setFormattedTextWithID(txtLevelNo, "txt_level",new TextFormation("###", (UserProfile.CurrentLevel).ToString()));
		}
	}

	public void DisplayLevelStatus(){
		// Runs only while the Level_5 tournament is active; otherwise the level markers are left
		// as they are.
		if(Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5)){
			//parse all the nodes in the container
			foreach(Transform t in LevelContainer.Find("Level-Back")){
				if(t.name.Contains("level-")){
					//parse the level numer to get available data 
					int levelNo = t.name.Split('-')[1].TryParseInt();
					if(levelNo != 0){
						//compare local value to set the bool for is this level Unlocked
						if(levelNo < UserProfile.Theme_LastUnlokedLevel){
							//levels below the last unlocked one are completed
							t.Find("enable").gameObject.SetActive(true);
							t.Find("checkMark").gameObject.SetActive(true);
							t.Find("enable").GetComponent<Image>().sprite = icon_CompletedLevel;
						}else if(levelNo == UserProfile.Theme_LastUnlokedLevel){
							//this unlockec level 
							t.Find("enable").gameObject.SetActive(true);
							t.Find("checkMark").gameObject.SetActive(false);
							t.Find("enable").GetComponent<Image>().sprite = icon_CurrentLevel;
						}else{
							t.Find("enable").gameObject.SetActive(false);
							t.Find("checkMark").gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}
	
	void OnDisable(){
		// Dropped here and rebuilt from XML on the next OnEnable.
		objectives=null;
		
		int i=1;
		// Removes every objective clone created in ShowLevelObjective. Only the child named
		// "objective" survives, so the next enable does not stack tiles.
		foreach (Transform childT in ObjectiveTemplate.parent) {
			if(childT.name!="objective"){
				Destroy(childT.gameObject);
			}
		}
		
		// Clearing isFromDirectPurchase means that after the screen closes, a later tap can no
		// longer refund a coin purchase made during this visit.
		for(i=4;i<=6;i++){
			PowerDetails a=powerDetails.Find(o => o.power_id == i);
			a.isFromDirectPurchase=false;
		}
		
	}
	
	public void GetPowerData(){
		// Unlocks are saved in PlayerPrefs and only ever set to 1 here. For example, reaching
		// LastUnlokedLevel 13 unlocks powers 4 and 5, and they stay unlocked after that.
		if(UserProfile.LastUnlokedLevel > 7){
			PlayerPrefs.SetInt("Power_4_Status",1);
		}
		
		if(UserProfile.LastUnlokedLevel > 12){
			PlayerPrefs.SetInt("Power_5_Status",1);
		}
		
		if(UserProfile.LastUnlokedLevel > 17){
			PlayerPrefs.SetInt("Power_6_Status",1);
		}
		
		for(int i=4;i<=6;i++)
		{
			PowerData data = UserProfile.instance.GetPowerDetails(i);
			// A saved status of 0, including a missing key, means locked.
			bool status = PlayerPrefs.GetInt("Power_"+i+"_Status",0) == 0 ? true : false ;
			
			if (data != null)
			{
				// An existing entry is reset for a fresh visit, with its stored count and no use
				// or free grant. A missing entry is appended, and only when the profile has data
				// for that power.
				int index=powerDetails.FindIndex(o => o.power_id == data._powerId);
				
				if(index!=-1){
					powerDetails[index].power_count=data._powerCount;
					powerDetails[index].isLocked=status;
					powerDetails[index].isUsed=false;
					powerDetails[index].GetFreePowerCount=0;
					powerDetails[index].isGetFreePower=false;
				}else{
					powerDetails.Add(new PowerDetails(i,data._powerCount,status,0,false,0,false,0,false));
				}
			}
		}
		
		List<int> powerNumbers=new List<int>();
		powerNumbers.Add(4);
		powerNumbers.Add(5);
		powerNumbers.Add(6);
		
		// SetPowerData runs before each Power_N node is activated, so its child states are already
		// correct when the node appears.
		for (int i = 0; i < powerNumbers.Count; i++) {
			SetPowerData(powerNumbers[i]);
			Transform t = powerContainer.Find("Power_" + powerNumbers[i]);
			t.gameObject.SetActive(true);
		}
		
		powerNumbers.Clear();
		powerNumbers = null;
		
	}
	
	public void SetPowerData(int powerNumber){
		
		Transform t=powerContainer.Find("Power_" + powerNumber);
		PowerDetails powerDetail=powerDetails.Find(o => o.power_id == powerNumber) as PowerDetails;
		
		if(powerDetail != null){
			// For an unlocked power, exactly one state shows: the bought mark when isUsed, the
			// count button when charges remain, or the coin price when the count is 0.
			if(!powerDetail.isLocked){
				t.Find("Locked").gameObject.SetActive(false);
				t.Find("Unlocked/sucessfully_buy").gameObject.SetActive(powerDetail.isUsed);
				t.Find("Unlocked/coin_bg").gameObject.SetActive(powerDetail.isUsed ? false : (powerDetail.power_count >0 ) ? false : true);
				t.Find("Unlocked/count-button").gameObject.SetActive(powerDetail.isUsed ? false : (powerDetail.power_count >0 ) ? true : false );
				t.Find("Unlocked/count-button/txt-count").GetComponent<Text>().text=powerDetail.power_count.ToString();
			}else{
				t.Find("Unlocked/sucessfully_buy").gameObject.SetActive(false);
				t.Find("Unlocked/coin_bg").gameObject.SetActive(false);
				// This later call decides coin_bg's final visibility in the locked branch; the
				// Locked overlay is shown on top of it.
				t.Find("Unlocked/coin_bg").gameObject.SetActive(powerDetail.isUsed ? false : (powerDetail.power_count >0 ) ? false : true);
				t.Find("Unlocked/count-button").gameObject.SetActive(false);
				t.Find("Locked").gameObject.SetActive(true);
			}
		}
	}
	
	public void OnPlayButtonPressed(){
		if(InputController.canInput){
			// Input is blocked for 0.5 seconds so repeated taps cannot take more than one life.
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(null);
			
			Singleton<LifeController>.Instance.ReduceLife(1);
			ReturnDoTween();
			this.gameObject.OnWindowDepawned();
			// The loading tips appear at 0.1 seconds and gameplay starts at 0.4 seconds, so the
			// tips are up before the gameplay screen is spawned.
			Invoke("LoadingTipsGame", 0.1f);
			Invoke("StartGame", 0.4f);
		}
	}
	
	public void OnPowerClick(int powerNumber){
		// A click with the value 1111111 is ignored, as is any click while input is disabled.
		if(powerNumber != 1111111 && InputController.canInput){
			PowerDetails powerDetail = powerDetails.Find( o => o.power_id == powerNumber) as PowerDetails;
			
			if(powerDetail != null){
				if(!powerDetail.isLocked){
					Transform t = powerContainer.Find("Power_" + powerNumber);
					// With a stored charge, each tap just toggles isUsed; the count is not changed
					// here.
					if(powerDetail.power_count>0){
						if(!powerDetail.isUsed){
							GameUIController.instance.OnButtonTap(null);
						}else{
							GameUIController.instance.OnButtonTap(null);
						}
						powerDetail.isUsed = !powerDetail.isUsed;
						SetPowerData(powerDetail.power_id);
					}else{
						GameUIController.instance.OnButtonTap(null);
						// With no charge, the second tap undoes the first. Buying deducts
						// coinValue, adds one to the stored count, sets isUsed and marks the
						// purchase as direct. The next tap refunds coinValue, removes that count
						// and clears isUsed. For example, a balance of 20 with coinValue 8 goes to
						// 12, then back to 20.
						if(powerDetail.isFromDirectPurchase){
							powerDetail.isFromDirectPurchase = false;
							UserProfile.AddCurrency(powerDetail.coinValue,false,"Purchased");
							UserProfile.UpdateCurrencyBalance();
							UserProfile.instance.SetPowerCount(powerNumber,UserProfile.instance.GetPowerCount(powerNumber)-1);
							powerDetail.isUsed = !powerDetail.isUsed;
							SetPowerData(powerDetail.power_id);
							
						}else{
							if(UserProfile.CurrencyBalance >= powerDetail.coinValue){
								UserProfile.DeductCurrency(powerDetail.coinValue,false);
								UserProfile.UpdateCurrencyBalance();
								powerDetail.isUsed = !powerDetail.isUsed;
								SetPowerData(powerDetail.power_id);
								powerDetail.isFromDirectPurchase = true;
								UserProfile.instance.SetPowerCount(powerNumber,UserProfile.instance.GetPowerCount(powerNumber)+1);
								
							}else{
								// If there are not enough coins, the shop opens instead and
								// nothing changes.
								StackManager.instance.SpawnUIScreen("ShopScreen",false);
							}
						}
					}
				}
			}
		}
	}
	
	public void OnCloseButtonPressed(){
		if(InputController.canInput){
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(null);
			StackManager.instance.OnBackButtonPressed(true);
		}
	}
	
	public bool OnBackButton(){
		return true;
	}
	
	private void ReturnDoTween(){
	}
	
	private void LoadingTipsGame(){
		GameUIController.instance.ShowLoadingTipsScreen(1f);
	}
	
	private void StartGame(){
		// For tournament themes this screen is popped off the stack first, then gameplay is
		// spawned.
		if(UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty) {
			StackManager.instance.PopScreeen();
			this.gameObject.OnWindowDepawned();
			OnBackButton();
		}
		if(GameUIController.instance){
			GameUIController.instance.PlayBackgroundSound(false);
		}
		StackManager.instance.SpawnUIScreen("GamePlay",false, 0.1f, true);
		StackManager.instance.DisableEpisodeScreen();

		// The gameplay UI's list is replaced with this screen's entries, which carry each power's
		// isUsed choice into the level.
		GamePlayUI.instance.powerDetails.Clear();
		GamePlayUI.instance.powerDetails.AddRange(powerDetails);
	}
	
	private void setOrderSprite(Transform t, int i){
		
		// Order numbers 0 to 36 each map to a sprite in the objective sheet; any other number
		// leaves the image's current sprite unchanged.
		if (i == 0) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_1");
		} else if (i == 1) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_2");
		} else if (i == 2) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_3");
		} else if (i == 3) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_4");
		} else if (i == 4) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_5");
		} else if (i == 5) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_6");
		} else if (i == 6) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_7");
		} else if (i == 7) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Stripe-+-Stripe");
		} else if (i == 8) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Stripe-+-Blast");
		} else if (i == 9) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Stripe-+-Rainbow");
		} else if (i == 10) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Stripe-+-Special");
		} else if (i == 11) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Blast-+-Blast");
		} else if (i == 12) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Blast-+-Rainbow");
		} else if (i == 13) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Blast-+-Special");
		} else if (i == 14) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Rainbow-+-Rainbow");
		} else if (i == 15) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Rainbow-+-Special");
		} else if (i == 16) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Special-+-Special");
			#region special cases
		} else if (i == 17) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objArrow");
		} else if (i == 18) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objGranade");
		} else if (i == 19) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "butterfly");
		} else if (i == 20) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objSurprisePower");
		} else if (i == 21) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Licorice");
		} else if (i == 22) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objHoneyComb");
		} else if (i == 23) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objKey");
		} else if (i == 24) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objLock");
		} else if (i == 25) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "SpecialCandy");
		} else if (i == 26) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "bugPositive");
		} else if (i == 27) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "bugNagative");
		} else if (i == 28) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "eggPositive");
		} else if (i == 29) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "eggNegative");
		} else if (i == 30) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objObjectB");
		} else if (i == 31) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objObjectA");
		} else if (i == 32) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objSixLayer");
		} else if (i == 33) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objRinggg");
		} else if (i == 34) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Christmas ball");
		} else if (i == 35) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objCandyBag");
		} else if (i == 36) {
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objBubbleFish");
#endregion
 
		}
	}
}
