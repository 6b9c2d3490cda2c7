/*
 * Downloads level XML files from the test-level server into local storage and lets the user toggle
 * the sort flow setting. OnReplaceButtonPressed reads the from and to level numbers and starts the
 * ReplaceAllLevelsFromRemote coroutine by name, so the close and negative buttons can stop it with
 * StopCoroutine using the same string. The coroutine fetches each level's files one request at a
 * time and reports progress in txtMessage and a running list in txtReplacedLevel. The sort flow
 * flag is shared with CreatorUI through the enableSortFlow PlayerPrefs key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System.IO;
using LannoLin.Controllers;

public class LevelManager : MonoBehaviour {

    public Button btnReplace;
    public Button btnCancel;
    public Text txtMessage;
    public Text txtReplacedLevel;
    public Toggle toggleEnableSortPath;
    public InputField inputFrom;
    public InputField inputTo;
    public Dropdown selectionList;

    /// <summary>
    /// The range is kept between presses, and an empty input field leaves the previous value in
    /// place.
    /// </summary>
    int valueFrom = 1;
    int valueTo = 2000;

    /// <summary>
    /// This is the base URL. The dropdown's selected text is appended as a subfolder, followed by a
    /// file name such as Level-5.xml.
    /// </summary>
    string LevelLocation = ServerSettings.Host + "/Test-Levels/ChristmasCookies/";

    private void OnEnable()
    {
        // Reads the flag saved by CreatorUI.OnEnable or OnToggleValueChange. A missing key counts
        // as off.
        if(PlayerPrefs.GetInt("enableSortFlow", 0) == 0)
        {
            GameEditor.enableSortFlow = false;
        }
        else
        {
            GameEditor.enableSortFlow = true;
        }
        toggleEnableSortPath.isOn = GameEditor.enableSortFlow;

        inputFrom.text = valueFrom.ToString();
        inputTo.text = valueTo.ToString();
    }

    IEnumerator ReplaceAllLevelsFromRemote()
    {
        txtReplacedLevel.text = "Replaced : ";
        txtMessage.text = "REPLACING...";
        // A zero-second wait yields one frame so the reset texts show before the first request.
        yield return new WaitForSeconds(0);

        // The range is inclusive, and if valueFrom exceeds valueTo the loop is skipped and the
        // message goes straight to REPLACE DONE. Each pass requests five files for level i in
        // order: the base file, then the _MP, _M, _H and _1 variants.
        for (int i = valueFrom; i <= valueTo; i++)
        {
            string path = LevelLocation + selectionList.options[selectionList.value].text;

            path = path + "/Level-" + i.ToString() + ".xml";

            WWW www = new WWW(path);
            // Suspends the coroutine until the request finishes, so requests never overlap.
            yield return www;

            if (www.error == null)
            {
                txtMessage.text = "REPLACING : " + i.ToString();
                // The file is saved under persistentDataPath with the same name, overwriting any
                // local copy.
                File.WriteAllText(Application.persistentDataPath + "/" + "Level-" + i.ToString() + ".xml", www.text );

                // Only the first level's base file is listed without a leading comma. With every
                // download succeeding for levels 1 to 2, the list reads Replaced :
                // 1,1_MP,1_M,1_H,1_1,2,2_MP and so on.
                if(i == valueFrom)
                {
                    txtReplacedLevel.text = txtReplacedLevel.text + i.ToString();
                }
                else
                {
                    txtReplacedLevel.text = txtReplacedLevel.text + "," + i.ToString();
                }
                
            }
            else
            {
                // A failed request does not stop the loop. This message is replaced by the next
                // success, and the failed file is left out of the list.
                txtMessage.text = "ERROR : " + i.ToString();
            }

            path = LevelLocation + selectionList.options[selectionList.value].text;

            path = path + "/Level-" + i.ToString() + "_MP.xml";

            www = new WWW(path);
            yield return www;

            if (www.error == null)
            {
                txtMessage.text = "REPLACING : " + i.ToString();
                File.WriteAllText(Application.persistentDataPath + "/" + "Level-" + i.ToString() + "_MP.xml", www.text);
                txtReplacedLevel.text = txtReplacedLevel.text + "," + i.ToString() + "_MP";
            }
            else
            {
                txtMessage.text = "ERROR : " + i.ToString();
            }

            path = LevelLocation + selectionList.options[selectionList.value].text;

            path = path + "/Level-" + i.ToString() + "_M.xml";

            www = new WWW(path);
            yield return www;

            if (www.error == null)
            {
                txtMessage.text = "REPLACING : " + i.ToString();
                File.WriteAllText(Application.persistentDataPath + "/" + "Level-" + i.ToString() + "_M.xml", www.text);
                txtReplacedLevel.text = txtReplacedLevel.text + "," + i.ToString() + "_M";
            }
            else
            {
                txtMessage.text = "ERROR : " + i.ToString();
            }

            path = LevelLocation + selectionList.options[selectionList.value].text;

            path = path + "/Level-" + i.ToString() + "_H.xml";

            www = new WWW(path);
            yield return www;

            if (www.error == null)
            {
                txtMessage.text = "REPLACING : " + i.ToString();
                File.WriteAllText(Application.persistentDataPath + "/" + "Level-" + i.ToString() + "_H.xml", www.text);
                txtReplacedLevel.text = txtReplacedLevel.text + "," + i.ToString() + "_H";
            }
            else
            {
                txtMessage.text = "ERROR : " + i.ToString();
            }
            path = LevelLocation + selectionList.options[selectionList.value].text;

            path = path + "/Level-" + i.ToString() + "_1.xml";

            www = new WWW(path);
            yield return www;

            if (www.error == null)
            {
                txtMessage.text = "REPLACING : " + i.ToString();
                File.WriteAllText(Application.persistentDataPath + "/" + "Level-" + i.ToString() + "_1.xml", www.text);
                txtReplacedLevel.text = txtReplacedLevel.text + "," + i.ToString() + "_1";
            }
            else
            {
                txtMessage.text = "ERROR : " + i.ToString();
            }
        }

        yield return new WaitForSeconds(0);
        txtMessage.text = "REPLACE DONE";
        yield return new WaitForSeconds(0);
    }

    public void OnReplaceButtonPressed(Button clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);

        if(inputFrom.text.Trim().Length > 0)
        {
            // int.Parse throws on non-numeric text, which ends this handler before the coroutine
            // starts.
            valueFrom = int.Parse(inputFrom.text.Trim());
        }


        if(inputTo.text.Trim().Length > 0)
        {
            valueTo = int.Parse(inputTo.text.Trim());
        }

        StartCoroutine("ReplaceAllLevelsFromRemote");
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        // Cancels any running download. Files already written stay on disk.
        StopCoroutine("ReplaceAllLevelsFromRemote");
        Invoke("OnClose", 0.5f);
    }

    public void OnNegativeButtonPressed(Button clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        StopCoroutine("ReplaceAllLevelsFromRemote");
    }

    public void OnToggleValueChange(bool val)
    {
        // The value is saved at once so LevelManager.OnEnable restores the same state next time.
        GameEditor.enableSortFlow = val;
        PlayerPrefs.SetInt("enableSortFlow", val ? 1 : 0);
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
}
