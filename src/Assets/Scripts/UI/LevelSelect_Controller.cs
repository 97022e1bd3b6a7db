/*
 * Builds the level select screen: finds five level buttons and their images by name, dims and
 * disables those Game_Controller reports as locked, shows each level's saved badges and high
 * score, then fades in. The StartLevel methods load each level's scene by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelect_Controller : MonoBehaviour
{
    private GameObject m_level1;
    private GameObject m_level2;
    private GameObject m_level3;
    private GameObject m_level4;
    private GameObject m_level5;

    private GameObject m_level1Image;
    private GameObject m_level2Image;
    private GameObject m_level3Image;
    private GameObject m_level4Image;
    private GameObject m_level5Image;

    private UI_Fader fader;

    // Use this for initialization
    void Start ()
    {
        // Every name must exist in the scene, since the results are used below without null
        // checks.
        m_level1 = GameObject.Find("Level1");
        m_level2 = GameObject.Find("Level2");
        m_level3 = GameObject.Find("Level3");
        m_level4 = GameObject.Find("Level4");
        m_level5 = GameObject.Find("Level5");

        m_level1Image = GameObject.Find("Level1Image");
        m_level2Image = GameObject.Find("Level2Image");
        m_level3Image = GameObject.Find("Level3Image");
        m_level4Image = GameObject.Find("Level4Image");
        m_level5Image = GameObject.Find("Level5Image");

        // Level 1 is never checked, so it always stays selectable.
        if (!Game_Controller.instance.IsLevelUnlocked(2))
        {
            // A dark grey tint marks the button as locked.
            m_level2.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
            // Turning off raycastTarget stops the image from receiving clicks, so a locked level
            // cannot be started from it.
            m_level2.GetComponent<Image>().raycastTarget = false;
            m_level2Image.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
            m_level2Image.GetComponent<Image>().raycastTarget = false;
        }
        if (!Game_Controller.instance.IsLevelUnlocked(3))
        {
            m_level3.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
            m_level3.GetComponent<Image>().raycastTarget = false;
            m_level3Image.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
            m_level3Image.GetComponent<Image>().raycastTarget = false;
        }
        if (!Game_Controller.instance.IsLevelUnlocked(4))
        {
            m_level4.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
            m_level4.GetComponent<Image>().raycastTarget = false;
            m_level4Image.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
            m_level4Image.GetComponent<Image>().raycastTarget = false;
        }
        if (!Game_Controller.instance.IsLevelUnlocked(5))
        {
            m_level5.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
            m_level5.GetComponent<Image>().raycastTarget = false;
            m_level5Image.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
            m_level5Image.GetComponent<Image>().raycastTarget = false;
        }

        // Badges and high scores are shown for all five levels, locked or not.
        CheckIfBadgesUnlocked(1, m_level1);
        CheckIfBadgesUnlocked(2, m_level2);
        CheckIfBadgesUnlocked(3, m_level3);
        CheckIfBadgesUnlocked(4, m_level4);
        CheckIfBadgesUnlocked(5, m_level5);

        fader = GameObject.Find("FadeQuad").GetComponent<UI_Fader>();
        StartCoroutine(fader.FadeIn());
    }

    /// <summary>
    /// Reads the saved stats for one level and unlocks its badge images; it expects the level
    /// object's children in a fixed order: 0 enemy badge, 1 time badge, 2 collectible badge, 3 high
    /// score text.
    /// </summary>
    public void CheckIfBadgesUnlocked(int levelID, GameObject levelObject)
    {
        // Save stats are zero-based, so levelID 1 reads stats[0].
        if (Game_Controller.instance.gameSave.stats[levelID - 1].hasPlayerKilledAllEnemies)
        {
            Debug.Log("Unlocking Enemy badge for level " + levelID);
            levelObject.transform.GetChild(0).GetComponent<Generic_SwapImage>().Unlock();
        }

        if (Game_Controller.instance.gameSave.stats[levelID - 1].hasPlayerCollectedAllItems)
        {
            Debug.Log("Unlocking Collectible badge for level " + levelID);
            // The collectible badge is child 2, not child 1.
            levelObject.transform.GetChild(2).GetComponent<Generic_SwapImage>().Unlock();
        }

        if (Game_Controller.instance.gameSave.stats[levelID - 1].hasPlayerFinishedUnderTime)
        {
            Debug.Log("Unlocking Time badge for level " + levelID);
            // The time badge is child 1.
            levelObject.transform.GetChild(1).GetComponent<Generic_SwapImage>().Unlock();
        }

        // Get the high score for this level
        levelObject.transform.GetChild(3).GetComponent<Text>().text = Game_Controller.instance.gameSave.stats[levelID - 1].highScore.ToString("D5");
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void StartLevel1()
    {
        // Scene names must match the scenes in the build settings exactly.
        SceneManager.LoadScene("Scene_Level1_OneLightTutorial");
    }

    public void StartLevel2()
    {
        SceneManager.LoadScene("Scene_Level2");
    }

    public void StartLevel3()
    {
        SceneManager.LoadScene("Scene_Level3");
    }

    public void StartLevel4()
    {
        SceneManager.LoadScene("Scene_Level4_Blight");
    }

    public void StartLevel5()
    {
        SceneManager.LoadScene("Scene_Level5");
    }
}
