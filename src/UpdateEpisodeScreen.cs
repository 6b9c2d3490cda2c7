/*
 * On Start, sets up the episode map screen: a beta copy with DisplayEpisode 1 collapses the map to
 * episode one, otherwise the Image child under Episode-Level-Data is shown at full scale.
 * Display_1_Episode relies on thisobject, which Start assigns first.
 */
using UnityEngine;

public class UpdateEpisodeScreen : MonoBehaviour {
	private Transform thisobject;
	public int DisplayEpisode=1;
	// Use this for initialization
	void Start () {
		thisobject=transform;
		if(Constants.isBetaCopy)
		{
			//deactivate all unnessary objects from map as we are loading single episode to display
			if(DisplayEpisode==1)
			Display_1_Episode();
		}
		else{
			Transform emp=thisobject.Find("Episode-Level-Data/Image").transform;
			emp.gameObject.SetActive(true);
			emp.localScale=Vector3.one;
		}
	}
	
	/// <summary>
	/// Walks the direct children of Episode-Level-Data: map and moving objects are left as they
	/// are, four named children are moved or shown, and every other child is disabled.
	/// </summary>
	public void Display_1_Episode () {
		//deacivate remaining objects		
		thisobject.Find("Episode-Level-Data").transform.GetComponent<RectTransform>().sizeDelta = new Vector2(1136, 3850); 		
		foreach (Transform child in thisobject.Find("Episode-Level-Data").transform) {   
			if(child.name.Contains("Episode-Map") || child.name.Contains("MovingObject"))//if it is Episode map don't disable it 					
			continue;
			else if(child.name.Equals("MapJoint12"))
			{
				child.GetComponent<RectTransform>().anchoredPosition=new Vector3(0,1515);
				continue;
			}
			else if(child.name=="LevelContainer_Epi1")
			{
				child.GetComponent<RectTransform>().anchoredPosition=new Vector3(0,-1930);
				continue;
			}
			else if(child.name=="Image")
			{
				child.gameObject.SetActive(true);
				child.localScale=Vector3.one;
				child.GetComponent<RectTransform>().anchoredPosition=new Vector3(0,1650);
				continue;
			}
			else if(child.name=="Particles")
			{
				// Under Particles only the Episode1 child stays active and is moved, while its
				// siblings are disabled.
				foreach (Transform child1 in child.transform) {  
					if(child1.name=="Episode1")
					{
						child1.GetComponent<RectTransform>().anchoredPosition=new Vector3(0,8830);
						continue;
					}
					else
					child1.gameObject.SetActive(false);
				}
				continue;
			}
			else
			child.gameObject.SetActive(false);
		}
	}
}
