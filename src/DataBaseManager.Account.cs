/*
 * Reads and writes account-related records: user email and password entries, paying-user
 * snapshots, support and feedback tickets, and cross-promotion banner clicks. Most public entry
 * points first check Constants.AWSSync and UserProfile.instance.isInternetAvailable(), and return
 * silently if either check fails. Record-level work goes through the DynamoDB object-persistence
 * Context, while the email lookup for password recovery queries _client directly. Update methods
 * follow load-modify-save: LoadAsync by key, fall back to the matching Insert method when no
 * record exists, otherwise change the fetched object and SaveAsync it. Every DynamoDB call is
 * callback-based, so outcomes arrive later through OnRVLoginResponse, a per-call callback, or only
 * DebugLogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using System.Collections;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
	#region UserEmailData
	/// <summary>
	/// Re-links the signed-in user's email record to the current UserProfile.uniqueId: it loads the
	/// record by UserProfile.UserEmailId, overwrites Unique_Id and saves it back. A load error or a
	/// missing record ends the flow with no log. Only a save error is logged.
	/// </summary>
	void UpdateUserEmailIdHelper(QueryRequest request)
	{
		UserEmailData emailData = new UserEmailData();

		Context.LoadAsync<UserEmailData>(UserProfile.UserEmailId, result =>
		{
			if (result.Exception == null)
			{
				// result.Result is null when no item has this key, so the null check below skips
				// the save instead of dereferencing null.
				emailData = result.Result;
				if (emailData != null)
				{
					string uniqueId = UserProfile.uniqueId;
					emailData.Unique_Id = uniqueId;

					Context.SaveAsync(emailData, (res) =>
					{
						if (res.Exception != null)
						{
							DebugLogs("UpdateUserEmailIdHelper SaveAsync", res.Exception.Message);
						}
					});
				}

			}
		});

	}

	#endregion

	#region ForgotPasswordData
	/// <summary>
	/// When sync is off or the device is offline, nothing happens and OnRVLoginResponse is never
	/// raised, so a caller waiting on it gets no reply.
	/// </summary>
	public void ForgotUserPassword(string emailId)
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			ForgotUserPasswordHelper(new QueryRequest(), emailId);
		}
	}

	/// <summary>
	/// Queries the email table on Email_Id and branches on the match count. Zero items raises
	/// UserNotExists. Exactly one item is parsed, and a new-password email is requested if Verified
	/// is 1. A query error raises ConnectionError. Two or more matches raise nothing.
	/// </summary>
	void ForgotUserPasswordHelper(QueryRequest request, string emailId)
	{
		request.TableName = UserEmailTableName;

		string keyCondition;
		var queryParameters = new Dictionary<string, AttributeValue>();
		keyCondition = "Email_Id = :v_emaiId";
		// The ":v_emaiId" placeholder must match the name used in keyCondition exactly, including
		// its spelling, or DynamoDB rejects the query.
		queryParameters.Add(":v_emaiId", new AttributeValue { S = emailId });

		request.KeyConditionExpression = keyCondition;
		request.ExpressionAttributeValues = queryParameters;
		// ScanIndexForward false returns matches in descending sort-key order; with one item
		// expected per email it only matters when several match.
		request.ScanIndexForward = false;

		_client.QueryAsync(request, (result) =>
		{
			if (result.Exception == null)
			{
				if (result.Response.Items.Count == 0)
				{
					if (OnRVLoginResponse != null)
						OnRVLoginResponse(UserCustomLoginResponse.UserNotExists);

				}
				else if (result.Response.Items.Count == 1)
				{
					foreach (var dataDict in result.Response.Items)
					{
						UserEmailData userEmailData = new UserEmailData();
						// Each item maps attribute names to AttributeValue objects. Only the four
						// known names are copied. Verified is a DynamoDB number, so its text in .N
						// goes through int.Parse, and a non-integer value would throw inside this
						// callback.
						foreach (KeyValuePair<string, AttributeValue> dataRow in dataDict)
						{
							if (dataRow.Key == "Unique_Id")
								userEmailData.Unique_Id = dataRow.Value.S;
							else if (dataRow.Key == "Email_Id")
								userEmailData.Email_Id = dataRow.Value.S;
							else if (dataRow.Key == "Verified")
								userEmailData.Verified = int.Parse(dataRow.Value.N);
							else if (dataRow.Key == "Password")
								userEmailData.Password = dataRow.Value.S;

						}
						// Only Verified == 1 leads to a reset email. Any other value, including
						// the default left when the attribute is absent, raises
						// VerificationNotDone.
						if (userEmailData.Verified == 1)
						{
							// The HTTP request runs as a coroutine started with StartCoroutine, so
							// its outcome arrives over later frames and is reported by
							// SendNewPasswordEmail, not here.
							StartCoroutine(SendNewPasswordEmail(emailId));
						}
						else
						{
							if (OnRVLoginResponse != null)
								OnRVLoginResponse(UserCustomLoginResponse.VerificationNotDone);
						}

					}

				}

			}
			else
			{

				if (OnRVLoginResponse != null)
					OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);

			}
		}, null);

	}
	/// <summary>
	/// Posts the email as form field "mailid" to forgotpsw.php and maps the reply onto
	/// OnRVLoginResponse. A body containing "true" after trimming and lowercasing gives
	/// RequestSuccessfullyDone; a transport error or any other body gives ConnectionError. Example:
	/// a body of " TRUE\n" becomes "true" and succeeds.
	/// </summary>
	public IEnumerator SendNewPasswordEmail(string email)
	{
		string url=ServerSettings.Host + "/games/gummyparadise/gp_api/forgotpsw.php";
		// Any user type other than Live is sent to the games2 path on the same host instead of
		// games.
		if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
		{
			 url=ServerSettings.Host + "/games2/gummyparadise/gp_api/forgotpsw.php";
		}
		WWWForm form = new WWWForm();
		form.AddField("mailid", email);
		WWW www = new WWW(url, form);
		yield return www;

		if (www.error == null)
		{
			if (www.text.Trim().ToLower().Contains("true"))
			{
				if (OnRVLoginResponse != null)
					OnRVLoginResponse(UserCustomLoginResponse.RequestSuccessfullyDone);
			}
			else
			{
				if (OnRVLoginResponse != null)
					OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
			}

		}
		else
		{
			if (OnRVLoginResponse != null)
				OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
		}
	}
	#endregion

	#region UpdatePasswordData

	/// <summary>
	/// Changes the signed-in account's password; skipped silently, with no response event, when
	/// sync is off or the device is offline.
	/// </summary>
	public void UpdateUserPassword(string oldpassword, string newpassword)
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			UpdatePasswordHelper(new QueryRequest(), oldpassword, newpassword);
		}
	}
	/// <summary>
	/// Loads the email record keyed by UserProfile.UserEmailId, compares Password with oldpassword,
	/// and saves newpassword only on a match. Outcomes are WrongPassword on mismatch,
	/// RequestSuccessfullyDone after a good save, and ConnectionError on a load or save error. A
	/// missing record raises no event.
	/// </summary>
	void UpdatePasswordHelper(QueryRequest request, string oldpassword, string newpassword)
	{
		UserEmailData emailData = new UserEmailData();

		Context.LoadAsync<UserEmailData>(UserProfile.UserEmailId, result =>
		{
			if (result.Exception == null)
			{
				emailData = result.Result;
				if (emailData != null)
				{
					// String == is an ordinal, case-sensitive comparison, so "Abc" against a
					// stored "abc" raises WrongPassword.
					if (emailData.Password == oldpassword)
					{
						emailData.Password = newpassword;

						Context.SaveAsync(emailData, (res) =>
						{
							if (res.Exception != null)
							{
								if (OnRVLoginResponse != null)
									OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);

								DebugLogs("UpdatePasswordHelper SaveAsync", res.Exception.Message);

							}
							else
							{
								if (OnRVLoginResponse != null)
									OnRVLoginResponse(UserCustomLoginResponse.RequestSuccessfullyDone);

							}
						});
					}
					else
					{
						if (OnRVLoginResponse != null)
							OnRVLoginResponse(UserCustomLoginResponse.WrongPassword);

					}

				}


			}
			else
			{
				if (OnRVLoginResponse != null)
					OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);


				DebugLogs("UpdatePasswordHelper LoadAsync", result.Exception.Message);
			}
		});

	}

	#endregion

	#region Logout
	/// <summary>
	/// Logout only resets the email id to "NA", in memory and in PlayerPrefs under "UserEmailId".
	/// No remote call is made here.
	/// </summary>
	public void RVLogout()
	{
		UserProfile.UserEmailId = "NA";
		PlayerPrefs.SetString("UserEmailId", UserProfile.UserEmailId);
	}
	#endregion

	#region PayingUserData

	/// <summary>
	/// Builds a full PayingUserData snapshot from local state and saves it. It runs when online and
	/// PayingUserType is anything but "Normal"; it does not check Constants.AWSSync. Each power
	/// field is "held_used": for example, GetPowerCount(1) of 3 with TotalPower1Used of 10 gives
	/// HammerPower "3_10".
	/// </summary>
	public void InsertPayingUserDara()
	{
		if (UserProfile.instance.isInternetAvailable() && UserProfile.instance.PayingUserType != "Normal")
		{
			// Rescue totals are sums over all UserProfile.LevelDetails entries, and
			// MaxRetriesForAnyLevel is their largest TotalLevelRetry. The level shop and purchase
			// counts come from the entry whose LevelNo equals LastUnlokedLevel. Both update stamps
			// are formatted from GetCurrentServerTime(), one date-only and one with time.
			PayingUserData payingUser = new PayingUserData()
			{
				Unique_Id = UserProfile.uniqueId,
				LastUnlockedLevel = UserProfile.LastUnlokedLevel,
				HammerPower = UserProfile.instance.GetPowerCount(1) + "_" + PlayerPrefs.GetInt("TotalPower1Used", 0),
				HorizontalStripe = UserProfile.instance.GetPowerCount(2) + "_" + PlayerPrefs.GetInt("TotalPower2Used", 0),
				ShufflePower = UserProfile.instance.GetPowerCount(3) + "_" + PlayerPrefs.GetInt("TotalPower3Used", 0),
				VerticleStripe = UserProfile.instance.GetPowerCount(4) + "_" + PlayerPrefs.GetInt("TotalPower4Used", 0),
				MovesPlusPower = UserProfile.instance.GetPowerCount(6) + "_" + PlayerPrefs.GetInt("TotalPower6Used", 0),
				RainbowPower = UserProfile.instance.GetPowerCount(7) + "_" + PlayerPrefs.GetInt("TotalPower7Used", 0),
				BombPower = UserProfile.instance.GetPowerCount(8) + "_" + PlayerPrefs.GetInt("TotalPower8Used", 0),
				TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalMultiRescueCount),
				TotalRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalRescueCount),
				UserType = UserProfile.instance.PayingUserType,
				FB_Id = FacebookHelper.instance.MeId,
				PlayingDay = UserProfile.instance.GetPlayingDay(),
				ShopOpenCount = UserProfile.GetShopOpenCount(),
				AdvertisingId = (string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId)) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId,
				Version = UserProfile.instance.AppVersion,
				DeviceInfo = UserProfile.instance.DeviceInfo,
				Platform = UserProfile.instance.PlatForm,
				MaxRetriesForAnyLevel = UserProfile.LevelDetails.Max(f => f.TotalLevelRetry),
				LevelShopCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).ShopOpenCount,
				LevelPurchaseCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).PurchaseCount,
				TotalInAppCount = UserProfile.GetTotalInAppCount(),
				UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
				UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
				OfferId = UserOfferId.ToString()

			};
			// Level data is looked up for the last unlocked level within the currently running
			// special theme; null means no entry exists for that pair.
			LevelData levelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());

			if (levelData != null)
			{
				payingUser.LastLevelRetry = levelData.TotalLevelRetry;
				// A StartTime of "0" is treated as having no start, and the current server time is
				// used instead. Any other value goes through DateTime.Parse under the current
				// culture and is reformatted.
				if (levelData.StartTime != "0")
				{
					// The quoted ':' in the format string keeps literal colons, so cultures with a
					// different time separator still produce "yyyy-MM-dd HH:mm:ss".
					payingUser.LastLevelStartDate = DateTime.Parse(levelData.StartTime).ToString("yyyy-MM-dd HH':'mm':'ss");
				}
				else
				{
					payingUser.LastLevelStartDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
				}

			}
			else
			{
				payingUser.LastLevelRetry = 0;
				// LastLevelSession is assigned only in this branch; when level data exists it
				// keeps the object's initial value.
				payingUser.LastLevelSession = 0;
				payingUser.LastLevelStartDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
			}

			// The save is fire-and-forget: a failure is only logged, and nothing reports success
			// to the caller.
			Context.SaveAsync(payingUser, (result) =>
			{
				if (result.Exception != null)
				{
					DebugLogs("InsertPayingUserData", result.Exception.Message);
				}
			});
		}
	}

	/// <summary>
	/// Upserts the paying-user record. It loads by UserProfile.uniqueId and calls
	/// InsertPayingUserDara when none exists; otherwise it refreshes the same fields on the fetched
	/// object and saves it. This gate excludes "NonPayer", while the insert path excludes "Normal",
	/// so a "Normal" user without a record ends with nothing written.
	/// </summary>
	public void UpdatePayingUserData()
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && UserProfile.instance.PayingUserType != "NonPayer")
		{
			PayingUserData fetchedPayingUserData = new PayingUserData();

			Context.LoadAsync<PayingUserData>(UserProfile.uniqueId, result =>
			{
				if (result.Exception == null)
				{
					fetchedPayingUserData = result.Result;
					if (fetchedPayingUserData == null)
					{
						InsertPayingUserDara();
					}
					else
					{
						// Properties not reassigned below keep the values that were loaded,
						// because the fetched object itself is saved back.
						fetchedPayingUserData.Unique_Id = UserProfile.uniqueId;
						fetchedPayingUserData.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
						fetchedPayingUserData.HammerPower = UserProfile.instance.GetPowerCount(1) + "_" + PlayerPrefs.GetInt("TotalPower1Used", 0);
						fetchedPayingUserData.HorizontalStripe = UserProfile.instance.GetPowerCount(2) + "_" + PlayerPrefs.GetInt("TotalPower2Used", 0);
						fetchedPayingUserData.ShufflePower = UserProfile.instance.GetPowerCount(3) + "_" + PlayerPrefs.GetInt("TotalPower3Used", 0);
						fetchedPayingUserData.VerticleStripe = UserProfile.instance.GetPowerCount(4) + "_" + PlayerPrefs.GetInt("TotalPower4Used", 0);
						fetchedPayingUserData.MovesPlusPower = UserProfile.instance.GetPowerCount(6) + "_" + PlayerPrefs.GetInt("TotalPower6Used", 0);
						fetchedPayingUserData.RainbowPower = UserProfile.instance.GetPowerCount(7) + "_" + PlayerPrefs.GetInt("TotalPower7Used", 0);
						fetchedPayingUserData.BombPower = UserProfile.instance.GetPowerCount(8) + "_" + PlayerPrefs.GetInt("TotalPower8Used", 0);
						fetchedPayingUserData.TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalMultiRescueCount);
						fetchedPayingUserData.TotalRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalRescueCount);
						fetchedPayingUserData.UserType = UserProfile.instance.PayingUserType;
						fetchedPayingUserData.FB_Id = FacebookHelper.instance.MeId;
						fetchedPayingUserData.PlayingDay = UserProfile.instance.GetPlayingDay();
						fetchedPayingUserData.ShopOpenCount = UserProfile.GetShopOpenCount();
						fetchedPayingUserData.AdvertisingId = (string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId)) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId;
						fetchedPayingUserData.Version = UserProfile.instance.AppVersion;
						fetchedPayingUserData.DeviceInfo = UserProfile.instance.DeviceInfo;
						fetchedPayingUserData.Platform = UserProfile.instance.PlatForm;
						fetchedPayingUserData.OfferId = UserOfferId.ToString();

						fetchedPayingUserData.MaxRetriesForAnyLevel = UserProfile.LevelDetails.Max(f => f.TotalLevelRetry);
						fetchedPayingUserData.LevelPurchaseCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).PurchaseCount;
						fetchedPayingUserData.LevelShopCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).ShopOpenCount;
						fetchedPayingUserData.TotalInAppCount = UserProfile.GetTotalInAppCount();
						fetchedPayingUserData.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
						fetchedPayingUserData.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");

						// Derives the last-level fields exactly as the insert path does, so both
						// paths write values of the same shape.
						LevelData levelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
						if (levelData != null)
						{
							fetchedPayingUserData.LastLevelRetry = levelData.TotalLevelRetry;
							if (levelData.StartTime != "0")
							{
								fetchedPayingUserData.LastLevelStartDate = DateTime.Parse(levelData.StartTime).ToString("yyyy-MM-dd HH':'mm':'ss");
							}
							else
							{
								fetchedPayingUserData.LastLevelStartDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
							}
						}
						else
						{
							fetchedPayingUserData.LastLevelRetry = 0;
							fetchedPayingUserData.LastLevelSession = 0;
							fetchedPayingUserData.LastLevelStartDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
						}

						Context.SaveAsync(fetchedPayingUserData, (res) =>
						{
							if (res.Exception != null)
							{
								DebugLogs("UpdatePayingUserData SaveAsync", res.Exception.Message);
							}

						});
					}

				}
				else
				{
					// On a load error the failure is only logged; no insert is attempted.
					DebugLogs("UpdatePayingUserData LoadAsync", result.Exception.Message);
				}
			});
		}
	}


	#endregion

	#region SupportData
	/// <summary>
	/// Saves a support ticket with account, currency and device details, and reports Success or
	/// Exception through callback. While IpAddressManager's gameUserType still holds the enum
	/// default, CheckForLocalUser runs as a coroutine first. If that yields a non-default type,
	/// this method is called again with the same arguments. If sync is off, the device is offline,
	/// or the check yields the default, callback is never invoked.
	/// </summary>
	public void InsertSupportData(string email, string queryType, string message, Action<RequestStatus> callback)
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			if (Singleton<IpAddressManager>.Instance.gameUserType != default(IpAddressManager.GameUser))
			{
				// IsPaying is "1" only when the in-app count exceeds 1, so a count of 1 gives "0".
				// The currency figures and level number are stored as strings.
				SupportData supporData = new SupportData()
				{
					Unique_Id = UserProfile.uniqueId,
					RegisterDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
					Email = email,
					AppVersion = UserProfile.instance.AppVersion,
					OS = SystemInfo.operatingSystem,
					Platform = UserProfile.instance.PlatForm,
					Model = SystemInfo.deviceModel,
					IsPaying = (UserProfile.GetTotalInAppCount() > 1) ? "1" : "0",
					Comment = message,
					FacebookId = FacebookHelper.instance.MeId,
					LastUnlockedLevel = UserProfile.LastUnlokedLevel.ToString(),
					Coin = UserProfile.CurrencyBalance.ToString(),
					PurchasedCoin = UserProfile.GetPurchasedCurrency().ToString(),
					SpentCoin = UserProfile.GetSpentCurrency().ToString(),
					FreeCoin = UserProfile.GetFreeCurrency().ToString(),
					UserName = UserProfile.UserName,
					AdvertisingId = (string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId)) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId,
					QueryType = queryType,
					UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
					UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
				};

				Context.SaveAsync(supporData, (result) =>
				{
					if (result.Exception != null)
					{
						DebugLogs("InsertSupportData", result.Exception.Message);
						if (callback != null)
							callback(RequestStatus.Exception);
					}
					else
					{
						if (callback != null)
							callback(RequestStatus.Success);
					}
				});
			}
			else
			{
				StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
				{
					// Recursion happens only for a non-default result, so the re-entered call
					// takes the save branch as long as gameUserType now holds that value.
					if (obj != default(IpAddressManager.GameUser))
					{
						InsertSupportData(email, queryType, message, callback);
					}
				}));
			}
		}
		
	}

	/// <summary>
	/// Saves a record shaped like the support ticket but without email, query type or UpdatedDate,
	/// and without the user-type check. callback gets Success or Exception, and is not called at
	/// all when sync is off or the device is offline.
	/// </summary>
	public void InsertFeedbackData(string message, Action<RequestStatus> callback)
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			FeedbackData feedbackData = new FeedbackData()
			{
				Unique_Id = UserProfile.uniqueId,
				RegisterDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
				AppVersion = UserProfile.instance.AppVersion,
				OS = SystemInfo.operatingSystem,
				Platform = UserProfile.instance.PlatForm,
				Model = SystemInfo.deviceModel,
				IsPaying = (UserProfile.GetTotalInAppCount() > 1) ? "1" : "0",
				Comment = message,
				FacebookId = FacebookHelper.instance.MeId,
				LastUnlockedLevel = UserProfile.LastUnlokedLevel.ToString(),
				Coin = UserProfile.CurrencyBalance.ToString(),
				PurchasedCoin = UserProfile.GetPurchasedCurrency().ToString(),
				SpentCoin = UserProfile.GetSpentCurrency().ToString(),
				FreeCoin = UserProfile.GetFreeCurrency().ToString(),
				UserName = UserProfile.UserName,
				AdvertisingId = (string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId)) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId,
				UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
			};

			Context.SaveAsync(feedbackData, (result) =>
			{
				if (result.Exception != null)
				{
					DebugLogs("InsertFeedbackData", result.Exception.Message);
					if (callback != null)
						callback(RequestStatus.Exception);
				}
				else
				{
					if (callback != null)
						callback(RequestStatus.Success);
				}
			});
		}
	}

	#endregion

	#region CrossPlatform Ads

	/// <summary>
	/// Creates the first click record for a user and promoted game. The clicked banner slot and the
	/// click-source flag are set to 1, and the other counters keep their initial values. A bannerId
	/// outside 1 to 4, or an unrecognised clickedFrom, sets no counter.
	/// </summary>
	public void InsertCrossPlatformAdsData(string gameTitle, int bannerId, string clickedFrom, int clickedDownload)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			// FacebookLogin is 1 whenever MeId differs from the literal "1111111". IsPaying here
			// is 1 once the in-app count is above 0.
			CrossPlatformBannersData crossPlatformBannersData = new CrossPlatformBannersData()
			{
				Unique_Id = UserProfile.uniqueId,
				GameTitle = gameTitle,
				ClickDownload = clickedDownload,
				DownloadStatus = 0,
				IsPaying = (UserProfile.GetTotalInAppCount() > 0) ? 1 : 0,
				FacebookLogin = (FacebookHelper.instance.MeId != "1111111") ? 1 : 0,
				UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
				UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
			};

			switch (bannerId)
			{
				case 1: crossPlatformBannersData.Banner1 = 1; break;
				case 2: crossPlatformBannersData.Banner2 = 1; break;
				case 3: crossPlatformBannersData.Banner3 = 1; break;
				case 4: crossPlatformBannersData.Banner4 = 1; break;
				default: break;
			}

			if (clickedFrom == "EpisodeBanner")
			{
				crossPlatformBannersData.EpisodeClick = 1;
			}
			else if (clickedFrom == "LevelComplete")
			{
				crossPlatformBannersData.LevelCompleteClick = 1;
			}
			else if (clickedFrom == "LifeController")
			{
				crossPlatformBannersData.LifeControllerClick = 1;
			}

			Context.SaveAsync(crossPlatformBannersData, (result) =>
			{
				if (result.Exception != null)
				{
					DebugLogs("InsertCrossPlatformAdsData", result.Exception.Message);
				}
			});
		}
	}

	/// <summary>
	/// Loads the record keyed by (UserProfile.uniqueId, gameTitle), increments it and saves it,
	/// falling back to the insert when no record exists. Example: a record with Banner2 = 3 clicked
	/// on banner 2 from "LevelComplete" is saved with Banner2 = 4 and LevelCompleteClick one
	/// higher.
	/// </summary>
	public void UpdateCrossPlatformAdsData(string gameTitle, int bannerId, string clickedFrom, int clickedDownload)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			CrossPlatformBannersData crossPlatformBannersData = new CrossPlatformBannersData();

			// The two-argument LoadAsync supplies a hash key and a range key, so each user has one
			// record per game title.
			Context.LoadAsync<CrossPlatformBannersData>(UserProfile.uniqueId, gameTitle, result =>
			{
				if (result.Exception == null)
				{
					crossPlatformBannersData = result.Result;
					if (crossPlatformBannersData == null)
					{
						InsertCrossPlatformAdsData(gameTitle, bannerId, clickedFrom, clickedDownload);
					}
					else
					{
						switch (bannerId)
						{
							case 1: crossPlatformBannersData.Banner1 += 1; break;
							case 2: crossPlatformBannersData.Banner2 += 1; break;
							case 3: crossPlatformBannersData.Banner3 += 1; break;
							case 4: crossPlatformBannersData.Banner4 += 1; break;
							default: break;
						}

						if (clickedFrom == "EpisodeBanner")
						{
							crossPlatformBannersData.EpisodeClick += 1;
						}
						else if (clickedFrom == "LevelComplete")
						{
							crossPlatformBannersData.LevelCompleteClick += 1;
						}
						else if (clickedFrom == "LifeController")
						{
							crossPlatformBannersData.LifeControllerClick = 1;
						}

						// ClickDownload, FacebookLogin, IsPaying and both update stamps are
						// overwritten with current values, not accumulated.
						crossPlatformBannersData.ClickDownload = clickedDownload;

						crossPlatformBannersData.FacebookLogin = (FacebookHelper.instance.MeId != "1111111") ? 1 : 0;
						crossPlatformBannersData.IsPaying = (UserProfile.GetTotalInAppCount() > 0) ? 1 : 0;
						crossPlatformBannersData.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
						crossPlatformBannersData.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");

						Context.SaveAsync(crossPlatformBannersData, (result1) =>
						{
							if (result1.Exception != null)
							{
								DebugLogs("UpdateCrossPlatformAdsData SaveAsync", result1.Exception.Message);
							}
						});
					}
				}
				else
				{
					DebugLogs("UpdateCrossPlatformAdsData LoadAsync", result.Exception.Message);
				}

			});
		}
	}

	/// <summary>
	/// Sets DownloadStatus to 1 on an existing record; if no record exists, nothing is saved. Only
	/// after a successful save is PlayerPrefs key "Clicked" + gameTitle set to 2, for example
	/// "ClickedPuzzle" for the title "Puzzle".
	/// </summary>
	public void UpdateCrossPlatformAdsStatus(string gameTitle)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			CrossPlatformBannersData crossPlatformBannersData = new CrossPlatformBannersData();

			Context.LoadAsync<CrossPlatformBannersData>(UserProfile.uniqueId, gameTitle, result =>
			{
				if (result.Exception == null)
				{
					crossPlatformBannersData = result.Result;
					if (crossPlatformBannersData != null)
					{
						crossPlatformBannersData.DownloadStatus = 1;
						Context.SaveAsync(crossPlatformBannersData, (result1) =>
						{
							if (result1.Exception != null)
							{
								DebugLogs("UpdateCrossPlatformAdsStatus SaveAsync", result1.Exception.Message);
							}
							else
							{
								PlayerPrefs.SetInt("Clicked" + gameTitle, 2);
							}
						});
					}
				}
				else
				{
					DebugLogs("UpdateCrossPlatformAdsStatus LoadAsync", result.Exception.Message);
				}

			});
		}
	}

	#endregion
}
