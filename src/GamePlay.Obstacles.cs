/*
 * Resolves what happens when a match hits an obstacle piece on the board. DestroyAdjecent is the
 * entry point. It skips any candy already in destroyedObject, then dispatches on the candy's
 * numeric tag to the bug, egg, breakable, bubble-fish and other handlers. The handlers that finish
 * off a piece follow one pattern: adjust counters and score, null b._Candy, move block type
 * 42/43/46 to 44/45/47, recycle the GameObject and record the column in affectedColumns. Hit state
 * lives in the text of child TextMesh objects ("damage", "health", "type", "hide"). case25 and
 * tearSurprisePower are coroutines that hand out weighted random powers through
 * AddPowerEffectToCandy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook.Unity;
using System.Linq;

public partial class GamePlay : MonoBehaviour {

	void case18(BlockManager b, GameObject _Candy, int dir = 0) {
		// The hit count is stored as the text of the "damage" TextMesh and is raised on every hit.
		// The first hit only plays feedback, and the second hit (damage 2) kills the piece.
		int beeDamage = int.Parse(b._Candy.transform.Find("damage").GetComponent<TextMesh>().text);
		beeDamage++;
		b._Candy.transform.Find("damage").GetComponent<TextMesh>().text = beeDamage.ToString();

		int type = int.Parse(b._Candy.transform.Find("type").GetComponent<TextMesh>().text);
		if(beeDamage > 1) {
			//set candy to un-swipeable but do not destroy it
			b._Candy.name = b._Candy.name.Remove(b._Candy.name.IndexOf(','));
			b._Candy = null;
			if(b._BlockType == 42) {
				b._BlockType = 44;
			} else if(b._BlockType == 43) {
				b._BlockType = 45;
			} else if(b._BlockType == 46) {
				b._BlockType = 47;
			}
			// _Candy is the caller's reference captured before b._Candy was nulled, so recycling
			// and the fly-away animation still reach the object.
			if(_Candy != null) {
				StartCoroutine(RecycleThisCandy(_Candy));

				StartCoroutine(bugKill(b, type));
			}

			if(!affectedColumns.Contains(b._ColumnID))
				affectedColumns.Add(b._ColumnID);

            // affectedEggInThisMove gets this candy added at the end of every call, so m is 2 when
            // both hits land in the same move. For example, a type 0 bug hit twice in one move
            // scores 5000 * 2 = 10000.
            int m = 1;
            if(affectedEggInThisMove.Contains(_Candy))
                m = 2;
            
			if(type == 1) {
				AddScore(1000 * m, b._Block.position, "-1");
				bugPosCounter++;
			} else if(type == 0) {
				AddScore(5000 * m, b._Block.position, "-1");
				bugNegCounter++;
			} else if(type == 2) {
				// Spiders add no kill score here. They are only counted and dropped from
				// spiderContainer, and then from bugContainer below.
				spiderKilledInSingleMove++;
				spiderContainer.Remove(_Candy);
			}
			bugContainer.Remove(_Candy);
		} else {

			// Angle stays null for type 2, which is why the directional nudge below is skipped for
			// spiders.
			Transform Angle = null; 
			if(type == 1) {
				AddScore(1000, b._Block.position, "-1");
				Angle = b._Candy.transform.Find("Angle").Find("positive bug animation");
				if(Angle.Find("positive Zzz").gameObject.activeSelf) {
					SpriteRenderer hit = Angle.Find("sleepHit").GetComponent<SpriteRenderer>();
					hit.color = new Color(1, 1, 1, 1);
					// Snaps the hit flash to full alpha, then fades it out over 0.3 s after a 0.21
					// s delay, so it shows while the body is knocked aside.
					iTween.FadeTo(Angle.Find("sleepHit").gameObject, iTween.Hash("alpha", 1f, "time", 0f, "easeType", iTween.EaseType.linear));
					iTween.FadeTo(Angle.Find("sleepHit").gameObject, iTween.Hash("delay", 0.21f, "alpha", 0f, "time", 0.3f, "easeType", iTween.EaseType.linear));
				} else {
					SpriteRenderer hit = Angle.Find("awakHit").GetComponent<SpriteRenderer>();
					hit.color = new Color(1, 1, 1, 1);
					iTween.FadeTo(Angle.Find("awakHit").gameObject, iTween.Hash("alpha", 1f, "time", 0f, "easeType", iTween.EaseType.linear));
					iTween.FadeTo(Angle.Find("awakHit").gameObject, iTween.Hash("delay", 0.21f, "alpha", 0f, "time", 0.3f, "easeType", iTween.EaseType.linear));
				}
				Angle.Find("bulb1").gameObject.SetActive(false);
				Angle.Find("bulb2").gameObject.SetActive(true);
				StartCoroutine(PlayClip(goodBugHitSound, 0f));
			} else if(type == 0) {
				AddScore(1000, b._Block.position, "-1");
				Angle = b._Candy.transform.Find("Devil").Find("negative bug animation");
				if(Angle.Find("negative Zzz").gameObject.activeSelf) {
					SpriteRenderer hit = Angle.Find("sleepHit").GetComponent<SpriteRenderer>();
					hit.color = new Color(1, 1, 1, 1);
					iTween.FadeTo(Angle.Find("sleepHit").gameObject, iTween.Hash("alpha", 1f, "time", 0f, "easeType", iTween.EaseType.linear));
					iTween.FadeTo(Angle.Find("sleepHit").gameObject, iTween.Hash("delay", 0.21f, "alpha", 0f, "time", 0.3f, "easeType", iTween.EaseType.linear));
				} else {
					SpriteRenderer hit = Angle.Find("awakHit").GetComponent<SpriteRenderer>();
					hit.color = new Color(1, 1, 1, 1);
					iTween.FadeTo(Angle.Find("awakHit").gameObject, iTween.Hash("alpha", 1f, "time", 0f, "easeType", iTween.EaseType.linear));
					iTween.FadeTo(Angle.Find("awakHit").gameObject, iTween.Hash("delay", 0.21f, "alpha", 0f, "time", 0.3f, "easeType", iTween.EaseType.linear));
				}
				Angle.Find("bulb1").gameObject.SetActive(false);
				Angle.Find("bulb2").gameObject.SetActive(true);
				StartCoroutine(PlayClip(badBugHitSound, 0f));
			} else if(type == 2) {
				Transform particle = ParticleSpawner.ParticlePool.Spawn("spider_hit");
				particle.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, b._Candy.transform.position.z - 2f);
				b._Candy.transform.Find("SpiderObject").GetComponent<spiderScript>().spiderHitAnim();
				AddScore(1000, b._Block.position, "-1");
			}
			if(type != 2) {
				// dir gives the hit direction: 1 moves up, 2 right, 3 down, 4 left. The body first
				// slides 0.5 units over 0.2 s. The bounce tween then starts at 0.21 s and returns
				// to the local position captured when this call was made. dir 0 gives no nudge.
				if(dir == 1) {
					iTween.MoveTo(Angle.gameObject, iTween.Hash("isLocal", true, "delay", .21f, "y", Angle.localPosition.y, "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));
					iTween.MoveTo(Angle.gameObject, iTween.Hash("isLocal", true, "y", Angle.localPosition.y + .5f, "time", .2f, "easeType", iTween.EaseType.linear));
				} else if(dir == 2) {
					iTween.MoveTo(Angle.gameObject, iTween.Hash("isLocal", true, "delay", .21f, "x", Angle.localPosition.x, "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));
					iTween.MoveTo(Angle.gameObject, iTween.Hash("isLocal", true, "x", Angle.localPosition.x + .5f, "time", .2f, "easeType", iTween.EaseType.linear));
				} else if(dir == 3) {
					iTween.MoveTo(Angle.gameObject, iTween.Hash("isLocal", true, "delay", .21f, "y", Angle.localPosition.y, "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));
					iTween.MoveTo(Angle.gameObject, iTween.Hash("isLocal", true, "y", Angle.localPosition.y - .5f, "time", .2f, "easeType", iTween.EaseType.linear));
				} else if(dir == 4) {
					iTween.MoveTo(Angle.gameObject, iTween.Hash("isLocal", true, "delay", .21f, "x", Angle.localPosition.x, "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));
					iTween.MoveTo(Angle.gameObject, iTween.Hash("isLocal", true, "x", Angle.localPosition.x - .5f, "time", .2f, "easeType", iTween.EaseType.linear));
				}
			}
			// Records a bug that survived its first hit in bugsNotToReset.
			bugsNotToReset.Add(_Candy);
		}
		affectedEggInThisMove.Add(_Candy);
	}

	/// <summary>
	/// Each hit lowers the bag's health by one. On health 2 and 1 the bag's sprite changes. At 0
	/// the bag bursts: it moves to the board centre, fires shock waves at up to three random
	/// swipeable candies and gives each a power level.
	/// </summary>
	IEnumerator case25(BlockManager b, GameObject _Candy) {

		TextMesh candyBagHealth = b._Candy.transform.Find("health").GetComponent<TextMesh>();
		// The bag's candy colour is the single digit at index 6 of its name. It selects the shock
		// prefab, the change particle and the sprite names.
		int candyNumber = int.Parse(b._Candy.name.Substring(6, 1));
		int health = int.Parse(candyBagHealth.text);
		health--;
		StartCoroutine(PlayClip(CandyBagMatch, 0f));
		if(health <= 0) {
			AddScore(2500, b._Block.position, "-1");
			candyBagCounter++;

			UpdateCandyCounter(b, false);
			UpdateNewCandyCounter(b, false);
			b._Candy = null;
			if(b._BlockType == 42) {
				b._BlockType = 44;
			} else if(b._BlockType == 43) {
				b._BlockType = 45;
			} else if(b._BlockType == 46) {
				b._BlockType = 47;
			}

			// Swipeable targets are blocks whose candy has tag "0" and whose block type is 42 to
			// 47 inclusive. The list is shuffled so the first entries are random picks.
			List<BlockManager> swipeableList = new List<BlockManager>();
			for(int row = 0; row < TotalRowCount; row++) {
				for(int col = 0; col < TotalColumnCount; col++) {
					if(_BlockList[row][col]._Candy != null && _BlockList[row][col]._Candy.tag == "0" &&
					   _BlockList[row][col]._BlockType > 41 &&
					   _BlockList[row][col]._BlockType < 48) {
						swipeableList.Add(_BlockList[row][col]);
					}
				}
			}

			ShuffleGenericList(swipeableList);

			// Pulls the bag forward to z = -5 so it draws above the board while it moves and
			// grows.
			_Candy.transform.localPosition = new Vector3(_Candy.transform.localPosition.x, _Candy.transform.localPosition.y, -5f);

			// x is midway between the first and last column of row 0. y is midway between the
			// first and last row of column 0.
			Vector3 boardCenterPoint = new Vector3(_BlockList[0][0]._Block.position.x + (_BlockList[0][TotalColumnCount - 1]._Block.position.x - _BlockList[0][0]._Block.position.x) / 2f, _BlockList[TotalRowCount - 1][0]._Block.position.y + (_BlockList[0][0]._Block.position.y - _BlockList[TotalRowCount - 1][0]._Block.position.y) / 2f, 0f);

			// Both tweens ignore time scale, and the 0.4 s wait below lets the 0.3 s move finish
			// before the shock spawns at the bag's new position.
			iTween.ScaleTo(_Candy, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 0.3f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
			iTween.MoveTo(_Candy, iTween.Hash("x", boardCenterPoint.x, "y", boardCenterPoint.y, "time", 0.3f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));

			yield return new WaitForSeconds(0.4f);

			Vector3 candyPosition = _Candy.transform.position;

			//checking for existing power blocks and spawn with it

			Transform candyBagShock = ((GameObject)Instantiate(Resources.Load("Particles/christmas/Prefabs/2017_updates/candy-bag-shock" + candyNumber))).transform;
			// Fixed offsets line the shock prefab up with the bag and put it half a unit in front.
			candyBagShock.position = new Vector3(candyPosition.x - 0.045034f, candyPosition.y - 0.86095f, candyPosition.z - 0.5f);

			StartCoroutine(PlayClip(CandyBagShock, 0f));

			// With more than two targets, exactly the first three receive ShockWave1 to
			// ShockWave3. Otherwise every target found (zero, one or two) gets one wave.
			if(swipeableList.Count > 2) {
				for(int i = 0; i <= 2; i++) {
					Transform shockWave = candyBagShock.Find("ShockWave" + (i + 1));
					shockWave.GetComponent<LightningBolt>().target = swipeableList[i]._Block;
				}

				yield return new WaitForSeconds(0.3f);

				for(int i = 0; i <= 2; i++) {
					int powerIndex = -1;
					if(candyBagPowersProb.Count > 0) {
						// The int overload of Random.Range returns 0 to 99. The loop finds the
						// first index k whose running total of candyBagPowersProb[0..k] exceeds
						// rand. With probabilities {50, 30, 20} and rand 65, the totals are 50 and
						// then 80, so k is 1.
						float rand = UnityEngine.Random.Range(0, 100);
						for(int k = 0; k < candyBagPowersProb.Count; k++) {
							float probAdder = 0f;
							for(int l = k; l >= 0; l--) {
								probAdder += candyBagPowersProb[l];
							}
							if(rand < probAdder) {
								powerIndex = k;
								break;
							}
						}
					}
					int level;
					if(powerIndex != -1) {
						// Indexes candyBagPowersList with a position from candyBagPowersProb, so
						// the power list must be at least as long as the probability list.
						level = candyBagPowersList[powerIndex];
					} else {
						// When the probabilities sum below rand, or none are set, the level is a
						// uniform pick from candyBagPowersList. If that list is empty too, the
						// level is 1 to 4, since the max of Random.Range is exclusive.
						if(candyBagPowersList.Count > 0) {
							level = candyBagPowersList[UnityEngine.Random.Range(0, candyBagPowersList.Count)];
						} else {
							level = UnityEngine.Random.Range(1, 5);
						}
					}

					StartCoroutine(AddPowerEffectToCandy(swipeableList[i], level, false, -1, false, false, 0));
				}
			} else {
				for(int i = 0; i < swipeableList.Count; i++) {
					Transform shockWave = candyBagShock.Find("ShockWave" + (i + 1));
					shockWave.GetComponent<LightningBolt>().target = swipeableList[i]._Block;
				}

				yield return new WaitForSeconds(0.3f);

				for(int i = 0; i < swipeableList.Count; i++) {
					int powerIndex = -1;
					if(candyBagPowersProb.Count > 0) {
						float rand = UnityEngine.Random.Range(0, 100);
						for(int k = 0; k < candyBagPowersProb.Count; k++) {
							float probAdder = 0f;
							for(int l = k; l >= 0; l--) {
								probAdder += candyBagPowersProb[l];
							}
							if(rand < probAdder) {
								powerIndex = k;
								break;
							}
						}
					}
					int level;
					if(powerIndex != -1) {
						level = candyBagPowersList[powerIndex];
					} else {
						if(candyBagPowersList.Count > 0) {
							level = candyBagPowersList[UnityEngine.Random.Range(0, candyBagPowersList.Count)];
						} else {
							level = UnityEngine.Random.Range(1, 5);
						}
					}

					StartCoroutine(AddPowerEffectToCandy(swipeableList[i], level, false, -1, false, false, 0));
				}
			}

			if(_Candy != null)
				StartCoroutine(RecycleThisCandy(_Candy));

			if(!affectedColumns.Contains(b._ColumnID))
				affectedColumns.Add(b._ColumnID);

			StartCoroutine(CollectCandyBag(b, candyBagShock.gameObject));
			// Holds the coroutine 0.5 s after CollectCandyBag starts, so a caller that yields on
			// case25 waits for the burst.
			yield return new WaitForSeconds(0.5f);
		} else {
			// A non-fatal hit keeps the bag and gives 250 points instead of 2500.
			AddScore(250, b._Block.position, "-1");
			candyBagHealth.text = health.ToString();
			Transform CandyBag = b._Candy.transform.Find("CandyBag");
			tk2dSprite candyBagSprite = CandyBag.GetComponent<tk2dSprite>();

			Transform par = ParticleSpawner.ParticlePool.Spawn("candy_bag_change" + candyNumber);
			par.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, b._Candy.transform.position.z - .5f);
			//if health = 2 then destroy the bag top and set the second sprite 
			//if health = 1 then set the third sprite

			if(health == 2) {
				Destroy(CandyBag.transform.Find("CandyBagTop").gameObject);
				candyBagSprite.SetSprite("Candy_"+candyNumber+"_bag2");
			} else if(health == 1) {
				candyBagSprite.SetSprite("Candy_"+candyNumber+"_bag3");
			}

		}
	}

	/// <summary>
	/// Handles a bubble fish. Health is kept as TextMesh text and drops by one per hit. At 0 the
	/// fish dies and leaves the block, and otherwise it plays a hit reaction.
	/// </summary>
	void case26(BlockManager b, GameObject _Candy) {
		TextMesh health = b._Candy.transform.Find("health").GetComponent<TextMesh>();
		int Health = int.Parse(health.text);
		Health--;
		if(Health <= 0) {
			bubbleFishCounter++;
			Transform par4 = ParticleSpawner.ParticlePool.Spawn("fish_die");
			// Places the death particle at z = -7 so it shows in front of the board.
			par4.transform.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, -7f);
			StartCoroutine(PlayClip(bubbleFishKilled, 0f));
			b._Candy.transform.Find("BubbleFish").gameObject.SetActive(false);
			b._Candy = null;
			bubbleFishContainer.Remove(_Candy);
			if(b._BlockType == 42) {
				b._BlockType = 44;
			} else if(b._BlockType == 43) {
				b._BlockType = 45;
			} else if(b._BlockType == 46) {
				b._BlockType = 47;
			}
			if(_Candy != null)
				StartCoroutine(RecycleThisCandy(_Candy));

			if(!affectedColumns.Contains(b._ColumnID))
				affectedColumns.Add(b._ColumnID);
		} else {

			health.text = Health.ToString();
			Transform bubbleFish = b._Candy.transform.Find("BubbleFish");
			StartCoroutine(PlayClip(bubbleFishHit, 0f));
			Transform par3 = ParticleSpawner.ParticlePool.Spawn("fish hit");
			par3.transform.position = new Vector3(bubbleFish.position.x - .15f, bubbleFish.position.y - .15f, bubbleFish.position.z - .01f);

			// Both tweens use the same captured local x. The first, delayed by 0.21 s, bounces the
			// fish back to where it was, and the second shoves it 0.2 units right right away.
			iTween.MoveTo(bubbleFish.gameObject, iTween.Hash("isLocal", true, "delay", 0.21f, "x", bubbleFish.localPosition.x, "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));
			iTween.MoveTo(bubbleFish.gameObject, iTween.Hash("isLocal", true, "x", bubbleFish.localPosition.x + .2f, "time", .2f, "easeType", iTween.EaseType.linear));
			// Passes the remaining health so the fish script can show the matching state.
			bubbleFish.GetComponent<bubbleFishScript>().hitEvent(Health);
		}
	}

	/// <summary>
	/// Handles a breakable object that goes in a single hit. It scores 500, updates both candy
	/// counters, unlinks and recycles the candy, and marks its column.
	/// </summary>
	void case8(BlockManager b, GameObject _Candy) {
		ObjectBreakCounter++;
		
		AddScore(500, b._Block.position, "-1");
		UpdateCandyCounter(b, false);
		UpdateNewCandyCounter(b, false);
		// As in case18, the name must contain a comma, or Remove gets -1 and throws.
		b._Candy.name = b._Candy.name.Remove(b._Candy.name.IndexOf(','));
		b._Candy = null;
		if(b._BlockType == 42) {
			b._BlockType = 44;
		} else if(b._BlockType == 43) {
			b._BlockType = 45;
		} else if(b._BlockType == 46) {
			b._BlockType = 47;
		}
		if(_Candy != null)
			StartCoroutine(RecycleThisCandy(_Candy));

		if(!affectedColumns.Contains(b._ColumnID))
			affectedColumns.Add(b._ColumnID);
	}

	/// <summary>
	/// Handles an egg that hatches on its first hit and breaks on its second. Its type is 1 for the
	/// Angle variant, and any other value takes the Devil branch.
	/// </summary>
	void case19(BlockManager b, GameObject _Candy) {
		int eggDamage = int.Parse(b._Candy.transform.Find("damage").GetComponent<TextMesh>().text);
		eggDamage++;
		b._Candy.transform.Find("damage").GetComponent<TextMesh>().text = eggDamage.ToString();
		int type = int.Parse(b._Candy.transform.Find("type").GetComponent<TextMesh>().text);
		if(eggDamage > 1) {
			//set candy to un-swipeable but do not destroy it
			b._Candy.name = b._Candy.name.Remove(b._Candy.name.IndexOf(','));

			// The egg's children are destroyed and the same candy object is passed to GenerateBug.
			// b._Candy is not cleared here, unlike in the other kill paths.
			foreach(Transform child in b._Candy.transform) {
				Destroy(child.gameObject);
			}

			// As in case18, m is 2 when both hits come in one move, giving 1000 points instead of
			// 500.
			int m = 1;
			if(affectedEggInThisMove.Contains(_Candy))
				m = 2;

			if(type == 1) {
				AddScore(500 * m, b._Block.position, "-1");
				eggPosCounter++;
			} else {					//type == 0
				AddScore(500 * m, b._Block.position, "-1");
				eggNegCounter++;
			}

			GenerateBug(b._Candy, type);
		} else {
			// An egg leaves eggContainer on its first hit, even though its second hit still comes
			// through this method.
			eggContainer.Remove(b._Candy);
			if(type == 1) {
				AddScore(500, b._Block.position, "-1");
				Transform Angle = b._Candy.transform.Find("Angle");
				Angle.Find("egg").gameObject.SetActive(false);
				Angle.Find("positive-egg shell").gameObject.SetActive(true);
				Angle.Find("body").gameObject.SetActive(true);
				// The animator is only started if the body has one. CallBugAnimation then
				// re-triggers it at random intervals.
				if(Angle.Find("body").GetComponent<Animator>()) {
					Angle.Find("body").GetComponent<Animator>().enabled = true;
					Angle.Find("body").GetComponent<Animator>().SetTrigger("repeatAnimation");
					StartCoroutine("CallBugAnimation", Angle.Find("body").GetComponent<Animator>());
				}

			} else {
				//type0
				AddScore(500, b._Block.position, "-1");
				Transform Devil = b._Candy.transform.Find("Devil");
				Devil.Find("egg").gameObject.SetActive(false);
				Devil.Find("negative-egg shell").gameObject.SetActive(true);
				Devil.Find("body").gameObject.SetActive(true);
				if(Devil.Find("body").GetComponent<Animator>()) {
					Devil.Find("body").GetComponent<Animator>().enabled = true;
					Devil.Find("body").GetComponent<Animator>().SetTrigger("repeatAnimation");
					StartCoroutine("CallBugAnimation", Devil.Find("body").GetComponent<Animator>());
				}
			}
		}
		// Added after the damage check, so a second hit within the same move sees it and doubles
		// the score.
		affectedEggInThisMove.Add(_Candy);

	}

	/// <summary>
	/// Handles a piece next to a match, with dir passed on so bugs can be knocked away from the
	/// hit. Each candy is handled at most once per entry in destroyedObject, which guards against
	/// duplicates when several matches touch it. Every candy that gets through scores 25 points.
	/// </summary>
	void DestroyAdjecent(BlockManager b, int dir = 0) {
		if(b != null && b._Candy != null && !destroyedObject.Contains(b._Candy)) {
			destroyedObject.Add(b._Candy);
			AddScore(25, Vector3.zero, "-1");
			GameObject _Candy = b._Candy;

			// A tag "8" candy runs destroyShell first. The null check after it covers the case
			// where that call leaves the block empty.
			if(b._Candy.tag == "8") {
				destroyShell(b);
			}
			if(b._Candy != null) {
				UpdateCandyCounter(b, true);
				// The tag must parse as an integer, or int.Parse throws. Tags not listed only get
				// the 25 points and the counter update.
				switch(int.Parse(b._Candy.tag)) {
				case 8:
					case8(b, _Candy);
					break;
				case 18:
					case18(b, _Candy, dir);
					break;
				case 19:
					case19(b, _Candy);
					break;
				case 24:
					case24(b, _Candy);
					break;
				case 23:
					// A tag 23 block is queued once in objectDList with 750 points, and it is not
					// removed here.
					if(!objectDList.Contains(b)) {
						objectDList.Add(b);
						AddScore(750, Vector3.zero, "-1");

					}
					break;
				case 26:
					case26(b, _Candy);

					break;
				default:
					break;
				}
			}
		}
	}

	/// <summary>
	/// Switches the devil body back from its laughing upper part to its normal one after one
	/// second.
	/// </summary>
	IEnumerator makeDevilFaceNormal(Transform devil) {
		yield return new WaitForSeconds(1f);
		devil.Find("body/UpperPart_normal").gameObject.SetActive(true);
		devil.Find("body/UpperPart_laugh").gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the angel's smile after one second.
	/// </summary>
	IEnumerator makeAngleFaceNormal(Transform angle) {
		yield return new WaitForSeconds(1f);
		angle.transform.Find("body/smile").gameObject.SetActive(false);
	}

	/// <summary>
	/// Spawns the small flying version of a killed bug or spider 0.15 s after the kill and animates
	/// it off-screen before destroying it. type must be 0, 1 or 2, or candySmall stays null and the
	/// next use of it throws.
	/// </summary>
	IEnumerator bugKill(BlockManager b, int type) {
		yield return new WaitForSeconds(0.15f);
		int side = 0;
		// Columns left of TotalColumnCount / 2 get side 1 and columns right of it get side 2. In
		// the middle column, an even count gives side 1 (6 columns, column 3), and an odd count
		// picks 1 or 2 at random (7 columns, column 3). side only affects type 1.
		if(b._ColumnID < TotalColumnCount / 2)
			side = 1;
		else if(b._ColumnID > TotalColumnCount / 2)
			side = 2;
		else if(TotalColumnCount % 2 == 0)
			side = 1;
		else
			side = UnityEngine.Random.Range(1, 3);
		GameObject candySmall = null;
		if(type == 1) {
			candySmall = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/AngleSmall"));
			candySmall.transform.Find("positive-angel-fly").gameObject.SetActive(true);
			candySmall.transform.Find("body/wings").GetComponent<Animator>().speed = 5;

		} else if(type == 0) {
			candySmall = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/DevilSmall"));
			candySmall.transform.Find("negative-demon-fly").gameObject.SetActive(true);
			candySmall.transform.Find("body/wings").GetComponent<Animator>().speed = 5;
		} else if(type == 2) {
			candySmall = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/SpiderSmall"));
			StartCoroutine(PlayClip(spiderSounds.instance.spiderDeath, 0));
		}

		candySmall.transform.parent = transform;
		// Set at z = -7.5 to draw in front of the board and the hit particles.
		candySmall.transform.position = new Vector3(b._Block.position.x, b._Block.position.y, -7.5f);
		Vector3 point = Vector3.zero;
		Vector3 target = Vector3.zero;
		if(type == 1) {
			if(side == 1) {
				// The angel rises 3 units, then flies to x = 10 on side 1 or x = -10 on side 2, at
				// y = 10, over 4 s. destroyBug runs on completion with candySmall.
				point = new Vector3(candySmall.transform.position.x, candySmall.transform.position.y + 3f, candySmall.transform.position.z);
				target = new Vector3(10, 10, candySmall.transform.position.z);
			} else {
				point = new Vector3(candySmall.transform.position.x, candySmall.transform.position.y + 3f, candySmall.transform.position.z);
				target = new Vector3(-10, 10, candySmall.transform.position.z);
			}
			iTween.MoveTo(candySmall, iTween.Hash("path", new Vector3[] {
				point, target
			}, "time", 4f, "easeType", iTween.EaseType.easeOutSine, "oncompletetarget", gameObject, "oncomplete", "destroyBug", "oncompleteparams", candySmall));
		} else if(type == 0) {

			// The devil grows to 1.3 scale, rises 0.6 units over 0.4 s, then drops to y = -10 over
			// 1.5 s before destroyBug removes it.
			iTween.ScaleTo(candySmall, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.5f, "easeType", iTween.EaseType.linear));
			iTween.MoveTo(candySmall, iTween.Hash("y", candySmall.transform.position.y + 0.6f, "time", 0.4f, "easetype", iTween.EaseType.linear));
			iTween.MoveTo(candySmall, iTween.Hash("delay", 0.4f, "y", -10f, "time", 1.5f, "easetype", iTween.EaseType.easeInCubic,
			"oncompletetarget", gameObject, "oncomplete", "destroyBug", "oncompleteparams", candySmall));

		} else if(type == 2) {
			// Spiders only play their prefab for 1.5 s before removal.
			yield return new WaitForSeconds(1.5f);
			destroyBug(candySmall);
		}

	}

	/// <summary>
	/// Re-fires "repeatAnimation" after a random whole 6 to 11 seconds, then starts itself again by
	/// name. The loop ends once the animator is destroyed or disabled.
	/// </summary>
	IEnumerator CallBugAnimation(Animator CurrentAnimator) {
		yield return new WaitForSeconds((float)UnityEngine.Random.Range(6, 12));
		if(CurrentAnimator && CurrentAnimator.enabled) {
			CurrentAnimator.SetTrigger("repeatAnimation");
			StartCoroutine("CallBugAnimation", CurrentAnimator);
		}
	}

	void destroyBug(GameObject g) {
		Destroy(g);
	}

	/// <summary>
	/// Resets the bar to full scale and clears onFireBarFull. It also stores the scale under the
	/// "dragonBar" key in PlayerPrefs, so the reset holds across sessions.
	/// </summary>
	public void resetDragonBar() {
		dragonBar.localScale = new Vector3(1, 1, 1);
		scaleVal = 1f;
		dragonBarValue.text = (getPercentOfVal(scaleVal) + "%").ToString();
		onFireBarFull = false;
		PlayerPrefs.SetFloat("dragonBar", dragonBar.localScale.x);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Opens a surprise gift candy. The gift wrapping is removed and the tag is set to "0", so the
	/// candy counts as ordinary. The method scores the candy, gives it a weighted random power,
	/// waits for that power and then for CheckAllAffectedColumns, and finally starts afterMove
	/// without waiting on it.
	/// </summary>
	public IEnumerator tearSurprisePower(BlockManager b) {
		GameObject _Candy = b._Candy;
		if(_Candy.transform.Find("main") != null) {
			GameObject parent = _Candy.transform.Find("main").transform.gameObject;

			Destroy(parent);
		}
		surprisePowerCandyContainer.Remove(_Candy);
		_Candy.tag = "0";
		surprisePowerCandyCounter++;
		openedGift();
		// The block is found again from the candy. Its position is used for the score popup and it
		// receives the power.
		BlockManager blk = GetBlockFromCandy(_Candy);
		// As in case25, the colour digit at index 6 of the name picks the score colour and the
		// "gift" particle.
		string no = _Candy.name.Substring(6, 1);
		int count = 0;
		if(_Candy.transform.Find("hide") != null) {
			count = int.Parse(_Candy.transform.Find("hide").GetComponent<TextMesh>().text);
		}
		int fact = getFactorial(count);
		// A gift with no "hide" child has count 0. The bonus above the base 3000 is 1000 times
		// getFactorial(count) plus count.
		int final = fact + count;
		AddScore(3000 + (1000 * final), blk._Block.position, no);

		StartCoroutine(PlayClip(surprisePowerTear, 0));
		Transform SurprisePowerBlast = ParticleSpawner.ParticlePool.Spawn("gift" + no);
		// Stops the gift's running tweens and removes its animation script before scale is reset,
		// so neither can scale it again.
		iTween.Stop(_Candy);
		Destroy(_Candy.GetComponent<surprisePowerAnim>());
		_Candy.transform.localScale = Vector3.one;
		StartCoroutine(BlackBgAnimForSurprise());
		SurprisePowerBlast.position = new Vector3(_Candy.transform.position.x, _Candy.transform.position.y, _Candy.transform.position.z - 1f);

		int powerIndex = -1;
		if(surprisePowersProb.Count > 0) {
			//calculate percentages for each candy 
			float rand = UnityEngine.Random.Range(0, 100);
			for(int k = 0; k < surprisePowersProb.Count; k++) {
				float probAdder = 0f;
				for(int l = k; l >= 0; l--) {
					probAdder += surprisePowersProb[l];
				}
				if(rand < probAdder) {
					powerIndex = k;
					break;
				}
			}
		}
		int powerType;
		if(powerIndex != -1) {
			powerType = surprisePowersList[powerIndex];
		} else {
			if(surprisePowersList.Count > 0) {
				powerType = surprisePowersList[UnityEngine.Random.Range(0, surprisePowersList.Count)];
			} else {
				powerType = UnityEngine.Random.Range(1, 5);
			}
		}


		if(_Candy.transform.Find("extraMove(Clone)") != null) {
			Destroy(_Candy.transform.Find("extraMove(Clone)").gameObject);
		}

		// Leaves an empty child named "fromGiftTear" on the candy to mark that its power came from
		// opening a gift.
		GameObject fromGiftTear = new GameObject();
		fromGiftTear.name = "fromGiftTear";
		fromGiftTear.transform.parent = _Candy.transform;

		StartCoroutine(enablePowers());
		// The power must finish before the affected columns are checked. afterMove is then started
		// without being awaited.
		yield return StartCoroutine(AddPowerEffectToCandy(blk, powerType, false, -1, false, false, 0));

		yield return StartCoroutine(CheckAllAffectedColumns(false, false));
		StartCoroutine(afterMove(false, true));
	}
}
