/*
 * Loads a scene by name, fading out first when a "FadeQuad" object carrying a UI_Fader exists in
 * the current scene, and also exposes a quit call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Generic_SceneChanger : MonoBehaviour
{
    private UI_Fader fader;

    public void ChangeScene(string sceneName)
    {
        // The fader is looked up on each call, so a scene without "FadeQuad" skips straight to
        // loading.
        GameObject fadeQuad = GameObject.Find("FadeQuad");
        if (fadeQuad != null)
        {
            fader = fadeQuad.GetComponent<UI_Fader>();
        }
        StartCoroutine(ChangeSceneAsync(sceneName));
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    private IEnumerator ChangeSceneAsync(string sceneName)
    {
        if (fader != null)
        {
            StartCoroutine(fader.FadeOut());
            // Waits the fader's full length before loading so the fade finishes on screen.
            yield return new WaitForSeconds(fader.fadeLength);
        }
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);

        // Yields one frame at a time until the asynchronous load reports it is done.
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
