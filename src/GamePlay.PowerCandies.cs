/*
 * Runs the effects and scoring around special candies for GamePlay. blast5x5 and blast5x5Sound
 * re-launch themselves on a timer and share blast5x5Count, which they increment or read but never
 * reset. Once that count passes 30, blast5x5 fades out and destroys BlackBgDynamic.
 * AddPowerEffectToProperCandy chooses which matched candy receives a power, scoring it through
 * scoringForPowerGeneration. Separate timers control satisfaction popups, the satOnScreen flag and
 * the stripe and wrap blast counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public partial class GamePlay : MonoBehaviour {

	/// <summary>
	/// Each call spawns one blast effect on a freshly shuffled block, then starts the next call
	/// 0.02s later; blocks must be non-empty.
	/// </summary>
	IEnumerator blast5x5(List<BlockManager>blocks)
	{
		if(blast5x5Count <=30){
			ShuffleGenericList<BlockManager>(blocks);
			// The integer overload excludes the upper bound, so the suffix is 1 to 7.
			int randomNumber = Random.Range(1,8);
			Transform blast = ParticleSpawner.ParticlePool.Spawn("blast5X5_"+randomNumber);
			blast.position = new Vector3(blocks[0]._Block.position.x,blocks[0]._Block.position.y,blocks[0]._Block.position.z-5);
			yield return new WaitForSeconds(0.02f);
			StartCoroutine(blast5x5(blocks));
			blast5x5Count++;
		}
		else {
			yield return new WaitForSeconds(1);
			if(BlackBgDynamic != null)
			{
				iTween.FadeTo(BlackBgDynamic,
				              iTween.Hash("alpha",0f,
				            "time" , 0.3f,
				            "easeType" , iTween.EaseType.linear
				            )
				              );
				yield return new WaitForSeconds(0.5f);
				Destroy(BlackBgDynamic);
			}
			
		}
	}
	
	IEnumerator blast5x5Sound()
	{
		if(blast5x5Count<=30){
			StartCoroutine(PlayClip(WrapBlastClip, 0));
			yield return new WaitForSeconds(0.7f);
			// The sound repeats every 0.7s and reads the same counter as blast5x5, so both chains
			// stop together.
			StartCoroutine("blast5x5Sound");
		}
		else {
			StartCoroutine(PlayClip(WrapBlastClip, 0));
		}
	}
	
	
	/// <summary>
	/// Holds satOnScreen true for 1.2s.
	/// </summary>
	IEnumerator satCoroutine()
	{
		satOnScreen = true;
		yield return new WaitForSeconds(1.2f);
		satOnScreen = false;
	}

	/// <summary>
	/// Shows the satisfaction text from 1 to 4 where 1 stands for " well done",2 stands for " perfect",3 stands for fantastic",4 stands for "amazing".
	/// </summary>
	/// <returns>The satisfaction.</returns>
	/// <param name="id">Identifier.</param>
	IEnumerator showSatisfaction(int id)
	{
		GameObject satText = null;
		// An id outside 1 to 4 leaves satText null, and the coroutine ends without showing
		// anything.
		if(id == 1)
		{
			satText = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/welldoneTxt_en"));
		}
		if(id == 2)
		{
			satText = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/perfectTxt_en"));
		}
		if(id == 3)
		{
			satText = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/fantasticTxt_en"));
		}
		if(id == 4)
		{
			satText = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/amazingTxt_en"));
		}
		if(satText != null)
		{
			satText.transform.parent = this.transform;
			iTween.ScaleFrom(satText
			                 ,iTween.Hash("x" , 0f
			             ,"y" , 0f
			             ,"time" , 0.8f
			             ,"easeType" , iTween.EaseType.easeOutElastic
			             ,"ignoretimescale", true)
			                 );
			// The text pops in over 0.8s, the sound plays at 0.5s, shrinking starts at 1.0s and
			// the object is destroyed at 2.0s.
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(PlayClip(objectiveInst, 0f));
			yield return new WaitForSeconds(0.5f);
			iTween.ScaleTo(satText
			               ,iTween.Hash("x" , 0f
			             ,"y" , 0f
			             ,"time" , 0.3f
			             ,"easeType" , iTween.EaseType.easeInSine
			             ,"ignoretimescale", true)
			               );
			yield return new WaitForSeconds(1f);
			Destroy(satText);
		}
	}

	IEnumerator AddPowerEffectToProperCandy(BlockManager blockItem, int PowerType, bool Downgrade, List<List<BlockManager>> MatchBlockList, int generatedByMove)
	{
		bool convert = true;

		// With help enabled and no special theme, level 0 blocks power types 1 to 4, and level 1
		// blocks only types 3 and 4.
		if(Constants.showHelp && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
		  {
			if(UserProfile.CurrentLevel < 1)
			  {
				if(PowerType == 1 || PowerType == 2)
					  convert = false;
			  }
			
			if(UserProfile.CurrentLevel < 2)
			  {
				if(PowerType == 3 || PowerType == 4)
					  convert = false;
			  }
		  }
		
		if(convert)
		  {
			// A candy tagged "0" takes the power directly. Otherwise the first tag "0" candy
			// across the match lists takes it, and blockItem replaces that candy in its list.
			if(blockItem._Candy.tag == "0")
			  {
				scoringForPowerGeneration(PowerType,blockItem);
				yield return StartCoroutine(AddPowerEffectToCandy(blockItem, PowerType, Downgrade, generatedByMove, true, false, 0));
			  }
			else
			  {
				bool found = false;
				
				foreach(List<BlockManager> bList in MatchBlockList)
				  {
					foreach(BlockManager b in bList)
					  {
						if(b._Candy.tag == "0")
						  {
							scoringForPowerGeneration(PowerType,b);
							yield return StartCoroutine(AddPowerEffectToCandy(b, PowerType, Downgrade, generatedByMove, true, false, 0));
							
							// The list is changed inside its own foreach. The break that follows
							// exits before the enumerator advances again.
							bList.Remove(b);
							bList.Add(blockItem);
							found = true;
							break;
						  }
					  }
					
					if(found)
						  break;
				  }
				
				if(!found)
				  {
					// Assumes MatchBlockList has at least one list.
					MatchBlockList[0].Add(blockItem);
				  }
			  }
		  }
		else
		  {
			MatchBlockList[0].Add(blockItem);
		  }
	}
	
	void scoringForPowerGeneration(int PowerType, BlockManager Block)
	{
		if(PowerType == 1 || PowerType == 2)
		{
			// The candy name must have at least 7 characters, because its seventh character is
			// passed on. Types 1 and 2 score 120, type 3 scores 250 and type 4 scores 200.
			AddScore(120,Block._Block.position , Block._Candy.name.Substring(6,1));
		}
		else if(PowerType == 3)
		{
			AddScore(250,Block._Block.position , Block._Candy.name.Substring(6,1));
		}
		else if(PowerType == 4)
		{
			AddScore(200,Block._Block.position , Block._Candy.name.Substring(6,1));
		}
	}
	
	/// <summary>
	/// Zero and negative inputs return 1. 12! is 479001600, but 13! exceeds int range.
	/// </summary>
	int getFactorial(int number)
	{
		if(number > 0) {
			int sum = 1;
			for (int i=number; i>=1; i--)
			{
				sum = sum*i;
			}
			return sum;
		} else {
			return 1;
		}
	}
	
	/// <summary>
	/// Clears both blast counters 0.5s after it starts.
	/// </summary>
	IEnumerator resetBlastCount()
	{
		yield return new WaitForSeconds(0.5f); 
		stripeBlast = 0;
		wrapBlast = 0;
	}
}
