/*
 * Shows the coin reward after an in-app purchase. Start looks up the purchased SKU, finds its coin
 * reward, and first displays the balance from before the purchase. After 0.5 s it displays the
 * full balance, and the bag sound plays at 0.6 s. Closing goes back through the screen stack.
 * OnDisable may then open the rescue screen and also back out of a shop screen left on top.
 */
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Globalization;


public class PurchaseSuccess : MonoBehaviour 
{
    public Transform RewardContainer;
    public AudioClip bagOpen;
    public string ProductId = string.Empty;
    public Text txt_coin;
    public Sprite img_Coin;
    [HideInInspector]
    public bool doOpenRescue;

    void OnDisable()
    {
        if (doOpenRescue)
        {
            GamePlayUI.instance.OpenRescueScreen();
        }

        // If the shop is on top once this popup closes, one more back step closes the shop as
        // well.
        if(StackManager.instance.PeekScreen() != null)
        {
           string screen = StackManager.instance.PeekScreen().name;
           if(screen.Contains("ShopScreen"))
           {
               StackManager.instance.OnBackButtonPressed(true);
           }
        }
    }
    
    int CurrBal;
    int totalCoins;
    int PurchaseCoinValue;

    static Predicate<PurchaseRewards> bap;

    void Start () 
   {
        SkuData ActiveSku = InAppDataManager.instance.GetSkuDataForKey(ProductId);
        List<PurchaseRewards> rewardlist = ActiveSku.purchaserewardsdata;
        // A SKU with no "coin" reward makes Find return null, and this line throws.
        PurchaseCoinValue = rewardlist.Find(o => o.rewardtype == "coin").rewardvalue;

        CurrBal = UserProfile.CurrencyBalance - PurchaseCoinValue;
        // The "##,#" format turns 1500 minus a 500 reward into "1,000". A result of 0 prints as
        // empty text.
        txt_coin.text = (UserProfile.CurrencyBalance - PurchaseCoinValue).ToString("##,#", CultureInfo.InvariantCulture);
        totalCoins = UserProfile.CurrencyBalance;

       Invoke("playAnimationSound",0.6f);

       StartCoroutine(StartCoinAnimation(txt_coin.transform.parent.gameObject));
   }


   void playAnimationSound()
    {
        if (AudioManager.isSoundEnabled)
        {
            transform.audio_playOneShot(bagOpen);
        }
    }
   
    public IEnumerator StartCoinAnimation(GameObject coinObj)
  {

      yield return new WaitForSeconds(0.5f);
      // No format is passed here, so the full balance shows without separators, for example
      // "1500".
      txt_coin.text = UserProfile.CurrencyBalance.ToString();
  }

  /// <summary>
  /// Steps the shown amount up by an eighth of the reward, using integer division. For example, a
  /// 500 reward adds 62 per call, so 1000 becomes 1062. The text is capped at the real balance once
  /// the next step would pass it.
  /// </summary>
  void UpdateCoinData()
  {
      txt_coin.text = (CurrBal + (PurchaseCoinValue / 8)).ToString("##,#", CultureInfo.InvariantCulture);
      CurrBal = (CurrBal + (PurchaseCoinValue / 8));
      if ((CurrBal + (PurchaseCoinValue / 8)) > UserProfile.CurrencyBalance)
      {
          txt_coin.text = UserProfile.CurrencyBalance.ToString("##,#", CultureInfo.InvariantCulture);
      }
  }

 public void OnClosePressed(Transform clickedButton)
 {
     if (InputController.canInput)
     {
         InputController.instance.DisableInputForDelay(1.0f);
         GameUIController.instance.OnButtonTap(null, true);
         Invoke("OnClose", 0.5f);
     }
 }

 public void OnOKPressed(Transform clickedButton)
 {
     if (InputController.canInput)
     {
         InputController.instance.DisableInputForDelay(1.0f);
         GameUIController.instance.OnButtonTap(null, true);
         Invoke("OnClose", 0.5f);
     }
 }

 void OnClose()
 {
     StackManager.instance.OnBackButtonPressed(true);
 }
}
