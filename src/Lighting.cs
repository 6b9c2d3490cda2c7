/*
 * Adds particle effects to a UI element after short delays. If the grandparent object is named
 * LevelComplete or ShopScreen, a level-complete particle prefab is loaded from Resources, placed
 * under the parent and sized for that screen. In every case a lights prefab is then loaded and
 * placed under this object.
 */
using UnityEngine;
using System.Collections;

public class Lighting : MonoBehaviour 
{


	// Use this for initialization
	IEnumerator Start () 
	{
		yield return new WaitForSeconds(0.1f);
		// The name checks need this object to have a parent and a grandparent.
		if(transform.parent.parent.name == "LevelComplete" || transform.parent.parent.name == "ShopScreen")
		{
			yield return new WaitForSeconds(0.1f);
			GameObject lvl_particle = (GameObject)Instantiate(Resources.Load("Particles/christmas/Prefabs/new updates/Ui particles/level complete particle"));
			lvl_particle.transform.SetParent(transform.parent);

			// Layer 5 is Unity's built-in UI layer.
			lvl_particle.SetLayerRecursively(5);
			if(transform.parent.parent.name == "LevelComplete")
			{
				lvl_particle.transform.localScale = new Vector3(613,1000,113);
				lvl_particle.transform.localPosition = new Vector3(0,56,0);
			}
			else
			{
				lvl_particle.transform.localScale = new Vector3(613,680,113);
				lvl_particle.transform.localPosition = new Vector3(0,0,0);
			}
		}
		yield return new WaitForSeconds(0.6f);
		GameObject lvl_particle1 = (GameObject)Instantiate(Resources.Load("Particles/christmas/Prefabs/new updates/Ui particles/lights"));
		lvl_particle1.transform.SetParent(transform);
		lvl_particle1.layer = 5;
		// Only the lights object and its direct children get layer 5; deeper descendants keep
		// theirs.
		foreach(Transform child in lvl_particle1.transform)
		{
			child.gameObject.layer = 5;
		}

		lvl_particle1.transform.localPosition = new Vector3(-40,-164,-1);
		lvl_particle1.transform.localScale = new Vector3(113.6f,113.6f,113.6f);

	}
	
	void OnDisable()
	{
	}
	
}
