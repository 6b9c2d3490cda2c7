using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coins, powers, shop and in-app counters. All of them are kept in PlayerPrefs: the balance
/// under "CurrencyBalance", the free / purchased / spent totals under "FreeCurrency",
/// "PurchasedCurrency" and "SpentCurrency", each power's count under "Power_&lt;id&gt;_Count" and its
/// unlock flag under "Power_&lt;id&gt;_Status".
/// </summary>
public partial class UserProfile
{
	public static int CurrencyBalance;

	#region COINS
	/// <summary>
	/// Adds coins (a negative amount takes them away, never below zero). type "Purchased"
	/// counts them as bought, anything else ("Free") as given. With doSave they are written at
	/// once.
	/// </summary>
	public static void AddCurrency(int amount, bool doSave, string type)
	{
		SetBalance(CurrencyBalance + amount);
		string total = type == "Purchased" ? "PurchasedCurrency" : "FreeCurrency";
		PlayerPrefs.SetInt(total, PlayerPrefs.GetInt(total, 0) + amount);
		if (doSave)
			PlayerPrefs.Save();
	}

	/// <summary>
	/// Spends coins. Spending more than the balance holds is refused: nothing changes and false
	/// is returned.
	/// </summary>
	public static bool DeductCurrency(int amount, bool doSave = true)
	{
		if (amount < 0 || amount > CurrencyBalance)
			return false;
		SetBalance(CurrencyBalance - amount);
		PlayerPrefs.SetInt("SpentCurrency", GetSpentCurrency() + amount);
		if (doSave)
			PlayerPrefs.Save();
		return true;
	}

	/// <summary>
	/// Reloads the shown balance from the stored one and writes it.
	/// </summary>
	public static void UpdateCurrencyBalance()
	{
		CurrencyBalance = PlayerPrefs.GetInt("CurrencyBalance", 0);
		PlayerPrefs.Save();
	}

	public static void ResetCurrency(int balance)
	{
		SetBalance(balance);
		PlayerPrefs.Save();
	}

	public static void ResetFreeCurrency(int value, bool doSave = true)
	{
		PlayerPrefs.SetInt("FreeCurrency", value);
		if (doSave)
			PlayerPrefs.Save();
	}

	public static void ResetPurchasedCoin(int value, bool doSave = true)
	{
		PlayerPrefs.SetInt("PurchasedCurrency", value);
		if (doSave)
			PlayerPrefs.Save();
	}

	public static void ResetSpentCurrency(int value, bool doSave = true)
	{
		PlayerPrefs.SetInt("SpentCurrency", value);
		if (doSave)
			PlayerPrefs.Save();
	}

	public static int GetFreeCurrency()
	{
		return PlayerPrefs.GetInt("FreeCurrency", 0);
	}

	public static int GetPurchasedCurrency()
	{
		return PlayerPrefs.GetInt("PurchasedCurrency", 0);
	}

	public static int GetSpentCurrency()
	{
		return PlayerPrefs.GetInt("SpentCurrency", 0);
	}

	static void SetBalance(int balance)
	{
		CurrencyBalance = Mathf.Max(0, balance);
		PlayerPrefs.SetInt("CurrencyBalance", CurrencyBalance);
	}
	#endregion

	#region POWERS
	public int GetPowerCount(int powerId)
	{
		return PlayerPrefs.GetInt("Power_" + powerId + "_Count", 0);
	}

	public void SetPowerCount(int powerId, int count)
	{
		PlayerPrefs.SetInt("Power_" + powerId + "_Count", Mathf.Max(0, count));
		PlayerPrefs.Save();
	}

	/// <summary>1 when the power is unlocked.</summary>
	public int GetPowerStatus(int powerId)
	{
		return PlayerPrefs.GetInt("Power_" + powerId + "_Status", 0);
	}

	public void SetPowerStatus(int powerId, int status)
	{
		PlayerPrefs.SetInt("Power_" + powerId + "_Status", status);
		PlayerPrefs.Save();
	}

	public PowerData GetPowerDetails(int powerId)
	{
		return new PowerData(powerId, GetPowerCount(powerId));
	}

	/// <summary>
	/// Unlocks the boosters a player who reached this level has passed (4, 5 and 6 after levels
	/// 7, 12 and 17, as the boost screen does).
	/// </summary>
	public void Update_Power_Status(int lastLevel)
	{
		if (lastLevel > 7)
			SetPowerStatus(4, 1);
		if (lastLevel > 12)
			SetPowerStatus(5, 1);
		if (lastLevel > 17)
			SetPowerStatus(6, 1);
	}

	/// <summary>
	/// Grants a reward won in an event: coins, hours of infinite lives, or powers.
	/// </summary>
	public void UpdateCollectedRewards(GameRewardType rewardType, int value)
	{
		switch (rewardType)
		{
		case GameRewardType.Coin:
			AddCurrency(value, true, "Free");
			break;
		case GameRewardType.InfiniteLife:
			if (Singleton<LifeController>.Instance != null)
				Singleton<LifeController>.Instance.StartInfiniteTimer(value * 3600d);
			break;
		case GameRewardType.Wrap:
			SetPowerCount(1, GetPowerCount(1) + value);
			break;
		case GameRewardType.Hammer:
			SetPowerCount(2, GetPowerCount(2) + value);
			break;
		case GameRewardType.Swap:
			SetPowerCount(3, GetPowerCount(3) + value);
			break;
		case GameRewardType.Plus:
			SetPowerCount(4, GetPowerCount(4) + value);
			break;
		case GameRewardType.MovesPlus:
			SetPowerCount(5, GetPowerCount(5) + value);
			break;
		case GameRewardType.Rainbow:
			SetPowerCount(6, GetPowerCount(6) + value);
			break;
		case GameRewardType.Bomb:
			SetPowerCount(8, GetPowerCount(8) + value);
			break;
		case GameRewardType.OnFire:
			SetPowerCount(7, GetPowerCount(7) + value);
			break;
		}
	}
	#endregion

	#region SHOP_AND_IN_APP
	public static int GetShopOpenCount()
	{
		return PlayerPrefs.GetInt("ShopOpenCount", 0);
	}

	public static int GetTotalInAppCount()
	{
		return PlayerPrefs.GetInt("TotalInAppCount", 0);
	}

	/// <summary>
	/// Counts a shop visit: in total, since the last purchase, and on the last unlocked level.
	/// </summary>
	public void UpdateShopOpenCount()
	{
		PlayerPrefs.SetInt("ShopOpenCount", GetShopOpenCount() + 1);
		PlayerPrefs.SetInt("ShopCountBeforePurchase", GetShopCountBeforePurchase() + 1);
		LevelData level = GetLevelData(LastUnlokedLevel, string.Empty);
		if (level != null)
		{
			level.ShopOpenCount++;
			UpdateLevelData(level, true, string.Empty);
		}
	}

	public int GetShopCountBeforePurchase()
	{
		return PlayerPrefs.GetInt("ShopCountBeforePurchase", 0);
	}

	public void ResetShopCountOnPurchase()
	{
		PlayerPrefs.SetInt("ShopCountBeforePurchase", 0);
	}

	/// <summary>
	/// Counts a purchase: in total and on the last unlocked level.
	/// </summary>
	public void UpdateTotalInAppCount()
	{
		PlayerPrefs.SetInt("TotalInAppCount", GetTotalInAppCount() + 1);
		PlayerPrefs.Save();
		LevelData level = GetLevelData(LastUnlokedLevel, string.Empty);
		if (level != null)
		{
			level.PurchaseCount++;
			UpdateLevelData(level, true, string.Empty);
		}
	}

	/// <summary>
	/// Gives what a bought item holds: "coin" coins, "power-20" hours of infinite lives and
	/// "power-&lt;id&gt;" powers.
	/// </summary>
	public static void ProcessInAppReward(SkuData data)
	{
		if (data == null || data.purchaserewardsdata == null)
			return;
		foreach (PurchaseRewards reward in data.purchaserewardsdata)
		{
			if (reward.rewardvalue == 0)
				continue;
			if (reward.rewardtype == "coin" || reward.rewardtype == "coins")
			{
				AddCurrency(reward.rewardvalue, true, "Purchased");
			}
			else if (reward.rewardtype == "power-20")
			{
				if (Singleton<LifeController>.Instance != null)
					Singleton<LifeController>.Instance.StartInfiniteTimer(reward.rewardvalue * 3600d);
			}
			else if (reward.rewardtype.StartsWith("power-"))
			{
				int powerId;
				if (int.TryParse(reward.rewardtype.Substring("power-".Length), out powerId))
					instance.SetPowerCount(powerId, instance.GetPowerCount(powerId) + reward.rewardvalue);
			}
		}
	}

	/// <summary>
	/// A verified purchase: its rewards are given, it is counted and recorded in the profile,
	/// and the shop is told it completed.
	/// </summary>
	public void UpdateInappInAWS(SkuData data, bool calledFromAwake)
	{
		if (data == null)
			return;
		ProcessInAppReward(data);
		UpdateTotalInAppCount();
		UpdateSpentAmount(data.baseprice, false);

		int coins;
		int.TryParse(data.rewardtext, out coins);
		AddOldPurchaseDeteilsInXML(new UserPurchaseDetails
		{
			Order_Id = InAppDataManager.instance != null ? InAppDataManager.instance.OrderReceiptId : string.Empty,
			Unique_Id = uniqueId,
			price = data.price,
			CurrancyCode = data.currencycode,
			PurchaseDate = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss"),
			PurchasedCoins = coins,
			InAppType = data.inappdescription,
			Plateform = PlatForm,
			PlayingDay = GetPlayingDay(),
			ShopOpenCount = GetShopOpenCount(),
			LastUnlockedLevel = LastUnlokedLevel,
			Baseprice = data.baseprice.ToString(System.Globalization.CultureInfo.InvariantCulture),
			sku = data.sku
		});

		if (InAppDataManager.instance != null)
			InAppDataManager.instance.CallPurchaseCompleteEvent(data.sku);
	}

	/// <summary>
	/// Reports a purchase to the marketing trackers (Flurry and AppsFlyer).
	/// </summary>
	public void PurchaseMarketingFlurry(SkuData data)
	{
		if (data == null)
			return;
		FlurryController.instance.LogFlurryEvent("Inapp_Purchase", data.sku, data.price);
		if (appsFlyerManager.instance != null)
		{
			string orderId = InAppDataManager.instance != null ? InAppDataManager.instance.OrderReceiptId : string.Empty;
			appsFlyerManager.instance.TrackInAppPurchaseEvent(data.currencycode, data.baseprice.ToString(System.Globalization.CultureInfo.InvariantCulture), "1", orderId, "InApp", data.sku, data.inappdescription);
		}
	}
	#endregion
}
