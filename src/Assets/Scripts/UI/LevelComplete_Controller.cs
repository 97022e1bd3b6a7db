/*
 * Fills the level-complete screen from the stats Game_Controller stored: shows kill, pickup and
 * time figures plus the score, and unlocks each badge whose condition was met.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelComplete_Controller : MonoBehaviour
{
    public GameObject enemyBadge;
    public GameObject collectibleBadge;
    public GameObject timeBadge;
    private GameObject scoreText;

    private UI_Fader fader;

	// Use this for initialization
	void Start ()
    {
        // Scene lookups overwrite any inspector values in these public fields.
        enemyBadge = GameObject.Find("EnemiesBadge");
        collectibleBadge = GameObject.Find("CollectiblesBadge");
        timeBadge = GameObject.Find("TimeBadge");
        scoreText = GameObject.Find("Score");
        fader = GameObject.Find("FadeQuad").GetComponent<UI_Fader>();

        StartCoroutine(fader.FadeIn());

        Game_Controller.LevelCompletedStats stats = Game_Controller.instance.GetCompletedLevelStats();

        enemyBadge.GetComponentInChildren<Text>().text = stats.enemiesKilled + "/" + stats.totalEnemies;
        collectibleBadge.GetComponentInChildren<Text>().text = stats.collectiblesTaken + "/" + stats.totalCollectibles;
        // Shown as minutes and zero-padded seconds, e.g. 125.7 seconds gives 2 and 5, printed
        // "2:05".
        timeBadge.GetComponentInChildren<Text>().text = (int)(stats.time / 60) + ":" + ((int)(stats.time % 60)).ToString("D2");
        scoreText.GetComponent<Text>().text = stats.score.ToString("D5");

        // The enemy badge unlocks only when every enemy was killed; zero enemies also counts as
        // all.
        if (stats.enemiesKilled == stats.totalEnemies)
        {
            enemyBadge.GetComponent<Generic_SwapImage>().Unlock();
        }

        if (stats.collectiblesTaken == stats.totalCollectibles)
        {
            collectibleBadge.GetComponent<Generic_SwapImage>().Unlock();
        }

        // The time must be strictly below the target; finishing exactly on it earns no badge.
        if (stats.time < stats.targetTime)
        {
            timeBadge.GetComponent<Generic_SwapImage>().Unlock();
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
