/*
 * Sets up a level's board. It builds teleport chains and their marker prefabs, lays out the
 * objective bar, places sticks, creates and pools candies, assigns starting colours that avoid
 * ready-made three-in-a-row groups, and runs the glow sweep along swiped rows. teleportSetUp reads
 * teleportObjectsPair, where even slots are entrances and odd slots their exits, and fills
 * ccms.teleportObjectsList and ccms.teleportColumns. GenerateCandy places each candy at
 * ObjectMovePosition_X/Y, which CalculatedFirstPoint computes. RandomCandyCheck fills
 * RandomCandySeed from preset index lists and then AssignCandyAtBlockIndex, moving matched pooled
 * candies from _GarbaseRoot into _Temp, which it empties at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;
using Random=UnityEngine.Random;


public partial class GameProcess : MonoBehaviour
{		

	/// <summary>
	/// Turns the flat in/out pair list into chains of linked teleports, keeps only the longest
	/// chain per linked group, spawns the entrance and exit markers, and records the ordered path
	/// of blocks each chain carries content through. Example with pairs [A,B,C,D], where exit B
	/// sits above entrance C in one column: the passes give [A,B,C,D] twice, [A,B] and [C,D], and
	/// only one [A,B,C,D] survives.
	/// </summary>
	public void teleportSetUp(){
		if (teleportObjectsPair.Count > 0) {
			for (int i = 0; i < teleportObjectsPair.Count; i++) {
				var teleportsInLine = new List<BlockManager>();
				// An even slot is an entrance, so its chain is extended backwards through exits
				// found at lower row indexes in its column. An odd slot is an exit, extended
				// forwards through entrances found at higher row indexes. Each pair is processed
				// from both ends, so every pair yields two chains here.
				if (i % 2 == 0) {
					teleportsInLine.Insert(0, teleportObjectsPair[i]);
					teleportsInLine.Add(teleportObjectsPair[i + 1]);
					findForTeleportInRecursively(teleportsInLine, i);
				}else {
					teleportsInLine.Add(teleportObjectsPair[i]);
					teleportsInLine.Insert(0, teleportObjectsPair[i - 1]);
					findForTeleportOutRecursively(teleportsInLine, i);
				}
				ccms.teleportObjectsList.Add(teleportsInLine);
			}
			
			// Sorting shortest first makes the removal pass below keep the longest chain. For two
			// chains of equal length, the first one met is marked, and the later one then sees its
			// twin already marked and survives.
			ccms.teleportObjectsList.Sort((a,b) => a.Count.CompareTo(b.Count));
			List<List<BlockManager>> itemsToRemove = new List<List<BlockManager>>();
			foreach (List<BlockManager> items in ccms.teleportObjectsList) {
				if (!itemsToRemove.Contains(items)) {
					foreach (BlockManager item  in items) {
						bool breakF = false;
						foreach (List<BlockManager> allItems in ccms.teleportObjectsList) {
							if (allItems.Contains(item)) {
								// A chain is dropped if any of its blocks also belongs to a longer
								// chain, or to a different, still-unmarked chain of the same
								// length. Lists compare by reference here, so IndexOf tells apart
								// two equal-content chains built in separate passes.
								if (allItems.Count > items.Count) {
									itemsToRemove.Add(items);
									breakF = true;
									break;
								}else if(allItems.Count == items.Count && !itemsToRemove.Contains(allItems) && ccms.teleportObjectsList.IndexOf(allItems) != ccms.teleportObjectsList.IndexOf(items)){
									itemsToRemove.Add(items);
									breakF = true;
									break;
								}
							}
						}
						if (breakF) {
							break;
						}
					}
				}
			}
			
			foreach (List<BlockManager> item in itemsToRemove) {
				ccms.teleportObjectsList.Remove (item);
			}
			
			// For each column, records the block with the highest row index whose _BlockType is
			// above 2. An entrance on one of these blocks gets the TeleportInLong prefab instead
			// of TeleportIn.
			List<BlockManager> longTeleportingObjects = new List<BlockManager>();
			for (int i = 0; i < ccms.TotalColumnCount; i++) {
				for (int j = ccms.TotalRowCount - 1; j >= 0; j--) {
					if (ccms._BlockList[j][i]._BlockType > 2) {
						longTeleportingObjects.Add(ccms._BlockList[j][i]);
						break;
					}
				}
			}
			
			// Chains always alternate entrance, exit, so even positions get the In marker at local
			// y -0.45 and odd positions get the Out marker at +0.45. The later localPosition
			// assignment overrides the world position set just before it.
			foreach (List<BlockManager> items in ccms.teleportObjectsList) {
				for (int i = 0; i < items.Count; i++) {
					if (i % 2 == 0) {
						GameObject teleport;
						if (longTeleportingObjects.Contains(items[i])) {
							teleport = (GameObject)Instantiate (Resources.Load ("Prefabs/Popups/TeleportInLong"));
						}else{
							teleport = (GameObject)Instantiate (Resources.Load ("Prefabs/Popups/TeleportIn"));
						}
						teleport.name = "teleport";
						teleport.transform.SetParent(items[i]._Block, false);
						teleport.transform.position = new Vector3 (teleport.transform.position.x, teleport.transform.position.y, items[i]._Block.transform.position.z);
						teleport.transform.localPosition = new Vector3 (0, -0.45f, 0.125f);
						teleport.transform.localScale = Vector3.one;
						// A neighbour of type 0 below an entrance, or above an exit, is raised to
						// type 1.
						if (items[i]._DownAdjacentBlock != null && items[i]._DownAdjacentBlock._BlockType == 0) {
							items[i]._DownAdjacentBlock._BlockType = 1;
						}
					}else{
						GameObject teleport;
						teleport = (GameObject)Instantiate (Resources.Load ("Prefabs/Popups/TeleportOut"));
						teleport.name = "teleport";
						teleport.transform.SetParent(items[i]._Block, false);
						teleport.transform.position = new Vector3 (teleport.transform.position.x, teleport.transform.position.y, items[i]._Block.transform.position.z);
						teleport.transform.localPosition = new Vector3 (0, 0.45f, 0.125f);
						teleport.transform.localScale = Vector3.one;
						if (items[i]._UpAdjacentBlock != null && items[i]._UpAdjacentBlock._BlockType == 0) {
							items[i]._UpAdjacentBlock._BlockType = 1;
						}
					}
				}
			}
			
			// Builds one block path per chain in the order content travels. The path starts with
			// the cells in the first entrance's column from just past the nearest other teleport
			// block down to that entrance. It then takes, for each middle exit, the cells from
			// that exit up to the next entrance in the same column. It ends with the last exit and
			// the cells after it, stopping before the next teleport block.
			for (int i = 0; i < ccms.teleportObjectsList.Count; i++) {
				List<BlockManager> blockColumn = new List<BlockManager>();
				for (int j = 0; j < ccms.teleportObjectsList[i].Count; j++) {
					if (j == 0) {
						blockColumn.Add(ccms.teleportObjectsList[i][j]);
						// Walks toward row 0, prepending ordinary cells so the list stays in
						// increasing row order. The entrance itself is skipped because it was
						// already added, and any other teleport block ends the walk.
						for (int k = ccms.teleportObjectsList[i][j]._RowID; k >= 0; k--) {
							BlockManager block = ccms._BlockList[k][ccms.teleportObjectsList[i][j]._ColumnID];
							if (!teleportObjectsPair.Contains(block) && block != ccms.teleportObjectsList[i][j]) {
								blockColumn.Insert(0, block);
							}else if (block != ccms.teleportObjectsList[i][j]) {
								break;
							}
						}
					} else if (j == ccms.teleportObjectsList[i].Count - 1){
						// Unlike the first entrance, the last exit is added by this walk itself,
						// since the equality test lets it through.
						for (int k = ccms.teleportObjectsList[i][j]._RowID; k < ccms.TotalRowCount; k++) {
							BlockManager block = ccms._BlockList[k][ccms.teleportObjectsList[i][j]._ColumnID];
							if (!teleportObjectsPair.Contains(block) || block == ccms.teleportObjectsList[i][j]) {
								blockColumn.Add(block);
							}else {
								break;
							}
						}
					} else if (j % 2 == 0){
						blockColumn.Add(ccms.teleportObjectsList[i][j]);
					} else {
						// An exit and the next entrance share a column, because
						// findForTeleportOutRecursively only scans the exit's column. This loop
						// adds the exit and every cell before the entrance's row; the entrance is
						// added by the following even step.
						for (int k = ccms.teleportObjectsList[i][j]._RowID; k < ccms.teleportObjectsList[i][j+1]._RowID; k++) {
							BlockManager block = ccms._BlockList[k][ccms.teleportObjectsList[i][j]._ColumnID];
							blockColumn.Add(block);
						}
					}
				}
				ccms.teleportColumns.Add(blockColumn);
			}
		}
	}	
	
	/// <summary>
	/// Extends a chain backwards from the entrance at slot i by walking toward row 0 in its column.
	/// The first exit found has its pair prepended (entrance, then exit ahead of the current
	/// chain), and the search repeats from that entrance. Another entrance in the way stops the
	/// search, and the entrance's own cell is passed over.
	/// </summary>
	void findForTeleportInRecursively(List<BlockManager> teleportsInLine, int i){
		for (int j = teleportObjectsPair[i]._RowID; j >= 0; j--) {
			if (teleportObjectsPair.Contains(ccms._BlockList[j][teleportObjectsPair[i]._ColumnID])) {
				int pos = teleportObjectsPair.IndexOf(ccms._BlockList[j][teleportObjectsPair[i]._ColumnID]);
				if (pos % 2 == 0) {
					if (ccms._BlockList[j][teleportObjectsPair[i]._ColumnID] != teleportObjectsPair[i]) {
						break;
					}
				} else {
					// Two front inserts leave the list as [pair[pos-1], pair[pos], ...], keeping
					// the entrance-before-exit order that the marker and column passes rely on.
					teleportsInLine.Insert(0, teleportObjectsPair[pos]);
					teleportsInLine.Insert(0, teleportObjectsPair[pos - 1]);
					findForTeleportInRecursively(teleportsInLine, pos - 1);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Mirror of findForTeleportInRecursively. From the exit at slot i it walks toward higher row
	/// indexes, appends the first entrance found together with that entrance's exit, and continues
	/// from the new exit. Another exit in the way ends the walk.
	/// </summary>
	void findForTeleportOutRecursively(List<BlockManager> teleportsInLine, int i){
		for (int j = teleportObjectsPair[i]._RowID; j < ccms.TotalRowCount; j++) {
			if (teleportObjectsPair.Contains(ccms._BlockList[j][teleportObjectsPair[i]._ColumnID])) {
				int pos = teleportObjectsPair.IndexOf(ccms._BlockList[j][teleportObjectsPair[i]._ColumnID]);
				if (pos % 2 == 0) {
					teleportsInLine.Add(teleportObjectsPair[pos]);
					teleportsInLine.Add(teleportObjectsPair[pos + 1]);
					findForTeleportOutRecursively (teleportsInLine, pos + 1);
					break;
				}else{
					if (ccms._BlockList[j][teleportObjectsPair[i]._ColumnID] != teleportObjectsPair[i]) {
						break;
					}
				}
			}
		}
	}
	
	#region Methods 
	/// <summary>
	/// Stamps the level's first start time and flags the first-play particle, then re-lays out the
	/// objective bar from its active children. The bar is centred only when it has fewer than three
	/// active items and at least one of the three named objective kinds.
	/// </summary>
	void SetObjectiveContainer()
	{		
		LevelData levelData;
		levelData = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel,UserProfile.instance.GetCurrentRunningSpecialTheme());
		
		if(levelData!=null)
		{
			// A StartTime of "0" marks a level never started. It is replaced with the current UTC
			// time and saved through UpdateLevelData for the running special theme.
			if(levelData.StartTime == "0")
			{
				levelData.StartTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss");
				UserProfile.instance.UpdateLevelData(levelData,true,UserProfile.instance.GetCurrentRunningSpecialTheme());
			}	
			if(levelData.LevelScore == 0)
			{
				GamePlay.instance.ShowTournamentParticle = true;
			}
		}

		GamePlayUI.instance.ObjectiveContainer.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperLeft;

		// ObjectiveCount counts only active children with the three listed names, while
		// itemCounter counts every active child.
		int ObjectiveCount = 0, itemCounter = 0;
		foreach(Transform child in GamePlayUI.instance.ObjectiveContainer)
		{
			if(child.gameObject.activeSelf)
			{
				if(child.name == "ObjIng" || child.name == "ObjPrincess" || child.name == "img-gameobjective-33")
				{
					ObjectiveCount++;
				}
				itemCounter++;
			}

		}

		if(itemCounter < 3 && ObjectiveCount > 0) 
		{
			// ObjectiveCount 1 is handled only when it is the sole active item; with another item
			// beside it, the bar keeps UpperLeft. Because itemCounter is below 3, the else branch
			// covers exactly two named objectives.
			if(ObjectiveCount == 1)
			{
				if(itemCounter == ObjectiveCount)
				{
					GamePlayUI.instance.ObjectiveContainer.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
					foreach(Transform child in GamePlayUI.instance.ObjectiveContainer)
					{
						if(child.gameObject.activeSelf)
						{
							// Every active child here must have img-objective, txt-Count and
							// img-status children, or Find returns null and the access throws.
							Transform tempChild = child.Find("img-objective");
							if(child.name == "ObjIng")
							{
								tempChild.GetComponent<Image>().SetNativeSize();
							}else if(child.name == "ObjPrincess")
							{
								tempChild.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "bird-2");
								tempChild.GetComponent<Image>().SetNativeSize();
							}
							else if(child.name == "img-gameobjective-33")
							{
								tempChild.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objRinggg-1");
								tempChild.GetComponent<Image>().SetNativeSize();
							}

							tempChild = child.Find("txt-Count");
							Vector3 tempchildPos = tempChild.transform.localPosition;
							tempChild.transform.localPosition = new Vector3(tempchildPos.x, -45, tempchildPos.z);
							
							tempChild = child.Find("img-status");
							tempchildPos = tempChild.transform.localPosition;
							tempChild.transform.localPosition = new Vector3(tempchildPos.x, -45, tempchildPos.z);
						}
					}
				}
			}else{
				GamePlayUI.instance.ObjectiveContainer.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
				foreach(Transform child in GamePlayUI.instance.ObjectiveContainer)
				{
					if(child.gameObject.activeSelf)
					{
						Transform tempChild;
						
						tempChild = child.Find("img-objective");
						// With two objectives, the icons get a fixed 75x80 size and the counters
						// sit at y -25 instead of the -45 used for a single objective.
						tempChild.GetComponent<RectTransform>().sizeDelta = new Vector2(75,80);
						
						tempChild = child.Find("txt-Count");
						Vector3 tempchildPos = tempChild.transform.localPosition;
						tempChild.transform.localPosition = new Vector3(tempchildPos.x, -25, tempchildPos.z);
						
						tempChild = child.Find("img-status");
						tempchildPos = tempChild.transform.localPosition;
						tempChild.transform.localPosition = new Vector3(tempchildPos.x, -25, tempchildPos.z);
					}
				}
			}
		}
	}
	#endregion
	
	#region Candy Spown
	/// <summary>
	/// Sets only the local z to 0 and leaves x and y unchanged.
	/// </summary>
	void resetZ(GameObject candy){
		candy.transform.localPosition = new Vector3(candy.transform.localPosition.x , candy.transform.localPosition.y, 0);	
	}
	
	/// <summary>
	/// Places the stick halfway between its two blocks and sets its direction: 1 when the blocks
	/// differ more in x, otherwise 0 with a 90 degree z rotation. Example: block x values 1 and 3
	/// give xDiff -2 and a spawn x of 1 + 2/2 = 2. Equal x and y distances take the vertical
	/// branch.
	/// </summary>
	void GenerateStick (StickManager sm) {
		GameObject stick = sm._Stick;
		float xDiff = sm._FirstBlock._Block.position.x - sm._SecondBlock._Block.position.x;
		float yDiff = sm._FirstBlock._Block.position.y - sm._SecondBlock._Block.position.y;
		
		float absXDiff = Mathf.Abs (xDiff);
		float absYDiff = Mathf.Abs (yDiff);
		
		if (absXDiff > absYDiff) {
			sm.setDirection(1);
			float stickXSpawnPoint = 0;
			if (xDiff < 0) {
				stickXSpawnPoint = sm._FirstBlock._Block.position.x + (absXDiff / 2);
			} else {
				stickXSpawnPoint = sm._SecondBlock._Block.position.x + (absXDiff / 2);
			}
			stick.transform.position = new Vector3 (stickXSpawnPoint, sm._FirstBlock._Block.position.y, -6);
			// Setting local z again keeps the stick at -6 relative to its parent after the world
			// placement above.
			stick.transform.localPosition = new Vector3(stick.transform.localPosition.x, stick.transform.localPosition.y, -6);
		} else {
			sm.setDirection(0);
			float stickYSpawnPoint = 0;
			stick.transform.localEulerAngles = new Vector3(0, 0, 90);
			if (yDiff < 0) {
				stickYSpawnPoint = sm._FirstBlock._Block.position.y + (absYDiff / 2);
			} else {
				stickYSpawnPoint = sm._SecondBlock._Block.position.y + (absYDiff / 2);
			}
			stick.transform.position = new Vector3 (sm._FirstBlock._Block.position.x, stickYSpawnPoint, -6);
			stick.transform.localPosition = new Vector3(stick.transform.localPosition.x, stick.transform.localPosition.y, -6);
		}
	}
	
	#region candy with hidden candy
	/// <summary>
	/// The passed-in Candy is replaced at once, so the new inactive candy reaches the rest of the
	/// code only through ccms._StaticList. Local z is set before parenting; assigning
	/// transform.parent keeps the world position.
	/// </summary>
	void GenerateStaticCandy(GameObject Candy, int CandyType,Vector3 CandyBaseScale,Vector3 StockCandyPosition)
	{
		Candy = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Candy_" + CandyType.ToString()));
		iTween.Init(Candy);
		Candy.transform.position = StockCandyPosition;
		Candy.transform.localPosition = new Vector3(Candy.transform.localPosition.x, Candy.transform.localPosition.y, -5);
		Candy.name = "Candy_" + CandyType.ToString();
		Candy.transform.localScale = CandyBaseScale;
		Candy.transform.parent = _GarbaseRoot;
		Candy.SetActive(false);
		Candy.tag = "0";
		ccms._StaticList.Add(Candy);
	}
	
	/// <summary>
	/// Same as GenerateStaticCandy except that the inactive candy goes to ccms._GarbageList, the
	/// pool that isAvailableInGarbaseRoot and AssignCandyAtBlockIndex draw from.
	/// </summary>
	void GenerateGarbaseCandy(GameObject Candy, int CandyType,Vector3 CandyBaseScale, Vector3 StockCandyPosition)
	{
		Candy = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Candy_" + CandyType.ToString()));
		iTween.Init(Candy);
		Candy.transform.position = StockCandyPosition;
		Candy.transform.localPosition = new Vector3(Candy.transform.localPosition.x, Candy.transform.localPosition.y, -5);
		Candy.name = "Candy_" + CandyType.ToString();
		Candy.transform.localScale = CandyBaseScale;
		Candy.transform.parent = _GarbaseRoot;
		Candy.SetActive(false);
		Candy.tag = "0";
		ccms._GarbageList.Add(Candy);
	}
	
	/// <summary>
	/// Parents to _CandyRoot first, so the local position is the board origin computed by
	/// CalculatedFirstPoint. The candy is returned because reassigning the Candy parameter does not
	/// reach the caller.
	/// </summary>
	GameObject GenerateCandy(GameObject Candy, int CandyType,Vector3 CandyBaseScale, bool isWired = false)
	{
		Candy = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Candy_" + CandyType.ToString()));
		iTween.Init(Candy);
		Candy.transform.parent = _CandyRoot;
		Candy.transform.localPosition = new Vector3(ObjectMovePosition_X,ObjectMovePosition_Y, 0);
		Candy.name = "Candy_" + CandyType.ToString();
		Candy.transform.localScale = CandyBaseScale;
		Candy.tag = "0";
		return Candy;
	}
	
	/// <summary>
	/// Computes the centre of the first grid cell so the board is centred in a view 0.67 times as
	/// wide as the camera is tall. Example: orthographicSize 5, ObjectBaseScale 0.7 and 9x9 give a
	/// height of 10, a width of 6.7 and margins of 0.2 and 1.85, so X = -3.35 + 0.2 + 0.35 = -2.8
	/// and Y = 5 - (1.85 + 0.35) = 2.8.
	/// </summary>
	public void CalculatedFirstPoint(int _TotalColumnCount, int _TotalRowCount)
	{
		float Container_Width=0,Container_Height=0;
		float fCorn_Height;
		
		fCorn_Height = boardCam.orthographicSize * 2f;
		
		Container_Width = fCorn_Height * 0.67f;
		
		Container_Width = (Container_Width - ccms.ObjectBaseScale * _TotalColumnCount)/2;
		ObjectMovePosition_X = -1 * (( fCorn_Height * 0.67f) / 2) + (Container_Width + ccms.ObjectBaseScale/2);
		
		
		Container_Height = fCorn_Height ;
		
		Container_Height = (Container_Height - ccms.ObjectBaseScale * _TotalRowCount)/2f; 
		ObjectMovePosition_Y = fCorn_Height / 2 - (Container_Height + ccms.ObjectBaseScale/2);
	}
	
	/// <summary>
	/// Takes the first pooled candy of colour no out of _GarbageList and moves it under _Temp,
	/// returning whether one was found. Only the first seven characters of each name are compared,
	/// so this matches single-digit colours and needs every child name to be at least seven
	/// characters long.
	/// </summary>
	bool isAvailableInGarbaseRoot(string no)
	{
		bool check = false;
		for (int i = 0; i < _GarbaseRoot.childCount; i++)
		{
			if(_GarbaseRoot.GetChild(i).name.Substring(0, 7).Equals("Candy_" + no))
			{
				ccms._GarbageList.Remove(_GarbaseRoot.GetChild(i).gameObject);
				_GarbaseRoot.GetChild(i).parent = _Temp;
				check = true;
				break;
			}
		}
		return check;
	}
	
	void RandomCandyCheck()
	{
		// RandomCandySeed is indexed row-major, one slot per cell, and new array slots start at 0,
		// so cells not yet filled never match a real colour.
		RandomCandySeed = new int[ccms.TotalColumnCount * ccms.TotalRowCount];		
		foreach(int CandyIndex in candy1)
		{
			// Both branches store the same value; the call matters because it moves one matching
			// pooled candy to _Temp.
			if(isAvailableInGarbaseRoot("1"))
			{
				RandomCandySeed[CandyIndex] = 1;
			}else{
				RandomCandySeed[CandyIndex] = 1;
			}
		}
		foreach(int CandyIndex in candy2)
		{
			if(isAvailableInGarbaseRoot("2"))
			{
				RandomCandySeed[CandyIndex] = 2;
			}else{
				RandomCandySeed[CandyIndex] = 2;
			}
		}
		foreach(int CandyIndex in candy3)
		{
			if(isAvailableInGarbaseRoot("3"))
			{
				RandomCandySeed[CandyIndex] = 3;
			}else{
				RandomCandySeed[CandyIndex] = 3;
			}
		}
		foreach(int CandyIndex in candy4)
		{
			if(isAvailableInGarbaseRoot("4"))
			{
				RandomCandySeed[CandyIndex] = 4;
			}else{
				RandomCandySeed[CandyIndex] = 4;
			}
		}
		foreach(int CandyIndex in candy5)
		{
			if(isAvailableInGarbaseRoot("5"))
			{
				RandomCandySeed[CandyIndex] = 5;
			}else{
				RandomCandySeed[CandyIndex] = 5;
			}
		}
		foreach(int CandyIndex in candy6)
		{
			if(isAvailableInGarbaseRoot("6"))
			{
				RandomCandySeed[CandyIndex] = 6;
			}else{
				RandomCandySeed[CandyIndex] = 6;
			}
		}
		foreach(int CandyIndex in candy7)
		{
			if(isAvailableInGarbaseRoot("7"))
			{
				RandomCandySeed[CandyIndex] = 7;
			}else{
				RandomCandySeed[CandyIndex] = 7;
			}
		}
		
		// Every index in sameCandy gets one colour drawn once from ColorComb.
		int randomColor = ColorComb[UnityEngine.Random.Range(0,ColorComb.Count)];

		foreach(int CandyIndex in sameCandy)
		{
			if(isAvailableInGarbaseRoot(randomColor.ToString()))
			{
				RandomCandySeed[CandyIndex] = randomColor;
			}else{
				RandomCandySeed[CandyIndex] = randomColor;
			}
		}

		// Cells that are in none of the preset lists get a colour from the pool. Because presets
		// are filled first, the look-ahead checks in AssignCandyAtBlockIndex can see preset
		// neighbours to the right and below.
		for (int i = 0; i < ccms.TotalColumnCount * ccms.TotalRowCount; i++) {
			if (!candy1.Contains(i) && !candy2.Contains(i) && !candy3.Contains(i) && !candy4.Contains(i) && !candy5.Contains(i) && !candy6.Contains(i) && !candy7.Contains(i) && !sameCandy.Contains(i)) {
				AssignCandyAtBlockIndex(i);
			}
		}

		// Candies moved to _Temp were consumed by the choices above. Destroy is deferred to the
		// end of the frame, so this loop over the transform is not disturbed.
		foreach (Transform child in _Temp) {
			Destroy(child.gameObject);
		}

	}
	
	/// <summary>
	/// Picks a colour for cell i from the pool, using the shared cursor index. The cursor advances
	/// one slot per call and resets to 0 once it reaches _GarbageList.Count - 2; the reset call
	/// keeps its colour with no match check and takes nothing from the pool. Each retry either
	/// advances or resets the cursor, so the recursion ends within about one pass over the pool.
	/// </summary>
	void AssignCandyAtBlockIndex(int i)
	{
		if(index < ccms._GarbageList.Count - 2)
		{
			index++;
			continueLoop = true;
		}else
		{
			index = 0;
			continueLoop = false;
		}
		// Character 6 of a name like "Candy_3" is the colour digit.
		int returnedCandyNo = int.Parse(ccms._GarbageList[index].name.Substring(6, 1));
		
		RandomCandySeed[i] = returnedCandyNo;
		
		if(continueLoop)
		{
			// Rejects the colour if it would complete three in a line: two before or after
			// horizontally (i±1, i±2), two above or below (i±cols, i±2·cols), or one on each side
			// in either direction. Example with 9 columns and i = 20: the checks read 18, 19, 21,
			// 22, 2, 11, 29 and 38.
			if( ( i > 1 && RandomCandySeed[i] == RandomCandySeed[i-1] && RandomCandySeed[i] == RandomCandySeed[i-2] )
			   ||
			   ( i >= ccms.TotalColumnCount*2 && RandomCandySeed[i] == RandomCandySeed[i - ccms.TotalColumnCount] && RandomCandySeed[i] == RandomCandySeed[i - ccms.TotalColumnCount*2] ) 
			   ||
			   ( i < ccms.TotalRowCount*ccms.TotalColumnCount-2 && RandomCandySeed[i] == RandomCandySeed[i+1] && RandomCandySeed[i] == RandomCandySeed[i+2] )
			   ||
			   ( i <= ccms.TotalRowCount*ccms.TotalColumnCount - 1 - ccms.TotalColumnCount*2 && RandomCandySeed[i] == RandomCandySeed[i + ccms.TotalColumnCount] && RandomCandySeed[i] == RandomCandySeed[i + ccms.TotalColumnCount*2] ) 
			   ||
			   ( i > 0 && RandomCandySeed[i] == RandomCandySeed[i-1] && i < ccms.TotalRowCount*ccms.TotalColumnCount-1 && RandomCandySeed[i] == RandomCandySeed[i+1] ) 
			   ||
			   ( i >= ccms.TotalColumnCount && RandomCandySeed[i] == RandomCandySeed[i - ccms.TotalColumnCount] && i <= ccms.TotalRowCount * ccms.TotalColumnCount - 1 - ccms.TotalColumnCount && RandomCandySeed[i]== RandomCandySeed[i + ccms.TotalColumnCount] ) )
			{
				AssignCandyAtBlockIndex(i);
			}else
			{
				// An accepted colour also needs a matching pooled candy; without one, the next
				// candidate is tried.
				if(isAvailableInGarbaseRoot(returnedCandyNo.ToString()))
				{
					RandomCandySeed[i] = returnedCandyNo;
				}else
				{
					AssignCandyAtBlockIndex(i);
				}
			}
		}
	}
	#endregion
	#endregion
	
	#region thorContent
	/// <summary>
	/// Plays the sweep for every swiped row, then for every swiped column, waiting for each to
	/// finish before starting the next. It then starts itself again while either list is non-empty.
	/// Each direction is looked up with IndexOf, so a repeated id always uses the direction stored
	/// at its first occurrence.
	/// </summary>
	IEnumerator movingRowAnimation() {
		if (ccms.swipeRowId.Count > 0) {
			foreach (int row in ccms.swipeRowId) {
				int direction = ccms.swipeRowDirection[ccms.swipeRowId.IndexOf(row)];
				yield return StartCoroutine(animateThisRow(direction, row));
			}
		}
		if (ccms.swipeColId.Count > 0) {
			foreach (int col in ccms.swipeColId) {
				int direction = ccms.swipeColDirection[ccms.swipeColId.IndexOf(col)];
				yield return StartCoroutine(animateThisCol(direction, col));
			}
		}

		if (ccms.swipeRowId.Count > 0 || ccms.swipeColId.Count > 0) {
			StartCoroutine(movingRowAnimation());
		}
	}
	
	/// <summary>
	/// Sweeps a glow along one row at 0.1 second steps, then waits 1 second. Direction 0 runs from
	/// the last column to column 0 and only touches boxes rotated 270 degrees; any other direction
	/// runs from column 0 upward and only touches boxes rotated 90 degrees. Only blocks whose
	/// _BlockType is not 0 or 1 are touched, and each of them must have a BgBox(Clone) child.
	/// </summary>
	IEnumerator animateThisRow(int direction, int row) {
		
		float nextTime = 0.1f; 
		float newTurnTime = 1f;
		if (direction == 0) {
			BlockManager bFirst = ccms._BlockList [row] [ccms.TotalColumnCount - 1];
			if (bFirst._BlockType != 1 && bFirst._BlockType != 0) {
				var bgBox = bFirst._Block.Find("BgBox(Clone)").gameObject;
				if (Math.Round(bgBox.transform.localEulerAngles.z) == 270) {
					bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow1");
				}
			}
			yield return new WaitForSeconds(nextTime);
			for (int col = ccms.TotalColumnCount-1; col >= 0; col--) {
				BlockManager b = ccms._BlockList [row] [col];
				BlockManager bBefore = null;
				BlockManager bAfter = null;

				if (col-1 >= 0) {
					bAfter = ccms._BlockList [row] [col-1];
				}
				if(col + 1 < ccms.TotalColumnCount){
					bBefore = ccms._BlockList [row] [col+1];
				}

				// At each step the cell just passed goes back to "pet", the current cell shows
				// "petGlow2", and the next cell shows "petGlow1", so the highlight moves one cell
				// per step.
				if (bBefore != null && bBefore._BlockType != 1 && bBefore._BlockType != 0) {
					var bgBox = bBefore._Block.Find("BgBox(Clone)").gameObject;
					if (Math.Round(bgBox.transform.localEulerAngles.z) == 270) {
						bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
					}
				}

				if (b._BlockType != 1 && b._BlockType != 0) {
					var bgBox = b._Block.Find("BgBox(Clone)").gameObject;
					if (Math.Round(bgBox.transform.localEulerAngles.z) == 270) {
						bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow2");
					}
				}

				if (bAfter != null && bAfter._BlockType != 1 && bAfter._BlockType != 0) {
					var bgBox = bAfter._Block.Find("BgBox(Clone)").gameObject;
					if (Math.Round(bgBox.transform.localEulerAngles.z) == 270) {
						bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow1");
					}
				}
				yield return new WaitForSeconds(nextTime);
			}
			// The end cell is lit with "petGlow2" for one extra step and then reset, because the
			// loop's last pass never resets it.
			BlockManager bLast = ccms._BlockList [row] [0];
			if (bLast._BlockType != 1 && bLast._BlockType != 0) {
				var bgBox = bLast._Block.Find("BgBox(Clone)").gameObject;
				if (Math.Round(bgBox.transform.localEulerAngles.z) == 270) {
					bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow2");
				}
				yield return new WaitForSeconds(nextTime);
				if (Math.Round(bgBox.transform.localEulerAngles.z) == 270) {
					bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
				}
			}

			yield return new WaitForSeconds(nextTime);
		} else {
			// Mirror of the direction 0 branch: it starts at column 0 and checks for a 90 degree
			// rotation instead of 270.
			BlockManager bFirst = ccms._BlockList [row] [0];
			if (bFirst._BlockType != 1 && bFirst._BlockType != 0) {
				var bgBox = bFirst._Block.Find("BgBox(Clone)").gameObject;
				if (Math.Round(bgBox.transform.localEulerAngles.z) == 90) {
					bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow1");
				}
			}
			yield return new WaitForSeconds(nextTime);
			for (int col = 0; col < ccms.TotalColumnCount; col++) {
				BlockManager b = ccms._BlockList [row] [col];
				BlockManager bBefore = null;
				BlockManager bAfter = null;
				
				if (col+1 < ccms.TotalColumnCount) {
					bAfter = ccms._BlockList [row] [col+1];
				}
				if(col-1 >= 0){
					bBefore = ccms._BlockList [row] [col-1];
				}

				if (bBefore != null && bBefore._BlockType != 1 && bBefore._BlockType != 0) {
					var bgBox = bBefore._Block.Find("BgBox(Clone)").gameObject;
					if (Math.Round(bgBox.transform.localEulerAngles.z) == 90) {
						bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
					}
				}

				if (b._BlockType != 1 && b._BlockType != 0) {
					var bgBox = b._Block.Find("BgBox(Clone)").gameObject;
					if (Math.Round(bgBox.transform.localEulerAngles.z) == 90) {
						bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow2");
					}
				}

				if (bAfter != null && bAfter._BlockType != 1 && bAfter._BlockType != 0) {
					var bgBox = bAfter._Block.Find("BgBox(Clone)").gameObject;
					if (Math.Round(bgBox.transform.localEulerAngles.z) == 90) {
						bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow1");
					}
				}
				yield return new WaitForSeconds(nextTime);
			}
			BlockManager bLast = ccms._BlockList [row] [ccms.TotalColumnCount-1];
			if (bLast._BlockType != 1 && bLast._BlockType != 0) {
				var bgBox = bLast._Block.Find("BgBox(Clone)").gameObject;
				if (Math.Round(bgBox.transform.localEulerAngles.z) == 90) {
					bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow2");
				}
				yield return new WaitForSeconds(nextTime);
				if (Math.Round(bgBox.transform.localEulerAngles.z) == 90) {
					bgBox.GetComponent<tk2dSprite>().spriteId = bgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
				}
			}
			
			yield return new WaitForSeconds(nextTime);
			
		}
		// Pause after the sweep, before movingRowAnimation starts the next row or column.
		yield return new WaitForSeconds(newTurnTime); 
	}
#endregion
	
	
	
	
}
