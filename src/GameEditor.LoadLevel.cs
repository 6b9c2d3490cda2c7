/*
 * Rebuilds the level editor's grid from a level XML document. The document comes from a saved file
 * in persistent storage, a bundled Resources asset, or a server path, depending on `localPath` and
 * `Constants.currentUser`. `CoroutineLoadLevel` reads objectives, sticks, spawn rules, swipe rows
 * and columns, power lists and counters into editor fields. It instantiates one block and one
 * candy object per grid cell, names each `Block_<row>_<col>` or `Candy_<row>_<col>`, and copies
 * sprite ids from template objects in the editor's palettes. Local "used" flags gathered from the
 * `FromTop` spawns and the candy cells decide which extra counter elements are read afterwards, so
 * those parsing steps must stay in their current order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;

public partial class GameEditor : MonoBehaviour {
	/// <summary>
	/// Coroutine that does all the loading in one pass after a single yield. Most elements it reads
	/// are required: a missing element gives a null `XElement`, and a malformed number makes
	/// `int.Parse` or `bool.Parse` throw. Many fields are assigned only when their element exists,
	/// so fields the XML omits keep whatever value they already held.
	/// </summary>
	IEnumerator CoroutineLoadLevel() {
		// Clears the current grid first, so the `Block_`/`Candy_` objects created below are the
		// only ones the later `Find` calls can match.
		ClearGrid();
	
		// These palette roots hold the template objects `Z_NN`; only their `Sprite` child's
		// `spriteId` is read, to skin each new block (first root) or candy (second root).
		GameObject TemplateObjectRoot = GameObject.Find("scrollForBlocks/Objects");
		GameObject TemplateObjectRoot2 = GameObject.Find("scrollForCandy/Objects");

        XDocument xDoc = new XDocument();
		// Suspends the coroutine once before any loading starts, so everything below runs on a
		// later frame than the call that started it.
		yield return new WaitForSeconds(0f);
		// Picks the level source. With a local path, it loads the persistent file
		// `Level-<LevelName>.xml`, falling back to `CurrentLevel` when `LevelName` is empty. If
		// that file does not exist, it uses the bundled `DefaultLevel` asset. The user "Res" reads
		// `Xmls/Levels/Level-<CurrentLevel>` from Resources, and any other user loads a per-user
		// URL on `ServerSettings.Host`.
		if (localPath)
        {
            if (UserProfile.LevelName != string.Empty)
            {
                string srcPath = Application.persistentDataPath + "/Level-" + UserProfile.LevelName + ".xml";
                if (File.Exists(srcPath.ToString()))
                {
                    xDoc = XDocument.Load(srcPath.ToString());
                }
                else
                {
                    // `ToString` on the loaded asset supplies the XML text that `Parse` reads;
                    // this fallback means a missing local file still yields a valid starting
                    // layout.
                    xDoc = XDocument.Parse(Resources.Load("Xmls/Levels/DefaultLevel").ToString());
                }
            }
            else
            {
                string srcPath = Application.persistentDataPath + "/Level-" + UserProfile.CurrentLevel + ".xml";
                if (File.Exists(srcPath.ToString()))
                {
                    xDoc = XDocument.Load(srcPath.ToString());
                }
                else
                {
                    xDoc = XDocument.Parse(Resources.Load("Xmls/Levels/DefaultLevel").ToString());
                }
            }
        }
		else if (Constants.currentUser.Equals("Res"))
        {
            xDoc = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel).ToString());
        }
        else
        {
            // `XDocument.Load` with a URL blocks until the download finishes, so this step stalls
            // the frame it runs on.
            xDoc = XDocument.Load(ServerSettings.Host + "/and-apk/Unity/Match3CristmasLevels/creatorsTestingLevels/" + Constants.currentUser + "/Levels/Level-" + UserProfile.CurrentLevel + ".xml");
        }

        // Each `BlockTag` element is one grid row of comma-separated cell values; `CandyTag`
        // elements do the same for the candy layer. The queries are lazy, so each `Count()` or
        // `ElementAt` call walks the descendants again.
        IEnumerable<XElement> xnNodeList_xDoc = from blogTag in xDoc.Descendants("BlockTag")
                                                select blogTag;

        IEnumerable<XElement> xnNodeList2_xDoc = from blogTag in xDoc.Descendants("CandyTag")
                                                 select blogTag;


        // Each `Stick` element links two cells by their row and column. Fields
        // `Block1Row`/`Block1Col` give the cell whose block shows the stick, and
        // `Block2Row`/`Block2Col` give the other end.
        IEnumerable<XElement> xnStickList_xDoc = from blogTag in xDoc.Descendants("Stick")
                                                 select blogTag;

        if (xnStickList_xDoc.Count() > 0)
        {
            for (int i = 0; i < xnStickList_xDoc.Count(); i++)
            {
                XElement stick = xnStickList_xDoc.ElementAt(i);

                // These are index assignments, so each stick list must already hold at least as
                // many slots as the document has `Stick` elements. Index `i` is shared across all
                // six lists, so the same `i` describes one stick everywhere.
                stickBlock1RowId[i] = stick.Element("Block1Row").Value;
                stickBlock1ColId[i] = stick.Element("Block1Col").Value;
                stickBlock2RowId[i] = stick.Element("Block2Row").Value;
                stickBlock2ColId[i] = stick.Element("Block2Col").Value;
                isStickBreakable[i] = bool.Parse(stick.Element("IsBreakable").Value);
                // `Count` is optional; without it, `stickBreakCount[i]` keeps its previous value.
                if (stick.Element("Count") != null)
                {
                    stickBreakCount[i] = stick.Element("Count").Value;
                }
            }
        }
        // The row count is the number of `BlockTag` rows. The column count comes from the first
        // row only: a first row of "1,1,0,2" gives "4". With no `BlockTag` at all, `ElementAt(0)`
        // throws.
        NoOfRows = xnNodeList_xDoc.Count().ToString();
        NoOfColumns = xnNodeList_xDoc.ElementAt(0).Value.ToString().Split(',').Length.ToString();
		Colors = (xDoc.Root.Element("NoOfColors")).Value;
		
		// `Author` is optional; when it is absent, `author` is left unchanged.
		XElement levelAuthor = xDoc.Root.Element("Author");
		if (levelAuthor != null) {
			author = (xDoc.Root.Element ("Author")).Value;
		}
		
		XElement objectiveNode_xDoc = (xDoc.Root.Element("Objectives"));
		// `Objectives` is a positional list of "True"/"False" flags: 0 score, 1 jelly, 2 order
		// (handled further down), 3 stone, 4 princess, 5 ingredient. Indices 0 to 2 are read
		// without a length check, so the list needs at least three entries. Any text other than
		// exactly "True" counts as off.
		string[] objectives = objectiveNode_xDoc.Value.Split(',');
		
		// `TargetScore` is read only when the score objective is on.
		if (objectives[0].Equals("True")) {
			score = true;
			targetScore = (xDoc.Root.Element("TargetScore")).Value;
		}
		if (objectives[1].Equals("True")) {
			jelly = true;
		}
		// Indices 3 and up are guarded by length, so shorter objective lists from fewer objectives
		// still load.
		if (objectives.Length > 3 && objectives[3].Equals("True")) {
			stone = true;
		}
		if (objectives.Length > 4 && objectives[4].Equals("True")) {
			princess = true;
			// Each princess list is split on commas and then padded with "-1" until index 15
			// exists. For example, 3 read entries get "-1" appended at indices 3 through 15.
			princessX = (xDoc.Root.Element("PrincessBlockX")).Value.Split(',').ToList();
			
			if (princessX.Count < 15) {
				for (int i = princessX.Count; i <= 15; i++) {
					princessX.Add("-1");
				}
			}
			princessY = (xDoc.Root.Element("PrincessBlockY")).Value.Split(',').ToList();
			
			if (princessY.Count < 15) {
				for (int i = princessY.Count; i <= 15; i++) {
					princessY.Add("-1");
				}
			}
			princessRow = (xDoc.Root.Element("PrincessSizeRow")).Value.Split(',').ToList();
			
			for (int i = 0; i < princessRow.Count; i++) {
				// A size entry above 100 marks that slot in `customDesign` and keeps only the text
				// after its first two characters. For example, "1004" becomes "04", and a plain
				// "3" stays as is.
				if (int.Parse(princessRow[i]) > 100) {
					customDesign[i] = true;
					princessRow[i] = princessRow[i].Substring(2);
				}
			}
			if (princessRow.Count < 15) {
				for (int i = princessRow.Count; i <= 15; i++) {
					princessRow.Add("-1");
				}
			}
			princessCol = (xDoc.Root.Element("PrincessSizeCol")).Value.Split(',').ToList();
			
			// Columns get the same strip as rows but never set `customDesign`; that flag is driven
			// by the row list alone.
			for (int i = 0; i < princessCol.Count; i++) {
				if (int.Parse(princessCol[i]) > 100) {
					princessCol[i] = princessCol[i].Substring(2);
				}
			}
			if (princessCol.Count < 15) {
				for (int i = princessCol.Count; i <= 15; i++) {
					princessCol.Add("-1");
				}
			}
			if (xDoc.Root.Element("PrincessFlip") != null) {
				// Flips are parsed as booleans and padded with false up to 15 entries. When
				// `PrincessFlip` is absent, all 15 slots are false.
				flipShape = (xDoc.Root.Element("PrincessFlip")).Value.Split(',').Select(bool.Parse).ToArray().ToList();
				
				int tempCount = 15 - flipShape.Count;
				for (int i = 0; i < tempCount; i++) {
					flipShape.Add(false);
				}
			} else {
				flipShape = new List<bool> { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false };
			}

			// When the princess objective is on, `FillPrincess` and `DoubleLayer` are required,
			// while `IsPrincessObj` is optional and left unchanged if missing.
			fillPrincess = bool.Parse((xDoc.Root.Element("FillPrincess")).Value);
	
			XElement isPrincessObjElement = xDoc.Root.Element("IsPrincessObj");
			if(isPrincessObjElement!=null) {
				isPrincessObj = bool.Parse(isPrincessObjElement.Value); 
			}
			doubleLayerPrincess = bool.Parse((xDoc.Root.Element("DoubleLayer")).Value);
		}
		
		// The four ring lists are independent optional elements with the same parsing and padding
		// as the princess lists. Any one of them being present sets `ringggUsed`.
		if (xDoc.Root.Element ("RingBlockX") != null) {
			ringggX = (xDoc.Root.Element("RingBlockX")).Value.Split(',').ToList();
			if (ringggX.Count < 15) {
				for (int i = ringggX.Count; i <= 15; i++) {
					ringggX.Add("-1");
				}
			}
			ringggUsed = true;
		}
		
		if (xDoc.Root.Element("RingBlockY") != null) {
			ringggY = (xDoc.Root.Element("RingBlockY")).Value.Split(',').ToList();
			if (ringggY.Count < 15) {
				for (int i = ringggY.Count; i <= 15; i++) {
					ringggY.Add("-1");
				}
			}
			ringggUsed = true;
		}
		
		if (xDoc.Root.Element("RingSizeRow") != null) {
			ringggRow = (xDoc.Root.Element("RingSizeRow")).Value.Split(',').ToList();
			
			for (int i = 0; i < ringggRow.Count; i++) {
				// As with princess rows, a size above 100 flags `customRinggg` at that slot and
				// drops the first two characters.
				if (int.Parse(ringggRow[i]) > 100) {
					customRinggg[i] = true;
					ringggRow[i] = ringggRow[i].Substring(2);
				}
			}
			if (ringggRow.Count < 15) {
				for (int i = ringggRow.Count; i <= 15; i++) {
					ringggRow.Add("-1");
				}
			}
			ringggUsed = true;
		}
		
		if (xDoc.Root.Element("RingSizeCol") != null) {
			ringggCol = (xDoc.Root.Element("RingSizeCol")).Value.Split(',').ToList();
			
			for (int i = 0; i < ringggCol.Count; i++) {
				if (int.Parse(ringggCol[i]) > 100) {
					ringggCol[i] = ringggCol[i].Substring(2);
				}
			}
			if (ringggCol.Count < 15) {
				for (int i = ringggCol.Count; i <= 15; i++) {
					ringggCol.Add("-1");
				}
			}
			ringggUsed = true;
		}

		// Only `posAreaX` is checked; once it exists, `posAreaY`, `posAreaWidth` and
		// `posAreaHeight` are required too. Their values are copied slot by slot into the existing
		// arrays, so each array must have room for every entry.
		if(xDoc.Root.Element("posAreaX") != null) {
			List<string> tempList1 = (xDoc.Root.Element("posAreaX")).Value.Split(',').ToList();
			for (int i = 0; i < tempList1.Count; i++) {
				posAreaX[i] = tempList1[i];
			}
			List<string> tempList2 = (xDoc.Root.Element("posAreaY")).Value.Split(',').ToList();
			for (int i = 0; i < tempList2.Count; i++) {
				posAreaY[i] = tempList2[i];
			}
			List<string> tempList3 = (xDoc.Root.Element("posAreaWidth")).Value.Split(',').ToList();
			for (int i = 0; i < tempList3.Count; i++) {
				posAreaWidth[i] = tempList3[i];
			}
			List<string> tempList4 = (xDoc.Root.Element("posAreaHeight")).Value.Split(',').ToList();
			for (int i = 0; i < tempList4.Count; i++) {
				posAreaHeight[i] = tempList4[i];
			}
			// Starts a separate coroutine that draws the positive areas from the arrays just
			// filled; this method does not wait for it.
			StartCoroutine(setPositiveAreaVisually(false));
		}

		// Order objective: `No` lists item ids and sets `Orders[id]`. `Counts` and the optional
		// `Prob` are matched to `No` by position. For example, No "2,5" with Counts "10,20" gives
		// `OrdersCount[2]`="10" and `OrdersCount[5]`="20".
		if (objectives[2].Equals("True")) {
			order = true;

			string[] orderNoArray = xDoc.Root.Element("Orders").Element("No").Value.Split(',');
			foreach(string s in orderNoArray){
				Orders[int.Parse(s)] = true;
			}
			string[] orderCountsArray = xDoc.Root.Element("Orders").Element("Counts").Value.Split(',');
			for (int i = 0; i < orderCountsArray.Length; i++) {
				OrdersCount[int.Parse(orderNoArray[i])] = orderCountsArray[i];
			}
			if (xDoc.Root.Element("Orders").Element("Prob") != null) {
				string[] orderProbArray = xDoc.Root.Element("Orders").Element("Prob").Value.Split(',');
				for(int i = 0;i< orderProbArray.Length;i++){
					OrdersProb[int.Parse(orderNoArray[i])] = orderProbArray[i];
				}
			}
		}
		
		if (objectives.Length > 5 && objectives[5].Equals("True")) {
			ingredient = true;
			// `Ingredient` is required for this objective. The exit and entry columns fall back to
			// an empty string when the element is missing or has no text.
			targetIngredient = (xDoc.Root.Element("Ingredient")).Value;
			XElement exitNode = (xDoc.Root.Element("IngredientExitCol"));
			if (exitNode != null && exitNode.Value.Length > 0) {
				ingredientExitCol = exitNode.Value;
			} else {
				ingredientExitCol = string.Empty;
			}
			XElement entryNode = (xDoc.Root.Element("IngredientEntryCol"));
			if (entryNode != null && entryNode.Value.Length > 0) {
				ingredientEntryCol = entryNode.Value;
			} else {
				ingredientEntryCol = string.Empty;
			}
		}

		XElement OFCond = xDoc.Root.Element("onfireCondition");
		if (OFCond != null) {
			// A value of "1" turns on `onFireOne`, and any other value turns on `onFireTwo`.
			// `totalMatchForOnFire` must exist whenever `onfireCondition` does, and it replaces
			// the field only when non-empty.
			if (OFCond.Value.Equals("1"))
				onFireOne = true;
			else
				onFireTwo = true;

			string totalMatchForOnFirenode = xDoc.Root.Element("totalMatchForOnFire").Value;
			if (totalMatchForOnFirenode != null && totalMatchForOnFirenode != string.Empty) {
				totalMatchForOnFire = xDoc.Root.Element("totalMatchForOnFire").Value;
			}
		}

		// Local flags collected from the `FromTop` spawn list and from the candy grid below. Later
		// steps use them to decide whether to read `RockCounter`, `MultiMatch`, `ColorBlast`,
		// `LockCounter`, `TimeAddValue`, `MoveAddValue` and the bug, spider and bubble-fish move
		// values.
		bool bombUsed = false;
		bool specialRockUsed = false;
		bool surprisePowerUsed = false;
		bool colorBlastUsed = false;
		bool lockUsed = false;
		bool timeAddUsed = false;
		bool moveAddUsed = false;
		bool posBugUsed = false;
		bool negBugUsed = false;
		bool spiderUsed = false;
		bool bubbleFishUsed = false;

		XElement noNode_xDoc = (xDoc.Root.Element("FromTop"));
		if (noNode_xDoc != null) {
			fromTop = true;
			// Each spawn id in `FromTop/No` sets `top[id]`.
			string[] fromTopArr = noNode_xDoc.Element("No").Value.Split(',');
			foreach(string s in fromTopArr){
				top[int.Parse(s)] = true;
                // Ids 4, 8, 9, 10, 35 and 36 are matched exactly. A `Clamp` that returns the value
                // unchanged means the id lies in range: for "15", Clamp(15,19,25)=19 does not
                // match, but Clamp(15,12,18)=15 does, so `colorBlastUsed` is set.
                if (s.Equals("4"))
                {
                    specialRockUsed = true;
                }
                else if (s.Equals("8"))
                {
                    bombUsed = true;
                }
                else if (s.Equals("9"))
                {
                    timeAddUsed = true;
                }
                else if (s.Equals("10"))
                {
                    moveAddUsed = true;
                }
                else if (int.Parse(s) == Mathf.Clamp(int.Parse(s), 19, 25))
                {
                    surprisePowerUsed = true;
                }
                else if (int.Parse(s) == Mathf.Clamp(int.Parse(s), 12, 18))
                {
                    colorBlastUsed = true;
                }
                else if (s.Equals("35"))
                {
                    posBugUsed = true;
                }
                else if (s.Equals("36"))
                {
                    negBugUsed = true;
                }
			}
			// `Counts` and `Interval` are both required and matched to `No` by position, keyed by
			// the parsed spawn id.
			string[] multipierArr = (xDoc.Root.Element ("FromTop")).Element ("Counts").Value.Split(',');
			for (int i = 0; i < fromTopArr.Length; i++) {
				topCount[int.Parse(fromTopArr[i])] = multipierArr[i];
			}
			string[] fromTopInterval = (xDoc.Root.Element ("FromTop")).Element ("Interval").Value.Split(',');
			for (int i = 0; i < fromTopInterval.Length; i++) {
				topInterval[int.Parse(fromTopArr[i])] = fromTopInterval[i];
			}
			// `Counter` is optional and consumed in order only by spawn ids from 12 to 25. For
			// example, No "4,13,20" with Counter "3,5" gives `topCounter[13]`="3" and
			// `topCounter[20]`="5".
			XElement fromTopCounterNode = (xDoc.Root.Element ("FromTop")).Element("Counter");
            if (fromTopCounterNode != null)
            {
                string[] fromTopCounter = fromTopCounterNode.Value.Split(',');
                int j = 0;
                foreach (string s in fromTopArr)
                {
                    if (int.Parse(s) >= 12 && int.Parse(s) < 26)
                    {
                        topCounter[int.Parse(s)] = fromTopCounter[j];
                        j++;
                    }
                }
            }
		}

		XElement swipeRow_xDoc = (xDoc.Root.Element("SwipeRow"));
		if (swipeRow_xDoc != null) {
			swipeRow = true;
			
			// Each listed row id sets `swipeRowId`. `Direction` and `Interval` are matched to
			// `RowId` by position, so both need at least as many entries.
			string[] swipeRowIdArr = (swipeRow_xDoc).Element("RowId").Value.Split (',');
			foreach (string s in swipeRowIdArr) {
				swipeRowId [int.Parse (s)] = true;
			}
			
			string[] swipeRowDirectionArr = (swipeRow_xDoc).Element("Direction").Value.Split (',');
			for (int i = 0; i < swipeRowIdArr.Length; i++) {
				swipeRowDirection [int.Parse (swipeRowIdArr [i])] = swipeRowDirectionArr [i];
			}
			
			string[] swipeRowIntervalArr = (swipeRow_xDoc).Element("Interval").Value.Split (',');
			for (int i = 0; i < swipeRowIdArr.Length; i++) {
				swipeRowInterval [int.Parse (swipeRowIdArr [i])] = swipeRowIntervalArr [i];
			}
		}

		XElement ColorToDisplay_xDoc = (xDoc.Root.Element("ColorToDisplay"));
		if (ColorToDisplay_xDoc != null) {
			specifyColorToDisplay = true;
			// For each listed color number, `ColorToDisplay` is set and the probability at the
			// same position in `ColorProb` is stored.
			string[] colorNoArr = (ColorToDisplay_xDoc).Element ("ColorNo").Value.Split (',');
			
			string[] colorProbArr = (ColorToDisplay_xDoc).Element ("ColorProb").Value.Split (',');
			
			for (int i = 0; i < colorNoArr.Length; i++) {
				ColorToDisplay [int.Parse (colorNoArr [i])] = true;
				ColorToDisplayProb [int.Parse (colorNoArr [i])] = colorProbArr [i];
			}
		}

		XElement SwipeCol_xDoc = (xDoc.Root.Element("SwipeCol"));
		if (SwipeCol_xDoc != null) {
			swipeCol = true;
			
			// Columns follow the same rules as swipe rows: `ColId` ids set the flags, and
			// `Direction` and `Interval` are paired by position.
			string[] swipeColIdArr = (SwipeCol_xDoc).Element("ColId").Value.Split (',');
			foreach (string s in swipeColIdArr) {
				swipeColId [int.Parse (s)] = true;
			}
			string[] swipeColDirectionArr = (SwipeCol_xDoc).Element("Direction").Value.Split (',');
			for (int i = 0; i < swipeColIdArr.Length; i++) {
				swipeColDirection [int.Parse (swipeColIdArr [i])] = swipeColDirectionArr [i];
			}
			
			string[] swipeColIntervalArr = (SwipeCol_xDoc).Element("Interval").Value.Split (',');
			for (int i = 0; i < swipeColIdArr.Length; i++) {
				swipeColInterval [int.Parse (swipeColIdArr [i])] = swipeColIntervalArr [i];
			}
		}

		XElement SwipeMode = (xDoc.Root.Element ("SwipeMode"));
		// "1" turns `MovingMode` off and any other value turns it on. Without `SwipeMode`, the
		// field is left unchanged.
		if (SwipeMode != null) {
			string temp = SwipeMode.Value;
			if (temp.Equals ("1"))
				MovingMode = false;
			else
				MovingMode = true;
		}

		// `Star` must hold at least three comma-separated thresholds, taken in order as star1 to
		// star3.
		string[] stars = (xDoc.Root.Element ("Star")).Value.Split (',');
		star1 = stars [0];
		star2 = stars [1];
		star3 = stars [2];
		
		XElement modeNode = (xDoc.Root.Element("Mode"));
		// Exactly "Moves" selects move mode and reads `NoOfMoves`. Anything else selects time mode
		// and reads `TotalTime`.
		if (modeNode.Value.Equals("Moves")) {
			moves = true;
			time = false;
			modeText = "No of Moves : ";
			moveORtime = (xDoc.Root.Element("NoOfMoves")).Value;
		} else {
			time = true;
			moves = false;
			modeText = "Total Time : ";
			moveORtime = (xDoc.Root.Element("TotalTime")).Value;
		}
        // Builds the block layer row by row. `index` is the row number and `currentColCount` the
        // column number, and both are baked into each block's name for later lookups.
        int index = -1;
        foreach (XElement blk in xnNodeList_xDoc)
        {
            index++;
            var currentRow = blk.Value.Split(',');
            int currentColCount = -1;
            foreach (var s in currentRow)
            {
                string blockIndex;
				// Pads single-digit values to two digits to match template names, for example "7"
				// becomes "Z_07" and "12" stays "Z_12". A value with no matching template makes
				// `Find` return null, which throws here.
				if (int.Parse (s) < 10)
					blockIndex = "Z_0" + s;
				else
					blockIndex = "Z_" + s;
                var currentIn = TemplateObjectRoot.transform.Find(blockIndex).gameObject;
                int spriteId = currentIn.transform.Find("Sprite").GetComponent<tk2dSprite>().spriteId;
                currentColCount++;
                // Cells start at `BlockPosition_X`/`BlockPosition_Y` and step 0.7 to the right per
                // column. After each row, X goes back to -7 and Y moves down 0.7.
                Block = (GameObject)Instantiate(Resources.Load("Prefabs/LevelEditor/Block_Editor"));
                Block.transform.position = new Vector3(BlockPosition_X, BlockPosition_Y, 0);
                Block.name = "Block_" + index.ToString() + "_" + currentColCount.ToString();
                Block.transform.parent = BlockContainer.transform;
                // The raw cell value becomes the GameObject tag, so every value used in a level
                // must exist as a tag in the project's tag list, or Unity throws when it is
                // assigned.
                Block.tag = s;
                BlockPosition_X += 0.7f;
                // Cells tagged "47" are tinted fully transparent, so they are hidden while the
                // object stays in place.
                if (Block.tag == "47")
                {
                    Block.GetComponent<tk2dSprite>().color = new Color(0f, 0, 0, 0);
                }
                Block.GetComponent<tk2dSprite>().spriteId = spriteId;
                // For this cell, collects the indices of sticks whose first row matches the
                // current row, then keeps those whose first column matches the current column.
                if (stickBlock1RowId != null && stickBlock1RowId.Count > 0)
                {
                    List<int> stickIndex = new List<int>();
                    int i = 0;
                    foreach (string sRow in stickBlock1RowId)
                    {
                        if (int.Parse(sRow) == index)
                        {
                            stickIndex.Add(i);
                        }
                        i++;
                    }
                    if (stickIndex != null && stickIndex.Count > 0)
                    {
                        foreach (int sIndex in stickIndex)
                        {
                            if (sIndex != -1 && int.Parse(stickBlock1ColId[sIndex]) == currentColCount)
                            {
                                // A second end in a later row enables the `stickH` child.
                                // Otherwise, a second end in a later column enables `stickV`. A
                                // stick whose second end is neither below nor to the right draws
                                // nothing.
                                if (int.Parse(stickBlock2RowId[sIndex]) > int.Parse(stickBlock1RowId[sIndex]))
                                {
                                    Block.transform.Find("stickH").gameObject.SetActive(true);
                                    // Breakable sticks use the "stickBreakable" sprite and the
                                    // others use "stick".
                                    if (isStickBreakable[sIndex])
                                    {
                                        if (stickBreakCount[sIndex] == "1")
                                        {
                                            Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                        }
                                        else
                                        {
                                            Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                        }
                                    }
                                    else
                                    {
                                        Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stick");
                                    }

                                }
                                else if (int.Parse(stickBlock2ColId[sIndex]) > int.Parse(stickBlock1ColId[sIndex]))
                                {
                                    Block.transform.Find("stickV").gameObject.SetActive(true);
                                    if (isStickBreakable[sIndex])
                                    {
                                        if (stickBreakCount[sIndex] == "1")
                                        {
                                            Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                        }
                                        else
                                        {
                                            Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                        }
                                    }
                                    else
                                    {
                                        Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stick");
                                    }

                                }

                            }
                        }
                    }
                }

            }
            BlockPosition_X = -7f;
            BlockPosition_Y -= 0.7f;
        }

        // Resets the start position so the candy layer lines up cell for cell with the block
        // layer.
        BlockPosition_X = -7f;
        BlockPosition_Y = 1.2f;
        int candyIndex = -1;

        foreach (XElement btn in xnNodeList2_xDoc)
        {
            candyIndex++;
            var aaaToStr = btn.Value;
            var bbbToChar = aaaToStr.Split(',');
            int currentColCount = -1;
            foreach (var s in bbbToChar)
            {
                string blockIndex;
				if (int.Parse (s) < 10)
					blockIndex = "Z_0" + s;
				else
					blockIndex = "Z_" + s;
                var currentIn = TemplateObjectRoot2.transform.Find(blockIndex).gameObject;
                int spriteId = currentIn.transform.Find("Sprite").GetComponent<tk2dSprite>().spriteId;
                currentColCount++;
                Candy = (GameObject)Instantiate(Resources.Load("Prefabs/LevelEditor/Candy_Editor"));
                // Candies use z -1, while blocks use z 0, so the two layers sit at different
                // depths.
                Candy.transform.position = new Vector3(BlockPosition_X, BlockPosition_Y, -1);
                Candy.name = "Candy_" + candyIndex.ToString() + "_" + currentColCount.ToString();
                Candy.transform.parent = CandyContainer.transform;
                Candy.tag = s;
                BlockPosition_X += 0.7f;
                // Any candy other than "0" is set to opaque white, so only empty cells keep the
                // prefab's own tint.
                if (Candy.tag != "0")
                {
                    Candy.GetComponent<tk2dSprite>().color = new Color(1f, 1, 1, 1f);
                }

                // Candy tags use their own id ranges, separate from the `FromTop` ids: 16 bomb, 12
                // rock, 17 time, 18 move, 21–27 color blast, 28–34 surprise, 35–41 lock, 51/53 and
                // 52/54 the two bug kinds, 95 spider, and 103 bubble fish.
                if (Candy.tag == "16")
                {
                    bombUsed = true;
                }
                else if (Candy.tag == "12")
                {
                    specialRockUsed = true;
                }
                else if (Candy.tag == "17")
                {
                    timeAddUsed = true;
                }
                else if (Candy.tag == "18")
                {
                    moveAddUsed = true;
                }
                else if (Candy.tag == "21")
                {
                    colorBlastUsed = true;
                }
                else if (Candy.tag == "22")
                {
                    colorBlastUsed = true;
                }
                else if (Candy.tag == "23")
                {
                    colorBlastUsed = true;
                }
                else if (Candy.tag == "24")
                {
                    colorBlastUsed = true;
                }
                else if (Candy.tag == "25")
                {
                    colorBlastUsed = true;
                }
                else if (Candy.tag == "26")
                {
                    colorBlastUsed = true;
                }
                else if (Candy.tag == "27")
                {
                    colorBlastUsed = true;
                }
                else if (Candy.tag == "28")
                {
                    surprisePowerUsed = true;
                }
                else if (Candy.tag == "29")
                {
                    surprisePowerUsed = true;
                }
                else if (Candy.tag == "30")
                {
                    surprisePowerUsed = true;
                }
                else if (Candy.tag == "31")
                {
                    surprisePowerUsed = true;
                }
                else if (Candy.tag == "32")
                {
                    surprisePowerUsed = true;
                }
                else if (Candy.tag == "33")
                {
                    surprisePowerUsed = true;
                }
                else if (Candy.tag == "34")
                {
                    surprisePowerUsed = true;
                }
                else if (Candy.tag == "35")
                {
                    lockUsed = true;
                }
                else if (Candy.tag == "36")
                {
                    lockUsed = true;
                }
                else if (Candy.tag == "37")
                {
                    lockUsed = true;
                }
                else if (Candy.tag == "38")
                {
                    lockUsed = true;
                }
                else if (Candy.tag == "39")
                {
                    lockUsed = true;
                }
                else if (Candy.tag == "40")
                {
                    lockUsed = true;
                }
                else if (Candy.tag == "41")
                {
                    lockUsed = true;
                }
                else if (Candy.tag == "51" || Candy.tag == "53")
                {
                    posBugUsed = true;
                }
                else if (Candy.tag == "52" || Candy.tag == "54")
                {
                    negBugUsed = true;
                }
                else if (Candy.tag == "95")
                {
                    spiderUsed = true;
                }
                else if (Candy.tag == "103")
                {
                    bubbleFishUsed = true;
                }
                // The sprite id is applied last, after the tint, using the id looked up from the
                // candy palette template.
                Candy.GetComponent<tk2dSprite>().spriteId = spriteId;

            }
            BlockPosition_X = -7f;
            BlockPosition_Y -= 0.7f;
        }
        // Position is reset once more, so the next load starts from -7, 1.2.
        BlockPosition_X = -7f;
        BlockPosition_Y = 1.2f;

        var rocketDirNode = (xDoc.Root.Element ("RocketDir"));
		if (rocketDirNode != null) {
			// `RocketDir` is optional and overwrites `rocketDir` only when present.
			rocketDir = (xDoc.Root.Element ("RocketDir")).Value;
		}
		// Bug move values are read only if a bug appeared in spawns or candies, and they default
		// to "1" when their element is missing.
		if (posBugUsed) {
			var posBugMoveNode = (xDoc.Root.Element ("posBugMove"));
			if (posBugMoveNode != null) {
				posBugMove = posBugMoveNode.Value;
			} else
				posBugMove = "1";
		}
		if (negBugUsed) {
			var negBugMoveNode = (xDoc.Root.Element ("negBugMove"));
			if (negBugMoveNode != null) {
				negBugMove = negBugMoveNode.Value;
			} else
				negBugMove = "1";
		}

		// A `topSpiderCounter` element enables spider spawning and also counts as spider use. Its
		// interval and add-move values are optional.
		var topSpiderNode = (xDoc.Root.Element ("topSpiderCounter"));
		if (topSpiderNode != null) {
			SpiderFromTop = true;
            spiderUsed = true;
			topSpiderCounter = topSpiderNode.Value;
			var interNode = (xDoc.Root.Element ("topSpiderInterval"));
			if (interNode != null) {
				topSpiderInterval = interNode.Value;
			}
			var addMoveNode = (xDoc.Root.Element ("topSpiderAddMove"));
			if (addMoveNode != null) {
				topSpiderAddMove = addMoveNode.Value;
			}
		}
		// This check runs after the spawn check above, so a spawn-only spider still gets
		// `spiderMove`, which defaults to "1".
		if (spiderUsed) {
			var spiderMoveNode = (xDoc.Root.Element ("spiderBugMove"));
			if (spiderMoveNode != null) {
				spiderMove = spiderMoveNode.Value;
			} else
				spiderMove = "1";
		}

		// Bubble fish follows the same pattern as the spider: a top counter implies use, and
		// `bubbleFishMove` defaults to "1".
		var topBubbleFishNode = (xDoc.Root.Element ("topBubbleFishCounter"));
		if (topBubbleFishNode != null) {
			BubbleFishFromTop = true;
            bubbleFishUsed = true;
			topBubbleFishCounter = topBubbleFishNode.Value;
			var interNode = (xDoc.Root.Element ("topBubbleFishInterval"));
			if (interNode != null) {
				topBubbleFishInterval = interNode.Value;
			}
			var addMoveNode = (xDoc.Root.Element ("topBubbleFishAddMove"));
			if (addMoveNode != null) {
				topBubbbleFishAddMove = addMoveNode.Value;
			}
		}
		if (bubbleFishUsed) {
			var bubbleFishMoveNode = (xDoc.Root.Element ("bubbleFishMove"));
			if (bubbleFishMoveNode != null) {
				bubbleFishMove = bubbleFishMoveNode.Value;
			} else
				bubbleFishMove = "1";
		}

		// `RockCounter` and `MultiMatch` are required only when their feature was seen in spawns
		// or candies.
		if (specialRockUsed) {
			rockMove = (xDoc.Root.Element("RockCounter")).Value;
		}
		if (surprisePowerUsed) {
			surprisePowerCount = (xDoc.Root.Element("MultiMatch")).Value;
		}
		// Maps surprise power ids to fixed slots: 1–4 go to slots 0–3, 9 to 4, 10 to 5 and 11 to
		// 6; other ids are ignored. Probabilities are matched by position, and `SurprisePowerProb`
		// is required with the list.
		XElement surprisePowerList = (xDoc.Root.Element("SurprisePowerList"));
		if (surprisePowerList != null) {
			XElement surprisePowerProb = (xDoc.Root.Element("SurprisePowerProb"));
			string[] surprisePowerListArray = surprisePowerList.Value.Split(',');
			string[] surprisePowerProbArray = surprisePowerProb.Value.Split(',');
			for (int i=0; i<surprisePowerListArray.Count(); i++) {
				if (surprisePowerListArray[i]=="1") {
					powerList[0] = true;powerProb[0] = surprisePowerProbArray[i];
				} else if (surprisePowerListArray[i]=="2") {
					powerList[1] = true;powerProb[1] = surprisePowerProbArray[i];
				} else if (surprisePowerListArray[i]=="3") {
					powerList[2] = true;powerProb[2] = surprisePowerProbArray[i];
				} else if (surprisePowerListArray[i]=="4") {
					powerList[3] = true;powerProb[3] = surprisePowerProbArray[i];
				} else if (surprisePowerListArray[i]=="9") {
					powerList[4] = true;powerProb[4] = surprisePowerProbArray[i];
				} else if (surprisePowerListArray[i]=="10") {
					// Ids 10 and 11 also raise `timeAddUsed`/`moveAddUsed`, which is why this step
					// must run before `TimeAddValue` and `MoveAddValue` are read below.
					timeAddUsed = true;
					powerList[5] = true;powerProb[5] = surprisePowerProbArray[i];
				} else if (surprisePowerListArray[i]=="11") {
					moveAddUsed = true;
					powerList[6] = true;powerProb[6] = surprisePowerProbArray[i];
				}
			}
		}
		// Positive-area powers map ids 1–4 to slots 0–3, with `PosAreaPowerProb` paired by
		// position; other ids are skipped.
		XElement paPowerList = (xDoc.Root.Element("PosAreaPowerList"));
		if (paPowerList != null) {
			XElement posAreaPowerProbNode = (xDoc.Root.Element("PosAreaPowerProb"));
			string[] PosAreaPowerListArray = paPowerList.Value.Split(',');
			string[] PosAreaPowerProbArray = posAreaPowerProbNode.Value.Split(',');
			for (int i=0; i<PosAreaPowerListArray.Count(); i++) {
				if (PosAreaPowerListArray[i]=="1") {
					PosAreaPowerList[0] = true;PosAreaPowerProb[0] = PosAreaPowerProbArray[i];
				} else if (PosAreaPowerListArray[i]=="2") {
					PosAreaPowerList[1] = true;PosAreaPowerProb[1] = PosAreaPowerProbArray[i];
				} else if (PosAreaPowerListArray[i]=="3") {
					PosAreaPowerList[2] = true;PosAreaPowerProb[2] = PosAreaPowerProbArray[i];
				} else if (PosAreaPowerListArray[i]=="4") {
					PosAreaPowerList[3] = true;PosAreaPowerProb[3] = PosAreaPowerProbArray[i];
				}
			}
		}

		// Candy-bag powers use the same 1–4 to slots 0–3 mapping, with `CandyBagPowerProb`
		// required alongside.
		XElement cbPowerList = (xDoc.Root.Element("CandyBagPowerList"));
		if (cbPowerList != null) {
			XElement cbPowerProb = (xDoc.Root.Element("CandyBagPowerProb"));
			string[] cbPowerListArray = cbPowerList.Value.Split(',');
			string[] cbPowerProbArray = cbPowerProb.Value.Split(',');
			for (int i=0; i<cbPowerListArray.Count(); i++) {
				if (cbPowerListArray[i]=="1") {
					candyBagPowerList[0] = true;candyBagPowerProb[0] = cbPowerProbArray[i];
				} else if (cbPowerListArray[i]=="2") {
					candyBagPowerList[1] = true;candyBagPowerProb[1] = cbPowerProbArray[i];
				} else if (cbPowerListArray[i]=="3") {
					candyBagPowerList[2] = true;candyBagPowerProb[2] = cbPowerProbArray[i];
				} else if (cbPowerListArray[i]=="4") {
					candyBagPowerList[3] = true;candyBagPowerProb[3] = cbPowerProbArray[i];
				}
			}
		}

		// Each id in `PosBugSurprise` indexes both `posBugSurprise` and its probability. The
		// optional per-color move, Hc, gift and time counts are read only inside this branch, so
		// without `PosBugSurprise` they stay unchanged.
		XElement posBugSurpriseNode = (xDoc.Root.Element("PosBugSurprise"));
		if (posBugSurpriseNode != null) {
			PosBugProb = true;
			XElement posBugSurpriseProbNode = (xDoc.Root.Element("PosBugSurpriseProb"));
			string[] posBugSurpriseArray = posBugSurpriseNode.Value.Split(',');
			string[] posBugSurpriseProbArray = posBugSurpriseProbNode.Value.Split(',');
			for (int i=0; i<posBugSurpriseArray.Count(); i++) {
				posBugSurprise[int.Parse (posBugSurpriseArray [i])] = true;
				posBugSurpriseProb[int.Parse (posBugSurpriseArray [i])] = posBugSurpriseProbArray[i];
			}

			var normalCountNode = (xDoc.Root.Element ("normalMoveCount"));
			if (normalCountNode != null) {
				normalMoveCount = normalCountNode.Value;
			}

			var blueCountNode = (xDoc.Root.Element ("blueMoveCount"));
			if (blueCountNode != null) {
				blueMoveCount = blueCountNode.Value;
			}

			var orangeCountNode = (xDoc.Root.Element ("orangeMoveCount"));
			if (orangeCountNode != null) {
				orangeMoveCount = orangeCountNode.Value;
			}

			var purpleCountNode = (xDoc.Root.Element ("purpleMoveCount"));
			if (purpleCountNode != null) {
				purpleMoveCount = purpleCountNode.Value;
			}

			var yellowCountNode = (xDoc.Root.Element ("yellowMoveCount"));
			if (yellowCountNode != null) {
				yellowMoveCount = yellowCountNode.Value;
			}

			var greenCountNode = (xDoc.Root.Element ("greenMoveCount"));
			if (greenCountNode != null) {
				greenMoveCount = greenCountNode.Value;
			}

			var redCountNode = (xDoc.Root.Element ("redMoveCount"));
			if (redCountNode != null) {
				redMoveCount = redCountNode.Value;
			}

			var pinkCountNode = (xDoc.Root.Element ("pinkMoveCount"));
			if (pinkCountNode != null) {
				pinkMoveCount = pinkCountNode.Value;
			}
            //hc
            var normalHcCountNode = (xDoc.Root.Element("normalHcCount"));
            // Each optional per-color element overwrites its field only when present; a missing
            // one keeps the old value.
            if (normalHcCountNode != null)
            {
                normalHcCount = normalHcCountNode.Value;
            }

            var blueHcCountNode = (xDoc.Root.Element("blueHcCount"));
            if (blueHcCountNode != null)
            {
                blueHcCount = blueHcCountNode.Value;
            }

            var orangeHcCountNode = (xDoc.Root.Element("orangeHcCount"));
            if (orangeHcCountNode != null)
            {
                orangeHcCount = orangeHcCountNode.Value;
            }

            var purpleHcCountNode = (xDoc.Root.Element("purpleHcCount"));
            if (purpleHcCountNode != null)
            {
                purpleHcCount = purpleHcCountNode.Value;
            }

            var yellowHcCountNode = (xDoc.Root.Element("yellowHcCount"));
            if (yellowHcCountNode != null)
            {
                yellowHcCount = yellowHcCountNode.Value;
            }

            var greenHcCountNode = (xDoc.Root.Element("greenHcCount"));
            if (greenHcCountNode != null)
            {
                greenHcCount = greenHcCountNode.Value;
            }

            var redHcCountNode = (xDoc.Root.Element("redHcCount"));
            if (redHcCountNode != null)
            {
                redHcCount = redHcCountNode.Value;
            }

            var pinkHcCountNode = (xDoc.Root.Element("pinkHcCount"));
            if (pinkHcCountNode != null)
            {
                pinkHcCount = pinkHcCountNode.Value;
            }
            //gift
            var normalGiftCountNode = (xDoc.Root.Element("normalGiftCount"));
            if (normalGiftCountNode != null)
            {
                normalGiftCount = normalGiftCountNode.Value;
            }

            var blueGiftCountNode = (xDoc.Root.Element("blueGiftCount"));
            if (blueGiftCountNode != null)
            {
                blueGiftCount = blueGiftCountNode.Value;
            }

            var orangeGiftCountNode = (xDoc.Root.Element("orangeGiftCount"));
            if (orangeGiftCountNode != null)
            {
                orangeGiftCount = orangeGiftCountNode.Value;
            }

            var purpleGiftCountNode = (xDoc.Root.Element("purpleGiftCount"));
            if (purpleGiftCountNode != null)
            {
                purpleGiftCount = purpleGiftCountNode.Value;
            }

            var yellowGiftCountNode = (xDoc.Root.Element("yellowGiftCount"));
            if (yellowGiftCountNode != null)
            {
                yellowGiftCount = yellowGiftCountNode.Value;
            }

            var greenGiftCountNode = (xDoc.Root.Element("greenGiftCount"));
            if (greenGiftCountNode != null)
            {
                greenGiftCount = greenGiftCountNode.Value;
            }

            var redGiftCountNode = (xDoc.Root.Element("redGiftCount"));
            if (redGiftCountNode != null)
            {
                redGiftCount = redGiftCountNode.Value;
            }

            var pinkGiftCountNode = (xDoc.Root.Element("pinkGiftCount"));
            if (pinkGiftCountNode != null)
            {
                pinkGiftCount = pinkGiftCountNode.Value;
            }
            //time

            var normalTimeCountNode = (xDoc.Root.Element("normalTimeCount"));
            if (normalTimeCountNode != null)
            {
                normalTimeCount = normalTimeCountNode.Value;
            }

            var blueTimeCountNode = (xDoc.Root.Element("blueTimeCount"));
            if (blueTimeCountNode != null)
            {
                blueTimeCount = blueTimeCountNode.Value;
            }

            var orangeTimeCountNode = (xDoc.Root.Element("orangeTimeCount"));
            if (orangeTimeCountNode != null)
            {
                orangeTimeCount = orangeTimeCountNode.Value;
            }

            var purpleTimeCountNode = (xDoc.Root.Element("purpleTimeCount"));
            if (purpleTimeCountNode != null)
            {
                purpleTimeCount = purpleTimeCountNode.Value;
            }

            var yellowTimeCountNode = (xDoc.Root.Element("yellowTimeCount"));
            if (yellowTimeCountNode != null)
            {
                yellowTimeCount = yellowTimeCountNode.Value;
            }

            var greenTimeCountNode = (xDoc.Root.Element("greenTimeCount"));
            if (greenTimeCountNode != null)
            {
                greenTimeCount = greenTimeCountNode.Value;
            }

            var redTimeCountNode = (xDoc.Root.Element("redTimeCount"));
            if (redTimeCountNode != null)
            {
                redTimeCount = redTimeCountNode.Value;
            }

            var pinkTimeCountNode = (xDoc.Root.Element("pinkTimeCount"));
            if (pinkTimeCountNode != null)
            {
                pinkTimeCount = pinkTimeCountNode.Value;
            }
		}
        //spider surprise
        XElement spiderSurpriseNode = (xDoc.Root.Element("spiderSurprise"));
        // Spider surprises follow the same id-indexed pairing as bug surprises, with
        // `spiderSurpriseProb` required when `spiderSurprise` exists.
        if (spiderSurpriseNode != null)
        {
            spiderProb = true;
            XElement spiderSurpriseProbNode = (xDoc.Root.Element("spiderSurpriseProb"));
            string[] spiderSurpriseArray = spiderSurpriseNode.Value.Split(',');
            string[] spiderSurpriseProbArray = spiderSurpriseProbNode.Value.Split(',');
            for (int i = 0; i < spiderSurpriseArray.Count(); i++)
            {
                spiderSurprise[int.Parse(spiderSurpriseArray[i])] = true;
                spiderSurpriseProb[int.Parse(spiderSurpriseArray[i])] = spiderSurpriseProbArray[i];
            }
        }
		XElement negBugSurpriseNode = (xDoc.Root.Element("NegBugSurprise"));
		// Negative-bug surprises fill `negBugSurprise` by id, then read the optional frog move
		// count and per-color lock counts, each kept unchanged if absent.
		if (negBugSurpriseNode != null) {
			NegBugProb = true;
			XElement negBugSurpriseProbNode = (xDoc.Root.Element("NegBugSurpriseProb"));
			string[] negBugSurpriseArray = negBugSurpriseNode.Value.Split(',');
			string[] negBugSurpriseProbArray = negBugSurpriseProbNode.Value.Split(',');
			for (int i=0; i<negBugSurpriseArray.Count(); i++) {
				negBugSurprise[int.Parse (negBugSurpriseArray [i])] = true;
				negBugSurpriseProb[int.Parse (negBugSurpriseArray [i])] = negBugSurpriseProbArray[i];
			}

			var frogCountNode = (xDoc.Root.Element ("frogMoveCount"));
			if (frogCountNode != null) {
				frogMoveCount = frogCountNode.Value;
			}

			var normalCountNode = (xDoc.Root.Element ("normalLockCount"));
			if (normalCountNode != null) {
				normalLockCount = normalCountNode.Value;
			}

			var blueCountNode = (xDoc.Root.Element ("blueLockCount"));
			if (blueCountNode != null) {
				blueLockCount = blueCountNode.Value;
			}

			var orangeCountNode = (xDoc.Root.Element ("orangeLockCount"));
			if (orangeCountNode != null) {
				orangeLockCount = orangeCountNode.Value;
			}

			var purpleCountNode = (xDoc.Root.Element ("purpleLockCount"));
			if (purpleCountNode != null) {
				purpleLockCount = purpleCountNode.Value;
			}

			var yellowCountNode = (xDoc.Root.Element ("yellowLockCount"));
			if (yellowCountNode != null) {
				yellowLockCount = yellowCountNode.Value;
			}

			var greenCountNode = (xDoc.Root.Element ("greenLockCount"));
			if (greenCountNode != null) {
				greenLockCount = greenCountNode.Value;
			}

			var redCountNode = (xDoc.Root.Element ("redLockCount"));
			if (redCountNode != null) {
				redLockCount = redCountNode.Value;
			}

			var pinkCountNode = (xDoc.Root.Element ("pinkLockCount"));
			if (pinkCountNode != null) {
				pinkLockCount = pinkCountNode.Value;
			}
		}
		// Each of these values is required only if the matching flag was raised earlier by spawns,
		// candies or the surprise power list.
		if (colorBlastUsed) {
			colorBlastCount = (xDoc.Root.Element("ColorBlast")).Value;
		}
		if (lockUsed) {
			lockCounter = (xDoc.Root.Element("LockCounter")).Value;
		}
		if (timeAddUsed) {
			extraTime = (xDoc.Root.Element("TimeAddValue")).Value;
		}
		if (moveAddUsed) {
			extraMove = (xDoc.Root.Element("MoveAddValue")).Value;
		}

		BlockPosition_X = -7f;
		BlockPosition_Y = 1.2f;
		// Stores the grid size parsed from the strings computed at the start, so later column or
		// row additions continue from the loaded dimensions.
		CurrentAddedColumn = int.Parse ( NoOfColumns);
		CurrentAddedRow = int.Parse ( NoOfRows);
		

		XElement teleportBlocksElement = (xDoc.Root.Element("teleportBlocks"));
		if (teleportBlocksElement != null) {
			// Entries are separated by ';' and each one is a "row_col" suffix, so "2_3" resolves
			// to `Block_2_3`. This relies on the block naming used above, and a suffix with no
			// matching block makes `Find` return null and throw.
			teleportBlocks = teleportBlocksElement.Value.Split(';').ToList();
			
			int i = 0;
			// For each entry, enables the block's `Edge` renderer and its label, and sets the
			// label to the entry's position counting from 1.
			while (teleportBlocks.Count > i) {
				(BlockContainer.transform.Find(("Block_" + ((string)teleportBlocks[i])) + "/Edge").GetComponent<Renderer>()).enabled = true;
				(BlockContainer.transform.Find(("Block_" + ((string)teleportBlocks[i])) + "/Edge/txt_Edge").GetComponent<Renderer>()).enabled = true;
				(BlockContainer.transform.Find(("Block_" + ((string)teleportBlocks[i])) + "/Edge/txt_Edge").GetComponent<TextMesh>()).text = (i + 1) + string.Empty;
				i++;
			}
		}
	}
}
