/*
 * Keeps in-app purchase records, coin balances and email login state in step with DynamoDB. It
 * reads and writes whole items through the object-persistence Context (LoadAsync/SaveAsync) and
 * runs key queries through the low-level _client. Many methods first check Constants.AWSSync and
 * internet availability. While IpAddressManager marks the user as Local, they run the
 * CheckForLocalUser coroutine and call themselves again once the type is no longer Local. Paged
 * queries reuse one request object and recurse with each LastEvaluatedKey until none is returned.
 * Results leave through callbacks, PlayerPrefs, the shared lstUserIAPHistory and lstUserInAppTypes
 * lists, and the static OnRVLoginResponse event that reports each email-login step.
 */
using UnityEngine;
using System.Collections;
using System;
using Amazon.DynamoDBv2.Model;
using Amazon;
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.Runtime;
using System.Linq;
using Amazon.DynamoDBv2.DataModel;
using System.Text;
using System.Security.Cryptography;

// Tables

//UserProfile - Unique_Id
// 		User Profile Data

/// <summary>
/// Class for Managing our DataBase logic for Data sharing with DynamoDB
/// </summary>
public partial class DataBaseManager : Singleton<DataBaseManager>
{

	/// <summary>
	/// Outcomes sent through OnRVLoginResponse. The methods below raise only SignupSuccessfull,
	/// LoginSuccessfull, UserNotExists, WrongPassword, VerificationNotDone, RequestSuccessfullyDone
	/// and ConnectionError.
	/// </summary>
	public enum UserCustomLoginResponse
	{
		UserAlreadyExists,
		SignupSuccessfull,
		LoginSuccessfull,
		CredentialsMissing,
		WrongEmailAddress,
		UserNotExists,
		WrongPassword,
		WeekSaved,
		PasswordNotMatch,
		RequestSuccessfullyDone,
		VerificationNotDone,
		ConnectionError
	}

	#region User Profile

	/// <summary>
	/// When user buys the in-app purchase we should update the order id to the user console dynamo db table
	/// </summary>
	public void UpdateUserPurchaseData(Action<RequestStatus> callback=null)
	{
		// If sync is off, there is no connection or OrderReceiptId is null or empty, the method
		// returns at once and the callback is never invoked.
		if(Constants.AWSSync && UserProfile.instance.isInternetAvailable() && !string.IsNullOrEmpty(InAppDataManager.instance.OrderReceiptId))
		{
			
			// Local users are not written to the table; the else branch waits for the user type to
			// be resolved first.
			if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
			{
				UserPurchaseDetails fetchedUserPurchaseData = new UserPurchaseDetails ();
				// The purchase table is keyed by the order receipt id, so this load either finds
				// the existing order row or returns null.
				Context.LoadAsync<UserPurchaseDetails>(InAppDataManager.instance.OrderReceiptId, new AmazonDynamoDBCallback<UserPurchaseDetails> (result =>
					{
						if (result.Exception == null) {
							fetchedUserPurchaseData = result.Result;

							// A null result means this order has no row yet, so a new one is
							// inserted. The insert's status is mapped to Success or Exception for
							// the caller.
							if (fetchedUserPurchaseData == null) {
								InsertUserPurchaseData (true, (obj) => {
									if (obj == RequestStatus.Success)
									{
										if (callback != null)
										{
											callback(RequestStatus.Success);
										}
									}
									else
									{
										if (callback != null)
										{
											callback(RequestStatus.Exception);
										}
									}
								});
							} else {
								// An existing row is marked processed and stamped with server
								// time. The quoted colons in the format keep the separator fixed
								// whatever the culture, e.g. "2024-01-05 13:07:09".
								fetchedUserPurchaseData.ProcessComplete = 1;
								fetchedUserPurchaseData.UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");

								Context.SaveAsync<UserPurchaseDetails>(fetchedUserPurchaseData, (res) => {
									if (res.Exception != null)
									{
										DebugLogs("UpdateUserPurchaseData SaveAsync", res.Exception.Message);
										if (callback != null)
										{
											callback(RequestStatus.Exception);
										}
									}
									else
									{
										if (callback != null)
										{
											callback(RequestStatus.Success);
										}
									}
								}, null);
							}
						} else {
							// A failed load is only logged; the callback is not invoked on this
							// path.
							DebugLogs("UpdateUserPurchaseData LoadAsync", result.Exception.Message);
						}
					}), null);
			}
			else
			{
				// If the coroutine reports a non-Local user, the whole method runs again with the
				// same callback; if the user stays Local, nothing further happens.
				StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((obj) => {
					if (obj != IpAddressManager.GameUser.Local)
					{
						UpdateUserPurchaseData(callback);
					}
				}));
			}
		}
	}

	/// <summary>
	/// Gets the user's next level difficulty.
	/// </summary>
	public void GetUserNextLevelDifficulty()
	{
		// Paging starts with a fresh request and a null start key, which makes the first query
		// begin at the start of the partition.
		GetUserNextLevelDifficultyHelper(new QueryRequest(), null);
	}

	void GetUserNextLevelDifficultyHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		if(Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			request.TableName = UserProfileTableName;

			request.KeyConditions = new Dictionary<string, Condition>()
			{
				{"Unique_Id",  new Condition
					{ComparisonOperator = ComparisonOperator.EQ,
						AttributeValueList = new List<AttributeValue>{
							new AttributeValue {S=UserProfile.uniqueId } }}},
			};
			// Returns items in descending sort-key order; only the NextLevelWithDifficulty
			// attribute is fetched because of the projection.
			request.ScanIndexForward = false;
			request.ExclusiveStartKey = lastKeyEvaluated;
			request.ProjectionExpression = "NextLevelWithDifficulty";
			_client.QueryAsync(request, new AmazonServiceCallback<QueryRequest, QueryResponse>(result =>
				{
					if (result.Exception == null)
					{
						foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
						{
							foreach (KeyValuePair<string, AttributeValue> entry in item)
							{
								// Values are "<level>_<rest>" and the part before the first
								// underscore must parse as an integer. Empty values and the
								// literal "NA" are skipped.
								if (entry.Key == "NextLevelWithDifficulty" && !string.IsNullOrEmpty(entry.Value.S) && entry.Value.S != "NA")
								{
									string[] split = entry.Value.S.Split('_');
									int currentLevel = int.Parse(split[0]);

									// Example: "12_x" with LastUnlokedLevel 10 is stored, since 12
									// >= 10. With LastUnlokedLevel 15 the stored value is cleared
									// to an empty string. When several items match, the last one
									// processed wins.
									if (currentLevel >= UserProfile.LastUnlokedLevel)
									{
										PlayerPrefs.SetString("NextLevelDifficulty", entry.Value.S);
									}
									else
									{
										PlayerPrefs.SetString("NextLevelDifficulty", string.Empty);
									}
								}
							}
						}
						lastKeyEvaluated = result.Response.LastEvaluatedKey;

						// A non-empty LastEvaluatedKey means more pages remain. The same request
						// is queried again from that key, and the KeyConditions are rebuilt each
						// time.
						if(lastKeyEvaluated != null && lastKeyEvaluated.Count>0)
						{
							GetUserNextLevelDifficultyHelper(request, result.Response.LastEvaluatedKey);
						}
					}
					else
					{
						DebugLogs("GetUserNextLevelDifficulty ", result.Exception.Message);
					}
				}), null);
		}
	}

	/// <summary>
	/// Updates the user profile coins.
	/// </summary>
	public void UpdateUserProfileCoins(bool shouldUpdateRequest = false, Action<RequestStatus> callback = null)
	{
		if(Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			
			if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
			{
				
				// Loads the profile row keyed by UserProfile.uniqueId before overwriting its coin
				// fields.
				if(FacebookHelper.instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
				{
					UsersProfileData usersProfileDataRetrieved = new UsersProfileData ();
					Context.LoadAsync<UsersProfileData>(UserProfile.uniqueId, new AmazonDynamoDBCallback<UsersProfileData> (result =>
						{
							if (result.Exception == null) {
								usersProfileDataRetrieved = result.Result;

								if (usersProfileDataRetrieved == null) {
									// No profile row yet, so a full profile is inserted instead.
									// The callback then reports Success without looking at the
									// insert's own status.
									InsertUserProfileData (shouldUpdateRequest, (obj) => {
										if(callback!=null)
										{
											callback(RequestStatus.Success);
										}
									});
								} else {

									// Local values replace the server's coin counters, and
									// CoinsToAdd is zeroed.
									usersProfileDataRetrieved.Coin = UserProfile.CurrencyBalance;
									usersProfileDataRetrieved.FreeCoin = UserProfile.GetFreeCurrency();
									usersProfileDataRetrieved.PurchasedCoin = UserProfile.GetPurchasedCurrency();
									usersProfileDataRetrieved.SpentCoin = UserProfile.GetSpentCurrency();
									usersProfileDataRetrieved.TotalInAppCount = UserProfile.GetTotalInAppCount();
									usersProfileDataRetrieved.CoinsToAdd = 0;

									Context.SaveAsync<UsersProfileData>(usersProfileDataRetrieved, (res) => {
                                        if (res.Exception != null)
                                        {
											DebugLogs("UpdateUserProfileCoins SaveAsync", res.Exception.Message);
                                            if (callback != null)
                                            {
                                                callback(RequestStatus.Exception);
                                            }
                                        }
                                        else
                                        {
                                            // With shouldUpdateRequest set, DecreaseRequestCounter
                                            // and DisableCommonSync(false) run after a successful
                                            // save and after a failed load (below), but not after
                                            // a failed save.
                                            if (shouldUpdateRequest)
                                            {
                                                DecreaseRequestCounter();
                                                Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
                                            }

                                            if (callback != null)
                                            {
                                                callback(RequestStatus.Success);
                                            }

                                        }
                                    }, null);
								}
							}
							else
							{
                                if (shouldUpdateRequest)
                                {
                                    DecreaseRequestCounter();
                                    Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
                                }
                                if (callback != null)
                                {
                                    callback(RequestStatus.Exception);
                                }

                                DebugLogs("UpdateUserProfileCoins LoadAsync", result.Exception.Message);
							}
						}), null);
				}
				else
				{
					// Reached only when neither the Facebook login nor the internet check passes;
					// the caller gets Exception.
					if(callback!=null)
					{
						callback(RequestStatus.Exception);
					}
				}
			}
			else
			{
				StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((obj) => {
					if (obj != IpAddressManager.GameUser.Local)
					{
						UpdateUserProfileCoins(shouldUpdateRequest, callback);
					}
				}));
			}
		}
	}

	

	/// <summary>
	/// Updates the new version in-app data.
	/// </summary>
	public void GetPreviousVersionInAppData()
	{
		// Only internet availability is checked here, not Constants.AWSSync.
		if(UserProfile.instance.isInternetAvailable())
		{
			// Each locally stored purchase is re-saved under its own order id. Most fields are
			// copied as they are, while the currency code and platform come from current state.
			// Verified is forced to 1 and UpdatedDateTime is set to server time.
			foreach (var purchaseData in UserProfile.PurchaseDetails)
			{
				if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
				{
					UserPurchaseDetails usersData = new UserPurchaseDetails ()
					{
						CurrancyCode = InAppDataManager.instance.CurrancyCode,
						Order_Id = purchaseData.Order_Id,
						Unique_Id = purchaseData.Unique_Id,
						PurchasedCoins = purchaseData.PurchasedCoins,
						InAppType = purchaseData.InAppType,
						Plateform = UserProfile.instance.PlatForm,
						PlayingDay = purchaseData.PlayingDay,
						ProcessComplete = purchaseData.ProcessComplete,
						ProcessType = purchaseData.ProcessType,
						PurchaseDate = purchaseData.PurchaseDate,
						ShopOpenCount = purchaseData.ShopOpenCount,
						Verified = 1,
						price = purchaseData.price,
						LastUnlockedLevel=purchaseData.LastUnlockedLevel,
						Baseprice=purchaseData.Baseprice,
						sku=purchaseData.sku,
						FBLogin = purchaseData.FBLogin,
						LevelRetry =  purchaseData.LevelRetry,
						UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
					};

					Context.SaveAsync<UserPurchaseDetails>(usersData, (result) => {
						if (result.Exception != null)
						{
							DebugLogs("InsertUserPurchaseData", result.Exception.Message);
						}
						else
						{
							DebugLogs("InsertUserPurchaseData", " = Success");
						}
					}, null);
				}
				else
				{
                    // For a Local user this branch does not save the current item. Once the user
                    // is found not Local, it calls InsertUserPurchaseData(false, null), which can
                    // start once per loop item.
                    StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((type) => {
						if (type != IpAddressManager.GameUser.Local)
						{
							InsertUserPurchaseData(false, null);
						}
					}));
				}
			}
		}
	}
	#endregion

	#region Old InApp

	public void GetOldInAppData(string olduniqueId,string newuniqueId)
	{
		if(IpAddressManager.Instance.gameUserType!= IpAddressManager.GameUser.Local)
		{
			// Non-Local users go straight to the paged query of purchases stored under
			// olduniqueId.
			GetOldInAppDataHelper(new QueryRequest (), null,olduniqueId,newuniqueId);
		}
		else
		{
			StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((obj) => {
				if (obj != IpAddressManager.GameUser.Local)
				{
					GetOldInAppData(olduniqueId,newuniqueId);
				}
			}));
		}
	}

	private void GetOldInAppDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated,string olduniqueId,string newuniqueId)
	{
		request.TableName = UserPurchaseTableName;
		// The purchase table's hash key is the order id. Querying by Unique_Id therefore goes
		// through the "Unique_Id-index" secondary index.
		request.IndexName =  "Unique_Id-index";

		request.KeyConditions = new Dictionary<string, Condition>()
		{
			{"Unique_Id",  new Condition
				{ComparisonOperator = ComparisonOperator.EQ,
					AttributeValueList = new List<AttributeValue>{
						new AttributeValue {S=olduniqueId } }}},
		};
		request.ScanIndexForward = false;
		request.ExclusiveStartKey = lastKeyEvaluated;
		request.ReturnConsumedCapacity = "TOTAL";
		_client.QueryAsync(request, new AmazonServiceCallback<QueryRequest, QueryResponse>(result =>
			{
				if (result.Exception == null)
				{
					foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
					{
						// Each returned purchase is rebuilt and reassigned to newuniqueId.
						FillUserPurchaseData(item,newuniqueId);
					}
					
					lastKeyEvaluated = result.Response.LastEvaluatedKey;

					if(lastKeyEvaluated != null && lastKeyEvaluated.Count>0)
					{
						GetOldInAppDataHelper(request, result.Response.LastEvaluatedKey,olduniqueId,newuniqueId);
					}
				}
				else
				{
					DebugLogs("GetOldInAppDataHelper", result.Exception.Message);
				}
			}), null);
	}

	/// <summary>
	/// Turns a raw attribute map into a UserPurchaseDetails. String fields are read from S and
	/// numeric ones are parsed from N, so a numeric attribute stored in another type would fail to
	/// parse. Unknown keys are ignored, and missing keys keep their default values.
	/// </summary>
	public void FillUserPurchaseData(Dictionary<string, AttributeValue> attributeList,string newuniqueId)
	{
		UserPurchaseDetails quest = new UserPurchaseDetails();

		foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
		{
			String attributeName = kvp.Key;
			AttributeValue value = kvp.Value;

			switch(attributeName)
			{
			case "Unique_Id":
				quest.Unique_Id = value.S;
				break;
			case "Order_Id":
				quest.Order_Id = value.S;
				break;
			case "price":
				quest.price = value.S;
				break;
			case "CurrancyCode":
				quest.CurrancyCode = value.S;
				break;
			case "PurchaseDate":
				quest.PurchaseDate = value.S;
				break;
			case "PurchasedCoins":
				quest.PurchasedCoins = int.Parse(value.N);
				break;
			case "InAppType":
				quest.InAppType = value.S;
				break;
			case "Plateform":
				quest.Plateform = value.S;
				break;
			case "PlayingDay":
				quest.PlayingDay = int.Parse(value.N);
				break;
			case "ProcessComplete":
				quest.ProcessComplete = int.Parse(value.N);
				break;
			case "ProcessType":
				quest.ProcessType = value.S;
				break;
			case "ShopOpenCount":
				quest.ShopOpenCount = int.Parse(value.N);
				break;
			case "Verified":
				quest.Verified = int.Parse(value.N);
				break;
			case "LastUnlockedLevel":
				quest.LastUnlockedLevel = int.Parse(value.N);
				break;
			case "FBLogin":
				quest.FBLogin = int.Parse(value.N);
				break;
			case "LevelRetry":
				quest.LevelRetry = int.Parse(value.N);
				break;
			case "Baseprice":
				quest.Baseprice = value.S;
				break;
			case "UpdatedDateTime":
				quest.UpdatedDateTime = value.S;
				break;
			case "sku":
				quest.sku = value.S;
				break;
			default:
				break;
			}
		}

		// The server update is asynchronous, while the local XML record is added right away,
		// whatever the server outcome.
		UpdateOldInAppWithNewId (quest,newuniqueId);
		UserProfile.instance.AddOldPurchaseDeteilsInXML (quest);
	}

	void UpdateOldInAppWithNewId(UserPurchaseDetails purchaseDetails, string newuniqueId)
	{
		if(Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
			{
				UserPurchaseDetails fetchedUserPurchaseData = new UserPurchaseDetails ();
				// Reloads the row by Order_Id. If no row exists, nothing is written.
				Context.LoadAsync<UserPurchaseDetails>(purchaseDetails.Order_Id, new AmazonDynamoDBCallback<UserPurchaseDetails> (result =>
					{
						if (result.Exception == null) {
							fetchedUserPurchaseData = result.Result;
							if (fetchedUserPurchaseData != null) {
								// Changing Unique_Id moves the order to the new user, since it is
								// the attribute the Unique_Id index queries on.
								fetchedUserPurchaseData.Unique_Id = newuniqueId;

								Context.SaveAsync<UserPurchaseDetails>(fetchedUserPurchaseData, (res) => {
									if (res.Exception != null)
									{
										DebugLogs("UpdateOldInAppWithNewId SaveAsync", res.Exception.Message);
									}
								}, null);
							}
						} else {
							DebugLogs("UpdateOldInAppWithNewId LoadAsync", result.Exception.Message);
						}
					}), null);
			}
			else
			{
				StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((obj) => {
					if (obj != IpAddressManager.GameUser.Local)
					{
						UpdateOldInAppWithNewId(purchaseDetails,newuniqueId);
					}
				}));
			}
		}
	}
	#endregion

	#region Check IAP AbTest

	/// <summary>
	/// Gets the current user inapp.
	/// </summary>
	void GetCurrentUserInapp()
	{
		if(Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			// Only the type list is cleared before paging; lstUserIAPHistory is appended to as it
			// stands.
			lstUserInAppTypes.Clear ();
			GetCurrentUserInappHelper(new QueryRequest(), null);
		}
	}

	void GetCurrentUserInappHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		request.TableName = UserPurchaseTableName;
		request.IndexName =  "Unique_Id-index";

		request.KeyConditions = new Dictionary<string, Condition>()
		{
			{"Unique_Id",  new Condition
				{ComparisonOperator = ComparisonOperator.EQ,
					AttributeValueList = new List<AttributeValue>{
						new AttributeValue {S=UserProfile.uniqueId } }}},
		};
		request.ScanIndexForward = false;
		request.ExclusiveStartKey = lastKeyEvaluated;
		request.ReturnConsumedCapacity = "TOTAL";
		_client.QueryAsync(request, new AmazonServiceCallback<QueryRequest, QueryResponse>(result =>
			{
				if (result.Exception == null)
				{
					if(result.Response.Items.Count>0)
					{
						foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
						{
							// FillPurchaseHistory adds one entry per item to lstUserIAPHistory.
							FillPurchaseHistory(item);
						}
					}
					lastKeyEvaluated = result.Response.LastEvaluatedKey;

					if(lastKeyEvaluated != null && lastKeyEvaluated.Count>0)
					{
						GetCurrentUserInappHelper(request, result.Response.LastEvaluatedKey);
					}
					else
					{
						// Runs only after the last page. It sorts the whole history by parsed
						// PurchaseDate in ascending order, regardless of the query's descending
						// order, then rebuilds the type list in that order.
						lstUserIAPHistory = lstUserIAPHistory.OrderBy(f => DateTime.Parse(f.PurchaseDate)).ToList();

						foreach (var item in lstUserIAPHistory)
						{
							lstUserInAppTypes.Add (item.InAppType);
						}
					}
				}
				else
				{
					DebugLogs("GetCurrentUserInappHelper", result.Exception.Message);
				}
			}), null);
	}

	/// <summary>
	/// Keeps only Unique_Id, InAppType and PurchaseDate. Entries without a PurchaseDate would reach
	/// DateTime.Parse as null during the later sort.
	/// </summary>
	public void FillPurchaseHistory(Dictionary<string, AttributeValue> attributeList)
	{
		UserPurchaseDetails Quest = new UserPurchaseDetails();

		foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
		{
			String attributeName = kvp.Key;
			AttributeValue value = kvp.Value;

			switch(attributeName)
			{
			case "Unique_Id":
				Quest.Unique_Id = value.S;
				break;
			case "InAppType":
				Quest.InAppType = value.S;
				break;
			case "PurchaseDate":
				Quest.PurchaseDate = value.S;
				break;
			default:
				break;
			}
		}

		lstUserIAPHistory.Add(Quest);
	}
	#endregion

	#region Custom Login

	/// <summary>
	/// Static event, so subscribers receive login outcomes from any DataBaseManager call without
	/// holding the instance.
	/// </summary>
	public static event Action<UserCustomLoginResponse> OnRVLoginResponse;

	#region Email Login

	/// <summary>
	/// Checks if email exists.
	/// </summary>
	/// <param name="emailId">Email identifier.</param>
	public void CheckIfEmailExists(string emailId,string password)
	{
		if(Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			// Without sync or internet no event is raised, so listeners get no response.
			CheckIfEmailExistsHelper (new QueryRequest (), emailId,password);
		}
	}

	void CheckIfEmailExistsHelper(QueryRequest request, string emailId, string password)
	{
		request.TableName = UserEmailTableName;

		// The email is passed through the :v_emaiId placeholder and matched against the table's
		// Email_Id key.
		request.KeyConditionExpression = "Email_Id = :v_emaiId";
		request.ExpressionAttributeValues = new Dictionary<string,AttributeValue> {
			{":v_emaiId", new AttributeValue {
					S = emailId
				} }
		};

		request.ScanIndexForward = false;

		_client.QueryAsync(request, new AmazonServiceCallback<QueryRequest, QueryResponse>(result =>
			{
				if (result.Exception == null)
				{
					// No item raises no event. A found item raises SignupSuccessfull, and a query
					// failure raises ConnectionError.
					if (result.Response.Items.Count == 0)
					{

					}
					else
					{
						if(OnRVLoginResponse != null)
						{
							OnRVLoginResponse(UserCustomLoginResponse.SignupSuccessfull);
						}
					}
				}
				else
				{
					if (OnRVLoginResponse != null)
					{
						OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
					}
				}
			}), null);
	}

	public static event Action<bool> OnEmailSent;

	public IEnumerator SendVerificationLinkEmail(string email, bool isCalledFromResendLink = false)
	{
		// The Live user type posts to the "games" path; all other types use the "games2" path.
		string serverUrl = ServerSettings.Host + "/games2/gummyparadise/gp_api/email.php";
		if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live)
		{
			serverUrl = ServerSettings.Host + "/games/gummyparadise/gp_api/email.php";
		}
		WWWForm form = new WWWForm();
		form.AddField("mailid", email);
		WWW www = new WWW(serverUrl, form);
		// The coroutine suspends until the POST of the "mailid" form field completes.
		yield return www;
		if (www.error == null)
		{
			// Success means the trimmed, lower-cased body contains "true". A reply without "true"
			// and without an error raises no event at all.
			if (www.text.Trim().ToLower().Contains("true"))
			{
				// isCalledFromResendLink picks the channel: the first send reports through
				// OnRVLoginResponse, and a resend reports through OnEmailSent.
				if (!isCalledFromResendLink) {if (OnRVLoginResponse != null){OnRVLoginResponse(UserCustomLoginResponse.RequestSuccessfullyDone);}}
				else { if (OnEmailSent != null) { OnEmailSent(true); } }
			}
		}
		else {
			if (!isCalledFromResendLink) {if (OnRVLoginResponse != null){OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);}}
			else{ if (OnEmailSent != null) { OnEmailSent(false); } }
		}
	}

	/// <summary>
	/// Gets the user data with email.
	/// </summary>
	/// <param name="emailId">Email identifier.</param>
	/// <param name="password">Password.</param>
	public void GetUserDataWithEmail(string emailId,string password)
	{
		// The literal "NA" stands for no email, so no query is made for it.
		if(UserProfile.instance.isInternetAvailable() && Constants.AWSSync && emailId != "NA")
		{
			GetUserDataWithEmailHelper (new QueryRequest (), emailId,password);
		}
	}

	void GetUserDataWithEmailHelper(QueryRequest request, string emailId, string password)
	{
		request.TableName = UserEmailTableName;

		request.KeyConditionExpression = "Email_Id = :v_emaiId";
		request.ExpressionAttributeValues = new Dictionary<string,AttributeValue> {
			{":v_emaiId", new AttributeValue {
					S = emailId
				} }
		};
		request.ScanIndexForward = false;

		request.ReturnConsumedCapacity = "TOTAL";
		_client.QueryAsync(request, new AmazonServiceCallback<QueryRequest, QueryResponse>(result =>
			{
				if (result.Exception == null)
				{
					// Zero items means UserNotExists, and exactly one item is checked against the
					// password. More than one item raises no event and is only logged for non-Live
					// users.
					if(result.Response.Items.Count == 0)
					{
						if(OnRVLoginResponse != null)
						{
							OnRVLoginResponse(UserCustomLoginResponse.UserNotExists);
						}
					}
					else if(result.Response.Items.Count == 1)
					{
						foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
						{
							UserEmailData emailData = new UserEmailData ();
							foreach (KeyValuePair<string, AttributeValue> entry in item)
							{
								if(entry.Key == "Unique_Id")
								{
									emailData.Unique_Id = entry.Value.S;
								}
								else if(entry.Key == "Email_Id")
								{
									emailData.Email_Id = entry.Value.S;
								}
								else if (entry.Key == "Verified")
								{
									emailData.Verified = int.Parse(entry.Value.N);
								}
								else if (entry.Key == "Password")
								{
									emailData.Password = entry.Value.S;
								}
							}

							// The stored Password is compared directly as a string with the
							// argument. A verified account (Verified == 1) continues the login,
							// while an unverified one gets VerificationNotDone.
							if (emailData.Password == password)
							{
								if (emailData.Verified == 1)
								{
									CheckIfFirstTimeLoginWithEmail(emailId, emailData.Unique_Id);
								}
								else
								{
									if(OnRVLoginResponse != null)
									{
										OnRVLoginResponse(UserCustomLoginResponse.VerificationNotDone);
									}
								}
							}
							else
							{
								if(OnRVLoginResponse != null)
								{
									OnRVLoginResponse(UserCustomLoginResponse.WrongPassword);
								}
							}
						}
					}
					else
					{
						if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
							DebugLogs("Multiple Data Found", null);
					}
				}
				else
				{
					if(OnRVLoginResponse != null)
					{
						OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
					}
					DebugLogs("GetUserDataWithEmailHelper", result.Exception.Message);
				}
			}), null);
	}



	/// <summary>
	/// Checks if this is a first time login with email.
	/// </summary>
	/// <param name="emailId">Email identifier.</param>
	/// <param name="uniqueId">Unique identifier.</param>
	void CheckIfFirstTimeLoginWithEmail(string emailId, string uniqueId)
	{
		// The previous email is read before it is overwritten. It falls back to the current
		// UserProfile.UserEmailId when the key is absent.
		string lastEmailId = PlayerPrefs.GetString("PreviousEmailId", UserProfile.UserEmailId);
		UserProfile.UserEmailId = emailId;
		PlayerPrefs.SetString("UserEmailId", UserProfile.UserEmailId);
		PlayerPrefs.SetString("PreviousEmailId", UserProfile.UserEmailId);

		if(OnRVLoginResponse != null)
		{
			// LoginSuccessfull is raised before the profile is fetched, so listeners cannot assume
			// profile data is loaded yet.
			OnRVLoginResponse(UserCustomLoginResponse.LoginSuccessfull);
		}

		EnableCommonSync(true, UserProfile.DefaultThresoldTime);

		// A different, real previous email means another account used this device. Its lists are
		// cleared for uniqueId and the user is logged out. Otherwise the login is marked default
		// and the in-app and email-id updates are flagged.
		if (lastEmailId != "NA" && lastEmailId != UserProfile.UserEmailId)
		{
			ClearAllLists(uniqueId);

			RVLogout ();
		}
		else
		{
			PlayerPrefs.SetInt ("IsDefaultLogin", 1);
			shouldUpdateInAppData = true;

			shouldUpdateEmailUniqueId = true;
		}

		// Runs in both branches, so the profile for the logged-in uniqueId is always requested.
		GetUserProfileData (uniqueId);
	}

	#region Facebook Login

	public void UpdateUserEmailId()
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			// A fresh QueryRequest is handed to the helper on each call.
			UpdateUserEmailIdHelper(new QueryRequest());
		}
	}
	#endregion
	#endregion

	#endregion
}
