/*
 * Shows an offer popup and closes it from the OK or close button, or on its own when the offer
 * countdown completes. Closing pops the screen stack and, when isPopupClicked is set, records an
 * offer countdown click through the database manager.
 */
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;

public class PreviousOfferScreen : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(txtHeader != null){
            // Only the "EN" locale takes the title from the offer controller; any other locale
            // code uses the localized "txtOfferTitle" entry.
            if(LocaleManager.instance.currentLocale.languageLocale == "EN"){
                txtHeader.text = OfferController.Instance.GetOfferTitle();
            }else{
                txtHeader.text = LocaleManager.instance.GetTextFromID("txtOfferTitle");
            }
        }
    }

    public Text txtHeader;
    
    /// <summary>
    /// Read only in OnClose; when true, closing the popup also records the countdown click.
    /// </summary>
    [HideInInspector]
    public bool isPopupClicked = false;

    void OnEnable(){
        // Subscribing here and unsubscribing in OnDisable means the countdown event reaches this
        // screen only while it is enabled.
        OfferController.OnOfferCountDownCompleted += OfferController_OnOfferCountDownCompleted;
    }

    void OnDisable(){
         OfferController.OnOfferCountDownCompleted -= OfferController_OnOfferCountDownCompleted;
    }

    private void OfferController_OnOfferCountDownCompleted()
    {
        // Input is locked for half a second and the popup closes at once, so no tap lands during
        // the close.
        InputController.Instance.DisableInputForDelay(0.5f);
        OnClose();
    }

    public void OnOkPressed(Transform clickedButton){
        if(InputController.canInput){
            InputController.Instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            // The 0.5-second Invoke delay equals the input lock, so the tap feedback plays before
            // the screen is popped.
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnClosePressed(Transform clickedButton){
        if(InputController.canInput){
            InputController.Instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose(){
        StackManager.Instance.OnBackButtonPressed(true);
        if(isPopupClicked){
            DataBaseManager.Instance.UpdateIndividualOfferCountdownClick(); 
        }
    }

}
