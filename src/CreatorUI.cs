/*
 * Drives a collapsible options tab. OnEnable derives the sort flow flag from
 * GameEditor.withCreator, hides the select button when the flag is off, and saves the flag in
 * PlayerPrefs under enableSortFlow for LevelManager to read. Each button handler flips isTabOpened
 * and calls SetTab to show or hide the extra buttons. The editor and selector buttons also spawn
 * their screens through StackManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreatorUI : MonoBehaviour {

    bool isTabOpened = false;

    public Button btnOpenOptions;
    public Button btnSelectLevel;
    public Button btnReplaceLevel;


	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// Prompts for a creator name only when GameEditor.UserName is empty or whitespace after
    /// trimming.
    /// </summary>
    void CreatorName()
    {
        btnReplaceLevel.gameObject.SetActive(false);
        if (GameEditor.UserName.Trim().Length < 1)
        {
            LannoLin.Controllers.StackManager.instance.SpawnUIScreen("LevelCreatorName", false);
        }
    }

    private void OnEnable()
    {
        if (GameEditor.withCreator)
        {
            GameEditor.enableSortFlow = true;
            PlayerPrefs.SetInt("enableSortFlow", 1);
        }
        else
        {
            GameEditor.enableSortFlow = false;
            PlayerPrefs.SetInt("enableSortFlow", 0);
        }

        if (GameEditor.enableSortFlow == false)
        {
            btnSelectLevel.gameObject.SetActive(false);
        }
    }

    public void OnButtonOptionPressed()
    {
        isTabOpened = !isTabOpened;
        SetTab();
    }

    public void OnBtnOpenEditorPressed()
    {
        LannoLin.Controllers.StackManager.instance.SpawnUIScreen("LevelManager", false);

        // This toggles rather than closes, so pressing while the tab is closed opens it.
        isTabOpened = !isTabOpened;
        SetTab();
    }

    public void OnBtnLevelSelectorPressed()
    {
        LannoLin.Controllers.StackManager.instance.SpawnUIScreen("LevelSelector", false);

        isTabOpened = !isTabOpened;
        SetTab();
    }

    void SetTab()
    {
        if (isTabOpened)
        {
            // A negative x scale mirrors the first child horizontally while the tab is open.
            btnOpenOptions.transform.GetChild(0).localScale = new Vector3(-1,1,1);
            btnReplaceLevel.gameObject.SetActive(true);

            if (GameEditor.withCreator)
            {
                btnSelectLevel.gameObject.SetActive(true);
            }
        }
        else
        {
            btnOpenOptions.transform.GetChild(0).localScale = new Vector3(1,1,1);
            btnReplaceLevel.gameObject.SetActive(false);
            btnSelectLevel.gameObject.SetActive(false);
        }
    }

}
