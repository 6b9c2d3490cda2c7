using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Turning a board candy into a power or a special piece. The candy keeps its colour name
/// "Candy_N"; the tag says what it is (the tags DestroyThisCandy and the combos read); pieces that
/// must not line up by colour get a ",tag" suffix on the name; counters the piece needs are
/// TextMesh children ("counter", "main", "hide", "health", "damage", "type", "direction").
/// </summary>
public partial class GamePlay : MonoBehaviour
{
	int lockIndex;
	int colorBlastIndex;
	int surprisePowerIndex;

	/// <summary>
	/// Makes b's candy a power: 1 and 2 the stripes (Stripe_Up, Stripe_Side), 3 the wrapper, 4 the
	/// colour bomb. downgrade wears the cell's tile (the cell was part of a match);
	/// generatedByMove is -1 for a level's starting pieces; withEffect plays the forming effect;
	/// keepTag leaves the tag (only the look changes); colour 1-7 recolours the candy first;
	/// fromBoost marks a power brought in from the boost screen.
	/// </summary>
	public IEnumerator AddPowerEffectToCandy(BlockManager b, int PowerType, bool Downgrade = false, int generatedByMove = -1, bool withEffect = true, bool keepTag = false, int colour = 0, bool fromBoost = false)
	{
		if (b == null || b._Candy == null || PowerType < 1 || PowerType > 4)
			yield break;
		GameObject candy = b._Candy;
		if (colour > 0)
			changeCandyColor(candy, colour);
		powerGenerated = true;
		if (Downgrade)
			DowngradeBlockEnergy(b, true);

		string plain = candy.name.Substring(0, 7);
		string[] suffix = { "", "_Stripe_Up", "_Stripe_Side", "_Wrapper", "" };
		tk2dSprite sprite = candy.GetComponent<tk2dSprite>();
		if (!keepTag)
			candy.tag = PowerType.ToString();
		if (PowerType == (int)CandyType.NORMAL_NEW) {
			// The colour bomb matches no colour: its name gets a suffix and it shows the plain
			// butterfly until something recolours it.
			if (candy.name.IndexOf(',') < 0)
				candy.name = plain + "," + PowerType;
			if (sprite != null)
				sprite.spriteId = sprite.GetSpriteIdByName("butterflyMain");
		} else if (sprite != null) {
			sprite.spriteId = sprite.GetSpriteIdByName(plain + suffix[PowerType]);
		}

		if (generatedByMove != -1 || fromBoost) {
			AudioClip[] clips = { null, StripePowerGenerateClip, StripePowerGenerateClip, WrapperPowerGenerateClip, ChocolatePowerGenerateClip };
			StartCoroutine(PlayClip(clips[PowerType], 0f));
		}
		if (withEffect) {
			iTween.PunchScale(candy, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 0.3f));
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// The boosts the boost screen handed on (GamePlayUI.powerDetails), once at the level's start:
	/// each one in use, taken from the stock (a purchase there added it), and each won by the boost
	/// video. 4 makes a plain candy striped, 5 adds the three moves of the video's "+3 Moves", 6
	/// makes a plain candy a colour bomb. Each is counted in TotalPower{id}Used and in the level's
	/// BoostPowerUsed.
	/// </summary>
	public IEnumerator CallBoostPowers()
	{
		if (!shouldCallBoostPowers)
			yield break;
		shouldCallBoostPowers = false;
		string theme = UserProfile.instance.GetCurrentRunningSpecialTheme();
		LevelData levelData = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, theme);
		foreach (PowerDetails pd in GamePlayUI.instance.powerDetails) {
			int count = (pd.isUsed ? 1 : 0) + (pd.isGetFreePower ? pd.GetFreePowerCount : 0);
			if (pd.isUsed)
				UserProfile.instance.SetPowerCount(pd.power_id, UserProfile.instance.GetPowerCount(pd.power_id) - 1);
			for (int i = 0; i < count; i++) {
				if (pd.power_id == 5) {
					GamePlayUI.instance.moveCount += 3;
					updateMovesCountText(GamePlayUI.instance.moveCount);
					continue;
				}
				List<BlockManager> plain = new List<BlockManager>();
				foreach (List<BlockManager> rows in _BlockList)
					foreach (BlockManager b in rows)
						if (IsSwappable(b) && b._Candy.tag == "0")
							plain.Add(b);
				if (plain.Count > 0)
					yield return StartCoroutine(AddPowerEffectToCandy(plain[UnityEngine.Random.Range(0, plain.Count)],
						pd.power_id == 4 ? UnityEngine.Random.Range(1, 3) : (int)CandyType.NORMAL_NEW, false, -1, true, false, 0, true));
			}
			if (count > 0) {
				PlayerPrefs.SetInt("TotalPower" + pd.power_id + "Used", PlayerPrefs.GetInt("TotalPower" + pd.power_id + "Used", 0) + count);
				if (levelData != null)
					levelData.BoostPowerUsed += count;
				UserProfile.instance.UpdateLevelData(levelData, true, theme);
			}
		}
	}

	#region Special pieces

	/// <summary>Gives candy its piece kind: tag, the no-colour-match suffix when asked, a sprite.</summary>
	void MakePiece(GameObject candy, string tag, bool noColourMatch, string spriteSuffix)
	{
		candy.tag = tag;
		string plain = candy.name.Substring(0, 7);
		if (noColourMatch && candy.name.IndexOf(',') < 0)
			candy.name = plain + "," + tag;
		tk2dSprite sprite = candy.GetComponent<tk2dSprite>();
		if (sprite != null && spriteSuffix != null)
			sprite.spriteId = sprite.GetSpriteIdByName(plain + spriteSuffix);
	}

	/// <summary>A TextMesh child named name showing text (its counter).</summary>
	GameObject AddCounter(GameObject candy, string name, string text, bool visible = true)
	{
		GameObject counter = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/TextContainer1"));
		counter.name = name;
		counter.transform.SetParent(candy.transform, false);
		counter.transform.localPosition = new Vector3(0.2f, -0.2f, -0.05f);
		counter.GetComponent<TextMesh>().text = text;
		counter.SetActive(visible);
		return counter;
	}

	/// <summary>
	/// The piece's look from its own prefab (under Prefabs/GamePlay unless a folder is given), as
	/// the child name the code finds it by.
	/// </summary>
	GameObject AddPart(GameObject candy, string prefab, string name)
	{
		Object asset = Resources.Load(prefab.Contains("/") ? prefab : "Prefabs/GamePlay/" + prefab);
		GameObject part = asset != null ? (GameObject)Instantiate(asset) : new GameObject(name);
		part.name = name;
		part.transform.SetParent(candy.transform, false);
		part.transform.localPosition = new Vector3(0, 0, -0.01f);
		return part;
	}

	int NextCount(List<int> counts, ref int next, int fallback)
	{
		int value = next < counts.Count ? counts[next] : fallback;
		next++;
		return value;
	}

	/// <summary>Timed bomb: goes off when its move counter (child 0) reaches zero.</summary>
	public void GenerateBomb(GameObject candy)
	{
		MakePiece(candy, "5", false, "_Timer");
		GameObject counter = AddCounter(candy, "counter", Mathf.Max(1, bombMoves).ToString());
		counter.transform.SetAsFirstSibling();
		allBombCounter.Add(counter);
	}

	/// <summary>Time ball: adds TimeAddValue seconds when cleared.</summary>
	public void GenerateTimeAddCandy(GameObject candy)
	{
		MakePiece(candy, "6", false, "_Fish_Time");
		AddCounter(candy, "counter", "+" + extraTime).transform.SetAsFirstSibling();
	}

	/// <summary>Move fish: adds MoveAddValue moves when cleared.</summary>
	public void GenerateMovesAddCandy(GameObject candy)
	{
		MakePiece(candy, "7", false, "_Fish_Moves");
		AddCounter(candy, "counter", "+" + extraMove);
	}

	/// <summary>Breakable object (licorice): broken by a match beside it.</summary>
	public void GenerateObjectBreak(GameObject candy)
	{
		MakePiece(candy, "8", true, "_ObjectBreak");
	}

	/// <summary>Special candy: combines with stripes, wrappers and colour bombs.</summary>
	public void GenerateSpecialCandy(GameObject candy)
	{
		MakePiece(candy, "9", true, "_Special");
	}

	/// <summary>Rock: takes one hit at a time, keeping the tile under it.</summary>
	public void GenerateRock(GameObject candy)
	{
		MakePiece(candy, "10", true, "_Rock");
	}

	/// <summary>Special rock: stays until blasted.</summary>
	public void GenerateSpecialRock(GameObject candy)
	{
		MakePiece(candy, "11", true, "_SpecialRock");
	}

	/// <summary>Gift: opens into a power after MultiMatch hits ("main"); "hide" keeps its bonus count.</summary>
	public void GenerateSurprisePowerCandy(GameObject candy, int colour)
	{
		changeCandyColor(candy, colour);
		MakePiece(candy, "12", false, "_Gift");
		AddCounter(candy, "main", NextCount(surprisePowerCountList, ref surprisePowerIndex, 5).ToString());
		AddCounter(candy, "hide", "0", false);
		surprisePowerCandyContainer.Add(candy);
	}

	/// <summary>Colour blast: lines up with its colour, counted by ColorBlast hits.</summary>
	public void GenerateColorBlastCandy(GameObject candy, int colour)
	{
		changeCandyColor(candy, colour);
		MakePiece(candy, "13", false, "_ColorBlast");
		AddCounter(candy, "main", NextCount(ColorBlastCountList, ref colorBlastIndex, 5).ToString());
		colorBlastContainer.Add(candy);
	}

	/// <summary>Key: lines up with its colour; clearing it opens the lock of its colour.</summary>
	public void GenerateKey(GameObject candy, int colour)
	{
		changeCandyColor(candy, colour);
		MakePiece(candy, "14", false, "_key");
	}

	/// <summary>Lock: fixed in its cell until keys of its colour have hit it LockCounter times.</summary>
	public void GenerateLock(GameObject candy, int colour)
	{
		changeCandyColor(candy, colour);
		MakePiece(candy, "15", false, "_lock");
		AddCounter(candy, "hide", NextCount(LockCountList, ref lockIndex, 1).ToString());
		AddPart(candy, "lock", "main");
		LockContainer.Add(candy);
	}

	/// <summary>Ingredient (fish): collected when it reaches an exit cell.</summary>
	public void GenerateIng(GameObject candy, BlockManager b)
	{
		MakePiece(candy, "16", true, null);
		AddPart(candy, "Prefabs/Popups/Fish_Candy", "Fish_Candy");
		ingList.Add(candy);
		ingDropped++;
	}

	/// <summary>Dragon egg: scores when cleared.</summary>
	public void GenerateDragon(GameObject candy)
	{
		MakePiece(candy, "17", true, "_Dragon");
	}

	/// <summary>Bug: 1 a good one (Angle), 0 a bad one (Devil), 2 a spider; dies on its second hit.</summary>
	public void GenerateBug(GameObject candy, int type)
	{
		MakePiece(candy, "18", true, null);
		// An egg hatching here has just had its parts destroyed, so the counters are new ones.
		AddCounter(candy, "damage", "0", false).transform.SetAsFirstSibling();
		AddCounter(candy, "type", type.ToString(), false).transform.SetAsFirstSibling();
		if (type == 1)
			ShowPart(AddPart(candy, "AngleSmall", "Angle"), "egg", false);
		else if (type == 0)
			ShowPart(AddPart(candy, "DevilSmall", "Devil"), "egg", false);
		else {
			AddPart(candy, "SpiderSmall", "SpiderObject");
			spiderContainer.Add(candy);
		}
		bugContainer.Add(candy);
	}

	/// <summary>Egg: hatches into its bug on the first hit.</summary>
	public void GenerateEgg(GameObject candy, int type)
	{
		MakePiece(candy, "19", true, null);
		AddCounter(candy, "damage", "0", false);
		AddCounter(candy, "type", type.ToString(), false);
		GameObject part = AddPart(candy, type == 1 ? "AngleSmall" : "DevilSmall", type == 1 ? "Angle" : "Devil");
		ShowPart(part, type == 1 ? "positive bug animation" : "negative bug animation", false);
		eggContainer.Add(candy);
	}

	/// <summary>The bug and egg looks share a prefab: an egg hides the bug, a bug the egg.</summary>
	void ShowPart(GameObject part, string child, bool show)
	{
		Transform t = part.transform.Find(child);
		if (t != null)
			t.gameObject.SetActive(show);
	}

	/// <summary>Toffee plate (objective B): cleared by a match beside it.</summary>
	public void GenerateObjB(GameObject candy, int colour)
	{
		changeCandyColor(candy, colour);
		MakePiece(candy, "21", false, "_ObjB");
	}

	/// <summary>Pet (objective A): lines up with its colour.</summary>
	public void GenerateObjA(GameObject candy, int colour)
	{
		changeCandyColor(candy, colour);
		MakePiece(candy, "22", false, "_ObjA");
		objAList.Add(candy);
	}

	/// <summary>Cannon (objective D): fires along "direction" (1 up, 2 right, 3 down, 4 left) when hit.</summary>
	public void GenerateObjD(GameObject candy, int colour)
	{
		MakePiece(candy, "23", true, null);
		AddPart(candy, "cannon", "circle");
		int dir = RocketDirList.Count > 0 ? RocketDirList[Mathf.Min(objectDCount, RocketDirList.Count - 1)] : 1;
		objectDCount++;
		AddCounter(candy, "direction", dir.ToString(), false);
	}

	int objectDCount;

	/// <summary>Honeycomb (objective C): takes "health" hits.</summary>
	public void GenerateObjC(GameObject candy, int colour)
	{
		MakePiece(candy, "24", true, null);
		AddCounter(candy, "health", "2");
	}

	/// <summary>Candy bag: bursts after three hits, giving powers to three candies.</summary>
	public void GenerateCandyBag(GameObject candy, int colour)
	{
		changeCandyColor(candy, colour);
		MakePiece(candy, "25", true, null);
		AddCounter(candy, "health", "3", false);
		AddPart(candy, "CandyBag", "CandyBag");
	}

	/// <summary>Bubble fish: takes "health" hits.</summary>
	public void GenerateBubbleFish(GameObject candy)
	{
		MakePiece(candy, "26", true, null);
		AddCounter(candy, "health", "3", false);
		AddPart(candy, "BubbleFish", "BubbleFish");
		bubbleFishContainer.Add(candy);
	}

	#endregion
}
