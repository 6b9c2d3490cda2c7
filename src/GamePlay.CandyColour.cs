/*
 * Part of the GamePlay component that recolours candies, shuffles lists, swaps a candy's look for
 * a spawned fish prefab, runs looping tween animations and checks whether two blocks are already
 * joined by a stick. changeCandyColor rewrites the candy's name so it carries the new colour
 * number, then chooses a sprite from that name plus a suffix picked by the tag. When a candy is
 * recoloured, a garbage object bearing the new name is given the candy's old name and sprite. Both
 * animation coroutines restart themselves each cycle until their object becomes null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using DG.Tweening;

public partial class GamePlay : MonoBehaviour
{
    //--------------------------
    /*
     * ChangeCandyColor is used to change the candy it will accept candy gamobject and name of it 
     * and and change color
     */
    public void changeCandyColor(GameObject candy, int no , bool forGarbage=false)
    {
        // The old seven-character name is saved before the rename so it can be handed to a
        // matching garbage object below; names shorter than seven characters make Substring throw.
        string candyName = candy.name.Substring(0, 7);
        bool candyFound = false;
        // The tag only selects the sprite suffix. A tag outside "0" to "7" leaves the candy
        // untouched and skips the garbage step.
        if (candy.tag == "0")
        {
            // The first six characters are kept and the colour number is appended, so a
            // seven-character name ending in "3" recoloured with no 5 ends in "5".
            candy.name = candy.name.Substring(0, 6)+ no.ToString();
            candy.GetComponent<tk2dSprite>().spriteId = candy.GetComponent<tk2dSprite>().GetSpriteIdByName(candy.name.Substring(0, 6) + no.ToString());
            candyFound = true;
        }
        else if(candy.tag == "1")
        {
            candy.name = candy.name.Substring(0, 6) + no.ToString();
            candy.GetComponent<tk2dSprite>().spriteId = candy.GetComponent<tk2dSprite>().GetSpriteIdByName(candy.name.Substring(0, 6) + no.ToString()+"_Stripe_Up");
            candyFound = true;
        }
        else if (candy.tag == "2")
        {
            candy.name = candy.name.Substring(0, 6) + no.ToString();
            candy.GetComponent<tk2dSprite>().spriteId = candy.GetComponent<tk2dSprite>().GetSpriteIdByName(candy.name.Substring(0, 6) + no.ToString() + "_Stripe_Side");  
            candyFound = true;
        }
        else if (candy.tag == "3")
        {
            candy.name = candy.name.Substring(0, 6) + no.ToString();
            candy.GetComponent<tk2dSprite>().spriteId = candy.GetComponent<tk2dSprite>().GetSpriteIdByName(candy.name.Substring(0, 6) + no.ToString() + "_Wrapper");  
            candyFound = true;
        }
        else if (candy.tag == "4")
        {
            candy.name = candy.name.Substring(0, 6) + no.ToString();
            candy.GetComponent<tk2dSprite>().spriteId = candy.GetComponent<tk2dSprite>().GetSpriteIdByName(candy.name.Substring(0, 6) + no.ToString() + "_Fish_Wrapper");
            candyFound = true;
        }
        else if (candy.tag == "5")
        {
            candy.name = candy.name.Substring(0, 6) + no.ToString();
            candy.GetComponent<tk2dSprite>().spriteId = candy.GetComponent<tk2dSprite>().GetSpriteIdByName(candy.name.Substring(0, 6) + no.ToString() + "_Timer");                  
            candyFound = true;
        }
        else if (candy.tag == "6")
        {
            candy.name = candy.name.Substring(0, 6) + no.ToString();
            candy.GetComponent<tk2dSprite>().spriteId = candy.GetComponent<tk2dSprite>().GetSpriteIdByName(candy.name.Substring(0, 6) + no.ToString() + "_Fish_Time");                  
            candyFound = true;
        }
        else if (candy.tag == "7")
        {
            candy.name = candy.name.Substring(0, 6) + no.ToString();
            candy.GetComponent<tk2dSprite>().spriteId = candy.GetComponent<tk2dSprite>().GetSpriteIdByName(candy.name.Substring(0, 6) + no.ToString() + "_Fish_Moves");                    
            candyFound = true;
        }
        // Skipped when forGarbage is true. Only the first garbage object whose name equals the
        // candy's new seven-character name is changed, which gives the two objects each other's
        // colours.
        if (candyFound&&!forGarbage) {
            foreach (GameObject garbage in _GarbageList) {
                if (garbage.name.Equals(candy.name.Substring(0,7))) {
                    garbage.name = candyName;
                    // Garbage gets the plain sprite of its new name, with no tag suffix.
                    garbage.GetComponent<tk2dSprite>().spriteId =  garbage.GetComponent<tk2dSprite>().GetSpriteIdByName(garbage.name.Substring(0, 7));
                    break;
                }
            }
        }
    }

    //--------
    //----------- mathod to shuffle the generic list with different types
    public void ShuffleGenericList<T>(List<T> list)
    {
        System.Random random = new System.Random();

        int n = list.Count;
        T value;

        // Fisher–Yates shuffle from the end: each pass fixes slot n with a random element from n
        // onward. For Count 3, n=2 picks only index 2, n=1 picks 1 or 2, and n=0 picks 0, 1 or 2.
        // An empty list skips the loop.
        while (n >= 1)
        {
            n--;
            int k = random.Next(n, list.Count);
            value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    private void wiredFishDowngrade(GameObject candy) {
		
		candy.GetComponent<Renderer>().enabled = false;
		GameObject wiredObject = GameUIController.instance.SpawnPrefabFromResources("Prefabs/Popups/Fish_Candy", true);
		// Position is set again after parenting because reparenting keeps the world position, so
		// only the second assignment centres the fish on the candy.
		wiredObject.transform.localPosition = Vector3.zero;
		wiredObject.transform.parent = candy.transform;
		wiredObject.transform.localPosition = Vector3.zero;

		// The coroutine starts only when the list is empty before this add, so it is started for
		// the first fish rather than for every one.
		if (FishObjects.Count == 0) {
			StartCoroutine("CallFishAnimation");
		}
		FishObjects.Add(wiredObject.GetComponent<FishAnimation> ());

	}

    //-----------------------

	IEnumerator ObjectRotateAnimation(GameObject obj) {
		// Rocks the object to -6, +6 and back to 0 degrees on z, then waits 2 s before restarting.
		// Each cycle takes about 3.5 s, and the loop stops once obj is destroyed, since Unity
		// compares destroyed objects equal to null.
		if (obj != null) {
			iTween.RotateTo(obj, iTween.Hash("z", -6f, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine));
			yield return new WaitForSeconds (0.5f);

			iTween.RotateTo(obj, iTween.Hash("z", 6f, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine));
			yield return new WaitForSeconds (0.5f);	

			iTween.RotateTo(obj, iTween.Hash("z", 0f, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine));
			yield return new WaitForSeconds (2f);	

			StartCoroutine ( ObjectRotateAnimation (obj));	
		}
	}

	IEnumerator AlphaBlinkAnimation(GameObject obj) {
		if (obj != null) {
			iTween.ValueTo(obj, iTween.Hash("from", 1f, "to", 0.8f, "time", 0.4f, "easetype", "linear",
				"onupdate", (System.Action<object>)((newVal) => {
					// The check is repeated inside the callback because the object can be
					// destroyed while a tween is running. The colour is reset to white, so any
					// tint is lost.
					if (obj != null) {
						obj.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, (float)newVal);
					}
			})));
			yield return new WaitForSeconds (0.5f);

			iTween.ValueTo(obj, iTween.Hash("from", 0.8f, "to", 1f, "time", 0.4f, "easetype", "linear",
				"onupdate", (System.Action<object>)((newVal) => {
					if (obj != null) {
						obj.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, (float)newVal);
					}
			})));
			yield return new WaitForSeconds (0.5f);	

			StartCoroutine ( AlphaBlinkAnimation (obj));	
		}
	}
	//---------------------- =========================  cheking for the same connection is repeated ==============
	public bool StickInbetween(BlockManager firstBlock,BlockManager secondBlock)
    {
			// Returns true if any stick joins the two blocks in either order; an empty stick group
			// gives false.
			bool found = false;
		foreach(StickManager stick in instance.groupOfStick)
        {
            if ((firstBlock == stick._FirstBlock && secondBlock == stick._SecondBlock) ||(secondBlock == stick._FirstBlock && firstBlock == stick._SecondBlock))
            {
                found = true;
                break;
            }
        }
        return found;
    }

   
    //-------------------
}
