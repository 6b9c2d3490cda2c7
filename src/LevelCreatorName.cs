/*
 * Lets the user pick a creator name from a dropdown and stores it in GameEditor.UserName when
 * creator mode is on. Half a second later it pops this screen through StackManager.
 */
using UnityEngine;
using UnityEngine.UI;

using LannoLin.Controllers;

public class LevelCreatorName : MonoBehaviour {

    public Dropdown selectionList;
    bool isValueChange = false;

    // Use this for initialization
    void Start () {
        InputController.instance.DisableInputTouch();
    }

    public void OnDoenButtonPressed()
    {
        // Index 0 is not accepted; pressing with it selected does nothing.
        if(selectionList.value != 0)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            if (GameEditor.withCreator)
            {
                GameEditor.UserName = selectionList.options[selectionList.value].text;
            }
            Debug.Log(GameEditor.UserName);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
}
