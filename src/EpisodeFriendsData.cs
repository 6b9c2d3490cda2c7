/*
 * Holds an Inspector-set episode number and a private GameObject list; Start does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using LannoLin.Controllers;
using LannoLin;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine.UI;

public class EpisodeFriendsData : MonoBehaviour {

	public int Current_Episodeno;
    private List<GameObject> fb_Display = new List<GameObject>();
	// Use this for initialization
	void Start ()
    {
    
	}

}
