using UnityEngine;

public partial class GameEditor : MonoBehaviour {
	/// <summary>
	/// Opens the editor on the level UserProfile names: UserProfile.LevelName when set, else
	/// UserProfile.CurrentLevel (see CoroutineLoadLevel for where the file is read from).
	/// </summary>
	void Start() {
		StartCoroutine(CoroutineLoadLevel());
	}

	/// <summary>
	/// Removes the board's editor cells (Block_row_col and Candy_row_col). Destroy takes effect at
	/// the end of the frame, which is why CoroutineLoadLevel waits a frame before building anew.
	/// </summary>
	void ClearGrid() {
		foreach (Transform child in BlockContainer.transform) {
			Destroy(child.gameObject);
		}
		foreach (Transform child in CandyContainer.transform) {
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Shows the window of the current screen: bug surprises, sticks or positive areas. Each
	/// window's Menu button clears its flag and goes back to the block screen.
	/// </summary>
	void OnGUI() {
		if (bugScreen) {
			GUI.Window(0, new Rect(10, 10, 490, 330), BugWindow, "Bug");
		}
		if (stickScreen) {
			GUI.Window(1, new Rect(10, 10, 340, 310), StickWindow, "Stick");
		}
		if (posAreaScreen) {
			GUI.Window(2, new Rect(10, 10, 490, 320), PositiveAreaWindow, "Positive Area");
		}
	}
}
