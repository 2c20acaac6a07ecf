/*
 * Loads a scene asynchronously behind the loading page, holding activation until loading reaches
 * 0.9, then activating it, setting Game_Mgr.sceneLoaded and hiding the loading page and notice two
 * seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneMgr : Singleton<LoadSceneMgr>
{
    float time;
    public void LoadScene(string name)
    {
        Game_Mgr.Instance.Page_Load.SetActive(true);
        Game_Mgr.sceneLoaded = false;

        StartCoroutine(LoadingAsync(name));
    }

    IEnumerator LoadingAsync(string name)
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(name);
        // With activation held, progress stops at 0.9, which is why the loop tests that value.
        op.allowSceneActivation = false;
        
        // Loading...
        while (op.progress < 0.9f)
        {
            Debug.Log($"Loading... { op.progress * 100f }%");
            yield return null;
        }
        // Loading Completed.
        Debug.Log("Press any key to activate scene...");
        op.allowSceneActivation = true;

        Game_Mgr.sceneLoaded = true;

        yield return new WaitForSeconds(2f);
        Game_Mgr.Instance.Page_Load.SetActive(false);
        Game_Mgr.Instance.RotateSMT_Notice.SetActive(false);
    }
}
