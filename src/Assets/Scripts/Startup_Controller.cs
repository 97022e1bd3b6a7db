using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Startup_Controller : MonoBehaviour
{
    public SpriteRenderer torvotixSplash;
    public SpriteRenderer guildhallSplash;

    public AnimationCurve fadeCurve;

    public float splashLength = 3f;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(BeginSplashScreens());
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator BeginSplashScreens()
    {
        float timeAtStart = Time.timeSinceLevelLoad;

        // Fade in the studio logo
        while (Time.timeSinceLevelLoad - timeAtStart < splashLength)
        {
            torvotixSplash.color = new Vector4(1, 1, 1, fadeCurve.Evaluate(Time.timeSinceLevelLoad - timeAtStart));
            yield return null;
        }

        timeAtStart = Time.timeSinceLevelLoad;

        // Fade in the second logo
        while (Time.timeSinceLevelLoad - timeAtStart < splashLength)
        {
            guildhallSplash.color = new Vector4(1, 1, 1, fadeCurve.Evaluate(Time.timeSinceLevelLoad - timeAtStart));
            yield return null;
        }

        // Load the main menu
        SceneManager.LoadScene("Scene_MainMenu");
    }
}
