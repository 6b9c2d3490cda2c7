/*
 * Implements the level editor's stick and positive-area windows as IMGUI callbacks that mirror
 * editor data onto grids of StickBlock_Editor prefabs. Sticks are held in six parallel lists
 * indexed together, each entry naming a first and a second cell. StickWindow builds a preview grid
 * from them on its first pass. Its Reset button prunes the entries for the shown board. Its Menu
 * button copies the sticks onto BlockContainer through UpdateSticks and then tears the preview
 * down. PositiveAreaWindow edits up to 15 rectangles as text and highlights their cells through a
 * coroutine, and the grid builders share the InnerBlockPosition_X/Y cursor, restoring it to (1.5,
 * 4.5) when done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{
	/// <summary>
	/// Runs on every GUI pass while the stick screen is shown; stickWindowGenerated makes the
	/// preview get built once, until Menu clears the flag.
	/// </summary>
	void StickWindow(int windowID)
	{
		// Relabels the nine R0..R8 markers under idsTxt with the digits 0 to 8 on each pass.
		for (int i = 0; i < 9; i++) {
			idsTxt.transform.Find ("R" + i).GetComponent<TextMesh>().text = i.ToString();
		}

		if (!stickWindowGenerated) {
			currentDisplayBoardStick = 1;
			stickWindowGenerated = true;
			GenerateStickGrid ();
		}

		if (GUI.Button(new Rect(150, 285, 80, 20), "Reset"))
		{	
			foreach (Transform child in InnerGridContainer.transform)
			{
				child.GetComponent<tk2dSprite>().SetSprite("window");
				child.Find ("txt_path").GetComponent<TextMesh> ().text = string.Empty;
				child.Find ("stickV").gameObject.SetActive(false);
				child.Find ("stickH").gameObject.SetActive(false);
			}

			// Board n covers first-block rows 9n-9 through 9n-1, so board 1 spans 0..8 and board 2
			// spans 9..17.
			int leftright = currentDisplayBoardStick * 9;
			leftright = leftright - 9;
			int maxi = leftright+8;

			var idxlist = new List<int>{}; var yp = 0;
			// Gathers the indices of sticks whose first row lies outside that range; only those
			// survive, so Reset deletes exactly the sticks that start on the shown board.
			foreach (var item in stickBlock1RowId)
			{
				if (int.Parse(item) < leftright || int.Parse(item) > maxi)
				{
					idxlist.Add (yp);
				}
				yp++;
			}

			List<string> stickBlock1RowIdb = new List<string> {};
			List<string> stickBlock2RowIdb = new List<string> {};
			List<string> stickBlock1ColIdb = new List<string> {};
			List<string> stickBlock2ColIdb= new List<string> {};
			List<bool> isStickBreakableb = new List<bool> {};
			List<string> stickBreakCountb = new List<string> {};

			if (idxlist != null && idxlist.Count > 0)
			{
				foreach (var item in idxlist)
				{
					stickBlock1RowIdb.Add (stickBlock1RowId [item]);
					stickBlock2RowIdb.Add (stickBlock2RowId [item]);
					stickBlock1ColIdb.Add (stickBlock1ColId [item]);
					stickBlock2ColIdb.Add (stickBlock2ColId [item]);
					isStickBreakableb.Add (isStickBreakable [item]);
					// stickBreakCount can be shorter than the other lists; missing counts are
					// stored as "0" so all six lists come out the same length.
					if (stickBreakCount.Count > item) {
						stickBreakCountb.Add (stickBreakCount [item]);
					} else {
						stickBreakCountb.Add ("0");
					}
				}
			}

			// The lists are cleared and refilled in place, keeping the same list objects, and
			// index i still refers to the same stick in all six.
			stickBlock1RowId.Clear ();
			stickBlock2RowId.Clear ();
			stickBlock1ColId.Clear ();
			stickBlock2ColId.Clear ();
			isStickBreakable.Clear ();
			stickBreakCount.Clear ();
			stickBlock1RowId.AddRange (stickBlock1RowIdb);
			stickBlock2RowId.AddRange (stickBlock2RowIdb);
			stickBlock1ColId.AddRange (stickBlock1ColIdb);
			stickBlock2ColId.AddRange (stickBlock2ColIdb);
			isStickBreakable.AddRange (isStickBreakableb);
			stickBreakCount.AddRange (stickBreakCountb);

		}

		if (GUI.Button(new Rect(250, 285, 80, 20), "Menu"))
		{
			// Only when the preview exists are its sticks pushed to the main board and the preview
			// destroyed; clearing the flag makes the next StickWindow call rebuild it.
			if (stickWindowGenerated)
			{
				UpdateSticks (); 
				ClearInnerGrid();
				stickWindowGenerated = false;
			}
			// Leaves the stick screen for the block screen and restores the scroll and container
			// offsets.
			candyScreen = false; blockScreen = true; moveCandyScreen = false; stickScreen = false; bugScreen = false; objectiveScreen = false; personScreen = false;
			blockScroll.transform.localPosition = new Vector3(0,0,0);
			candyScroll.transform.localPosition = new Vector3(10,0,0);
			BlockContainer.transform.localPosition = new Vector3(0,0,0);
			CandyContainer.transform.localPosition = new Vector3(0,0,0);
			ExtraContainer.transform.localPosition = new Vector3(0,0,0);

			//reset values to default
			layer = 256;
			objectRoot = objectRoot1;
			scrollLimit = 21;
			SelectedObjectText = SelectedObjectText1;
			idsTxt.transform.localPosition = new Vector3 (0, 0, 0);
		}

		// GUI.Toggle returns the drawn state, so each branch runs on every pass while its flag is
		// set, or on the pass it is clicked, and clears the other three flags, keeping the four
		// modes exclusive.
		if (GUI.Toggle(new Rect(0, 5, 100, 20), breakV, "Breakable V"))
		{
			breakV = true;
			breakH = false;
			NonbreakV = false;
			NonbreakH = false;
			// The count field shows only in a breakable mode; text that fails to parse makes
			// TryParse write 0, which the check below turns into 1.
			int.TryParse (GUI.TextField (new Rect (120, 5, 20, 20), breakCountForStick.ToString ()), out breakCountForStick);
		}

		if (GUI.Toggle(new Rect(0, 20, 100, 20), breakH, "Breakable H"))
		{
			breakV = false;
			breakH = true;
			NonbreakV = false;
			NonbreakH = false;
			int.TryParse (GUI.TextField (new Rect (120, 20, 20, 20), breakCountForStick.ToString ()), out breakCountForStick);
		}

		if (GUI.Toggle(new Rect(0, 35, 110, 20), NonbreakV, "NonBreakable V"))
		{
			breakV = false;
			breakH = false;
			NonbreakV = true;
			NonbreakH = false;
		}

		if (GUI.Toggle(new Rect(0, 50, 110, 20), NonbreakH, "NonBreakable H"))
		{
			breakV = false;
			breakH = false;
			NonbreakV = false;
			NonbreakH = true;
		}

		// Keeps the break count at least 1; for example, an empty field yields 0 and is stored as
		// 1.
		if (breakCountForStick <= 0) {
			breakCountForStick = 1;
		}
	}

	// For Stick Generator
	void GenerateStickGrid()
	{
		// Builds a NoOfRows by NoOfColumns grid of StickBlock_i_j cells under InnerGridContainer,
		// starting from the cursor that earlier builders leave at (1.5, 4.5) and stepping 0.7 per
		// column and per row, so cell (1,2) lands at (2.9, 3.8).
		InnerGridID.SetActive (true);
		var rows = 0;
		var rowcount = rows + int.Parse (NoOfRows);
		for (int i = rows; i < rowcount; i++)
		{
			for (int j = 0; j < int.Parse (NoOfColumns); j++)
			{
				Block = Instantiate (Resources.Load ("Prefabs/LevelEditor/StickBlock_Editor")) as GameObject;
				Block.tag = "46";
				Block.transform.position = new Vector3 (InnerBlockPosition_X, InnerBlockPosition_Y, -0.01f);
				Block.name = "StickBlock_" + i.ToString () + "_" + j.ToString ();
				Block.transform.parent = InnerGridContainer.transform;

				// Only the first block built while baseCollection is null sets it, from its tk2d
				// sprite collection.
				if (baseCollection == null)
				{
					baseCollection = Block.GetComponent<tk2dSprite>().Collection;
				}
					
				// Each stick is drawn on its first cell: the indices whose first row equals i are
				// collected, then matched on first column j.
				if (stickBlock1RowId != null && stickBlock1RowId.Count > 0) {
					var idxx = new List<int>{}; var yp = 0;
					foreach (var item in stickBlock1RowId)
					{
						if (int.Parse(item) == i)
						{
							idxx.Add (yp);
						}
						yp++;
					}

					if (idxx != null && idxx.Count > 0)
					{
						foreach (var item in idxx)
						{
							if (item != -1 && int.Parse (stickBlock1ColId [item]) == j) {
								// A second cell in a later row shows stickH; otherwise a second
								// cell in a later column shows stickV, and a stick matching
								// neither shows nothing. Breakable sticks get the stickBreakable
								// sprite and the others get stick.
								if (int.Parse (stickBlock2RowId [item]) > int.Parse (stickBlock1RowId [item])) {
									Block.transform.Find ("stickH").gameObject.SetActive (true);
									if (isStickBreakable [item]) {
										if (stickBreakCount [item] == "1") {
											Block.transform.Find ("stickH").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
										} else {
											Block.transform.Find ("stickH").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
										}
									} else {
										Block.transform.Find ("stickH").GetComponent<tk2dSprite> ().SetSprite ("stick");
									}
								} else if (int.Parse (stickBlock2ColId [item]) > int.Parse (stickBlock1ColId [item])) {
									Block.transform.Find ("stickV").gameObject.SetActive (true);
									if (isStickBreakable [item]) {
										if (stickBreakCount [item] == "1") {
											Block.transform.Find ("stickV").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
										} else {
											Block.transform.Find ("stickV").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
										}
									} else {
										Block.transform.Find ("stickV").GetComponent<tk2dSprite> ().SetSprite ("stick");
									}
								}
							}
						}
					}
				}

				InnerBlockPosition_X = InnerBlockPosition_X + 0.7f;
			}
				
			// X returns to the left edge for the next row while Y moves down one cell; the final
			// pair restores the cursor for the next builder.
			InnerBlockPosition_X = 1.5f;
			InnerBlockPosition_Y = InnerBlockPosition_Y - 0.7f;
		}
		InnerBlockPosition_X = 1.5f;
		InnerBlockPosition_Y = 4.5f;
	}

	/// <summary>
	/// Applies the stick lists to the main board; every Block_k_l under BlockContainer must exist,
	/// because Find(...).gameObject on a missing child throws. Both stick sprites are hidden first
	/// so deleted sticks vanish, and the same first-cell matching as GenerateStickGrid then
	/// re-shows the rest.
	/// </summary>
	void UpdateSticks()
	{
		for (int k = 0; k < int.Parse (NoOfRows); k++)
		{
			for (int l = 0; l < int.Parse (NoOfColumns); l++)
			{
				GameObject child = BlockContainer.transform.Find ("Block_" + k + "_" + l + "").gameObject;
				child.transform.Find ("stickV").gameObject.SetActive (false);
				child.transform.Find ("stickH").gameObject.SetActive (false);
				if (stickBlock1RowId != null && stickBlock1RowId.Count > 0) {
					var idxx = new List<int>{}; var yp = 0;
					foreach (var item in stickBlock1RowId)
					{
						if (int.Parse(item) == k)
						{
							idxx.Add (yp);
						}
						yp++;
					}

					if (idxx != null && idxx.Count > 0)
					{
						foreach (var item in idxx)
						{
							if (item != -1 && int.Parse (stickBlock1ColId [item]) == l) {
								if (int.Parse (stickBlock2RowId [item]) > int.Parse (stickBlock1RowId [item])) {
									child.transform.Find ("stickH").gameObject.SetActive (true);
									if (isStickBreakable [item]) {
										if (stickBreakCount [item] == "1") {
											child.transform.Find ("stickH").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
										} else {
											child.transform.Find ("stickH").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
										}
									} else {
										child.transform.Find ("stickH").GetComponent<tk2dSprite> ().SetSprite ("stick");
									}
								} else if (int.Parse (stickBlock2ColId [item]) > int.Parse (stickBlock1ColId [item])) {
									child.transform.Find ("stickV").gameObject.SetActive (true);
									if (isStickBreakable [item]) {
										if (stickBreakCount [item] == "1") {
											child.transform.Find ("stickV").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
										} else {
											child.transform.Find ("stickV").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
										}
									} else {
										child.transform.Find ("stickV").GetComponent<tk2dSprite> ().SetSprite ("stick");
									}
								}
							}
						}
					}
				}
			}
		}
	}

	void ClearInnerGrid()
	{
		InnerGridID.SetActive (false);

		// Destroy takes effect at the end of the frame, so this loop visits every child and the
		// objects linger until the frame ends.
		foreach (Transform child in InnerGridContainer.transform)
		{
			Destroy (child.gameObject);
		}
	}

	void OnStickBoardChange()
	{
		// Rebuilds the preview after a board change; because Destroy is deferred, the new cells
		// are created while the old ones are still children for the rest of the frame.
		InnerGridID.SetActive (false);

		foreach (Transform child in InnerGridContainer.transform)
		{
			Destroy (child.gameObject);
		}

		GenerateStickGrid ();
	}

	// For Block Generator
	void GenerateInnerGrid(bool isFromBoss = false)
	{
		// The boss variant starts at (1.2, 3) and leaves InnerGridID as it is; otherwise the grid
		// is shown and the cursor is used as found.
		if (isFromBoss)
		{
			InnerBlockPosition_X = 1.2f;
			InnerBlockPosition_Y = 3f;
		}
		else
		{
			InnerGridID.SetActive (true);
		}

		for (int i = 0; i < int.Parse (NoOfRows); i++)
		{
			// Labels named row0, row1 and so on run left to right 0.5 above the cursor's Y, with
			// row2 sitting 1.4 right of the start; the col labels run downward at X 0.5, 0.7
			// apart.
			GameObject row = Instantiate (Resources.Load ("Prefabs/GamePlay/TextContainer1")) as GameObject;
			row.name = "row"+i;
			row.transform.position = new Vector3 (InnerBlockPosition_X, InnerBlockPosition_Y+0.5f, 0);
			row.GetComponent<TextMesh> ().text = i.ToString();
			row.transform.parent = InnerGridContainer.transform;
			InnerBlockPosition_X = InnerBlockPosition_X + 0.7f;
		}
		for (int i = 0; i < int.Parse (NoOfColumns); i++)
		{
			GameObject row = Instantiate (Resources.Load ("Prefabs/GamePlay/TextContainer1")) as GameObject;
			row.name = "col"+i;
			row.transform.position = new Vector3 (0.5f, InnerBlockPosition_Y, 0);
			row.GetComponent<TextMesh> ().text = i.ToString();
			row.transform.parent = InnerGridContainer.transform;
			InnerBlockPosition_Y = InnerBlockPosition_Y - 0.7f;
		}

		// The label loops moved both cursor axes, so the boss variant returns to (1.2, 3) before
		// placing cells, which puts Block_1_2 at (2.6, 2.3).
		if (isFromBoss)
		{
			InnerBlockPosition_X = 1.2f;
			InnerBlockPosition_Y = 3f;
		}
		for (int i = 0; i < int.Parse (NoOfRows); i++)
		{
			for (int j = 0; j < int.Parse (NoOfColumns); j++)
			{
				Block = Instantiate (Resources.Load ("Prefabs/LevelEditor/StickBlock_Editor")) as GameObject;
				Block.tag = "46";
				Block.transform.position = new Vector3 (InnerBlockPosition_X, InnerBlockPosition_Y, 0);
				// Cells here are named Block_i_j, the pattern that setPositiveAreaVisually and
				// resetVisualPositiveArea look up.
				Block.name = "Block_" + i.ToString () + "_" + j.ToString ();
				Block.transform.parent = InnerGridContainer.transform;

				if (baseCollection == null)
				{
					baseCollection = Block.GetComponent<tk2dSprite>().Collection;
				}

				InnerBlockPosition_X = InnerBlockPosition_X + 0.7f;
			}

			// Each row restarts X at its variant's left edge, 1.2 for boss and 1.5 otherwise.
			if (isFromBoss)
			{
				InnerBlockPosition_X = 1.2f;
				InnerBlockPosition_Y = InnerBlockPosition_Y - 0.7f;
			}
			else
			{
				InnerBlockPosition_X = 1.5f;
				InnerBlockPosition_Y = InnerBlockPosition_Y - 0.7f;
			}
		}
		InnerBlockPosition_X = 1.5f;
		InnerBlockPosition_Y = 4.5f;
	}

	void PositiveAreaWindow(int windowID)
	{
		GUI.Label (new Rect (50, 20, 30, 20), "Row");
		GUI.Label (new Rect (100, 20, 30, 20), "Col");
		GUI.Label (new Rect (150, 20, 60, 20), "width");
		GUI.Label (new Rect (200, 20, 60, 20), "height");

		// Draws 15 rows of two-character fields that edit the four area lists in place; y moves
		// down 20 per row and is reset to 40 afterward, so the next pass starts at the same
		// height.
		for (int i = 0; i < 15; i++) {
			GUI.Label (new Rect (5, y, 70, 20), "Place");
			posAreaX [i] = GUI.TextField (new Rect (50, y, 30, 20), posAreaX [i], 2);
			posAreaY [i] = GUI.TextField (new Rect (100, y, 30, 20), posAreaY [i], 2);
			posAreaWidth [i] = GUI.TextField (new Rect (150, y, 30, 20), posAreaWidth [i], 2);
			posAreaHeight [i] = GUI.TextField (new Rect (200, y, 30, 20), posAreaHeight [i], 2);
			y = y + 20;
		}
		y = 40;

		// On the first pass the boss-style preview grid is built and highlighting is scheduled;
		// the coroutine waits a frame before painting.
		if (!gridGenerated) {
			gridGenerated = true;
			GenerateInnerGrid (true);
			StartCoroutine (setPositiveAreaVisually ());
		}

		if (GUI.Button(new Rect(400, 5, 80, 20), "check"))
		{
			StartCoroutine (setPositiveAreaVisually ());
		}
		
		if (GUI.Button(new Rect(310, 5, 80, 20), "Reset"))
		{
			// Restores all 15 areas and the four power slots to their "-1" or false defaults, then
			// clears the highlights on both the preview and the main board.
			posAreaX = new List<string>{ "-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1"};
			posAreaY = new List<string>{ "-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1"};
			posAreaWidth = new List<string>{ "-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1"};
			posAreaHeight = new List<string>{ "-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1","-1"};
			PosAreaPowerList  = new List<bool>{false,false,false,false};
			PosAreaPowerProb = new List<string>{"-1","-1","-1","-1"};

			resetVisualPositiveArea ();
			resetVisualPositiveArea (false);
		}

		if (GUI.Button(new Rect(220, 5, 80, 20), "Menu"))
		{
			posAreaScreen = false;
			extraScreen = true;

			// Menu destroys the preview only if it was built, then paints the entered areas onto
			// BlockContainer.
			if (gridGenerated) {
				gridGenerated = false;
				ClearInnerGrid();
			}

			StartCoroutine (setPositiveAreaVisually (false));
		}

		GUI.Label (new Rect (250, 255, 200, 20), "Power Probablity");
		// Each of the four power toggles writes its state back to PosAreaPowerList; the
		// probability field shows only while the toggle is checked, but the stored text is kept
		// when it is unchecked.
		bool pos = GUI.Toggle (new Rect (250, 275, 35, 20), PosAreaPowerList[0], (Texture2D)UnityEngine.Resources.Load ("ImagesForCreator/Candy_6_Stripe_Up", typeof(Texture2D)));
		PosAreaPowerList [0] = pos;
		if (pos) {
			PosAreaPowerProb [0] = GUI.TextField (new Rect (285, 275, 25, 20), PosAreaPowerProb [0], 100);
		}
		pos = GUI.Toggle (new Rect (315, 275, 35, 20), PosAreaPowerList[1], (Texture2D)UnityEngine.Resources.Load ("ImagesForCreator/Candy_6_Stripe_Side", typeof(Texture2D)));
		PosAreaPowerList [1] = pos;
		if (pos) {
			PosAreaPowerProb [1] = GUI.TextField (new Rect (350, 275, 25, 20), PosAreaPowerProb [1], 100);
		}
		pos = GUI.Toggle (new Rect (380, 275, 35, 20), PosAreaPowerList[2], (Texture2D)UnityEngine.Resources.Load ("ImagesForCreator/Candy_6_Wrapper", typeof(Texture2D)));
		PosAreaPowerList [2] = pos;
		if (pos) {
			PosAreaPowerProb [2] = GUI.TextField (new Rect (415, 275, 25, 20), PosAreaPowerProb [2], 100);
		}
		pos = GUI.Toggle (new Rect (250, 295, 35, 20), PosAreaPowerList[3], (Texture2D)UnityEngine.Resources.Load ("ImagesForCreator/butterfly", typeof(Texture2D)));
		PosAreaPowerList [3] = pos;
		if (pos) {
			PosAreaPowerProb [3] = GUI.TextField (new Rect (285, 295, 25, 20), PosAreaPowerProb [3], 100);
		}
	}

	/// <summary>
	/// Waits one frame, then lights the PositiveArea mesh of every cell covered by an area whose
	/// four fields are neither "-1" nor empty.
	/// </summary>
	IEnumerator setPositiveAreaVisually(bool inner=true){
		yield return 0;
		resetVisualPositiveArea ();
		for (int i = 0; i < posAreaX.Count; i++) 
		{
			if (!posAreaX [i].Equals ("-1") && !posAreaY [i].Equals ("-1") && !posAreaWidth [i].Equals ("-1") && !posAreaHeight [i].Equals ("-1") 
				&& !posAreaX [i].Equals (string.Empty) && !posAreaY [i].Equals (string.Empty) && !posAreaWidth [i].Equals (string.Empty) && !posAreaHeight [i].Equals (string.Empty)) {
				
				// posAreaX is the starting row and height spans rows; posAreaY is the starting
				// column and width spans columns. Row 2, column 1, width 3, height 2 lights
				// Block_2_1..Block_2_3 and Block_3_1..Block_3_3. Every field must parse as an
				// integer and every covered cell must exist, since Find returns null for a missing
				// name.
				for (int j = 0; j < int.Parse (posAreaHeight [i]); j++) {
					for (int k = 0; k < int.Parse (posAreaWidth [i]); k++) {

						GameObject objectClass = null;

						if (inner) {
							objectClass = InnerGridContainer; 
						} else {
							objectClass = BlockContainer; 
						}

						var block = objectClass.transform.Find ("Block_" + (int.Parse (posAreaX [i]) + j).ToString () + "_" + (int.Parse (posAreaY [i]) + k).ToString ());
						block.Find("PositiveArea").GetComponent<MeshRenderer> ().enabled = true;
					}
				}
			}
		}
	}

	void resetVisualPositiveArea(bool inner=true)
	{
		GameObject objectClass = null;

		if (inner) {
			objectClass = InnerGridContainer; 
		} else {
			objectClass = BlockContainer; 
		}

		// The name test skips the row and col labels, which have no PositiveArea child;
		// StickBlock_ names also contain Block_ and match too.
		foreach (Transform child in objectClass.transform)
		{
			if (child.name.Contains ("Block_")) {
				child.Find ("PositiveArea").GetComponent<MeshRenderer>().enabled = false;
			}
		}
	}
}
