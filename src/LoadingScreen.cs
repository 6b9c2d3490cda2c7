/*
 * Startup scene code. After half a second, if LevelData.xml is missing from the persistent data
 * folder, it copies the files from the first of two fixed Android folders that holds one. It then
 * loads MainScene asynchronously and mirrors the load progress in a fill image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

public class LoadingScreen : MonoBehaviour 
{
	public RectTransform ProgressBar;
	public Image loadingImage;

	void Start ()
	{
		StartCoroutine(LoadMainScreen());
	}

	IEnumerator LoadMainScreen()
	{
		yield return new WaitForSeconds(0.5f);
		bool isFileReplace = false;

		
		if(!File.Exists(Application.persistentDataPath + "/LevelData.xml"))
		{
			
			// Only the first folder found is copied, and files that already exist at the
			// destination are skipped.
			if(File.Exists("/data/user/0/com.lannolin.christmascookie/files/LevelData.xml"))
			{
				string[] files = Directory.GetFiles("/data/user/0/com.lannolin.christmascookie/files");
				
				foreach (string s in files)
				{
					isFileReplace = true;
					var fileName = Path.GetFileName(s);
					var destFile = Path.Combine(Application.persistentDataPath, fileName);
					
					// Files already present in the current data folder are kept as they are.
					if(!File.Exists(destFile))
						File.Copy(s, destFile);
					
				}
			}
			else if(File.Exists("/storage/emulated/0/Android/data/com.lannolin.christmascookie/files/LevelData.xml"))
			{
				string[] files = Directory.GetFiles("/storage/emulated/0/Android/data/com.lannolin.christmascookie/files");
				
				foreach (string s in files)
				{
					isFileReplace = true;
					var fileName = Path.GetFileName(s);
					var destFile = Path.Combine(Application.persistentDataPath, fileName);
					
					if(!File.Exists(destFile))
						File.Copy(s, destFile);
					
				}
			}
			
			
		}

		// An extra half second is spent only when at least one source file was found.
		if(isFileReplace)
		{ 
			yield return new WaitForSeconds(0.5f);
		}
	
		
		float ProgressValue = 0;
		AsyncOperation loadOp = Application.LoadLevelAsync("MainScene");
		while(!loadOp.isDone)
		{
			// Each frame, the loader's progress, from 0 toward 1, is written to the image's
			// fillAmount until isDone.
			ProgressValue = loadOp.progress;
		
			UpdateProgressBar(ProgressValue);
			yield return 0;
		}



	}

	void UpdateProgressBar(float value)
	{
		loadingImage.fillAmount = value;
	}
}
