/*
 * Holds inspector references to a gameplay UI object and a board.
 */
using UnityEngine;

public class s_ResetGamePlay : MonoBehaviour {

	public GameObject GameplayUI, Board;

	void Start()
	{
	}

	void OnGUI()
	{
	}
}
