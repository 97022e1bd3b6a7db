/*
 * Runs one level: counts tagged enemies and collectibles at start, spawns and respawns the player
 * through fade coroutines, tracks score and remaining counts, and when the goal is collected hands
 * the level's stats to Game_Controller and loads the completion scene. Other scripts reach the
 * running instance through the static s_currentLevel, which Start sets; every static helper except
 * GetPlayerPosition dereferences it without a null check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Level_Controller : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Start; the static wrappers below read it.
    /// </summary>
    public static Level_Controller s_currentLevel;

    public Vector2 playerSpawn = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// Used as the spawn point once TriggerCheckpoint has run; the checkpoint call sets only a
    /// flag, so this position comes from the inspector value.
    /// </summary>
    public Vector2 checkpointPosition = new Vector2(1.0f, 1.0f);
    
    public Player_Controller player;
    public Collectible_Goal goal;
    public UI_Fader fader;

    public Text score;

    private int m_numberOfCollectiblesAtStart;
    private int m_numberOfEnemiesAtStart;

    public int m_numberOfEnemiesRemaining;
    public int m_numberOfCollectiblesRemaining;

    public int m_playerScore;

    public float targetTime = 60.0f;
    public int levelID;

    private bool m_wasCheckpointTriggered = false;
    private bool m_wasLevelCompleted = false;

    /// <summary>
    /// Starts true so Update cannot start Reset before the first SpawnPlayer has finished.
    /// </summary>
    private bool m_isPlayerSpawning = true;

    void Start()
    {
        // Count how many enemies and collectibles are in the scene
        m_numberOfCollectiblesAtStart = GameObject.FindGameObjectsWithTag("Collectible").Length;
        // Counts are taken once here; enemies registered later through AddEnemy raise both the
        // start and remaining totals.
        m_numberOfEnemiesAtStart = GameObject.FindGameObjectsWithTag("Enemy").Length;
        m_numberOfCollectiblesRemaining = m_numberOfCollectiblesAtStart;
        m_numberOfEnemiesRemaining = m_numberOfEnemiesAtStart;

        s_currentLevel = this;

        player.Kill();

        // Only in the editor, a GameObject with a Game_Controller is created and then cloned with
        // Instantiate.
        if (Application.isEditor)
        {
            GameObject gameController = new GameObject();
            gameController.AddComponent<Game_Controller>();
            Instantiate(gameController);
        }

        // SpawnPlayer fades in, places the player and calls Respawn after one second.
        StartCoroutine(SpawnPlayer());
    }

    /// <summary>
    /// Each frame also writes the score padded to five digits, e.g. 42 becomes "00042".
    /// </summary>
    void Update()
    {
        // See if all the Collectibles for the level have been collected
        if (goal.WasCollected() && !m_wasLevelCompleted)
        {
            // LevelComplete sets m_wasLevelCompleted before its first yield, so this starts only
            // once.
            StartCoroutine(LevelComplete());
        }

        if (player.IsDead() && !m_isPlayerSpawning)
        {
            // Reset sets m_isPlayerSpawning before yielding, so a dead player starts one Reset
            // rather than one per frame.
            StartCoroutine(Reset());
        }
        // Update the score text
        score.text = string.Empty + m_playerScore.ToString("D5");
    }

    public void AddScore(int points)
    {
        m_playerScore += points;
        // The player is also told how many points were gained.
        player.OnGetPoints(points);
    }

    public int GetScore()
    {
        return m_playerScore;
    }

    public int GetNumOfRemainingEnemies()
    {
        return m_numberOfEnemiesRemaining;
    }

    public int GetNumOfRemainingCollectibles()
    {
        return m_numberOfCollectiblesRemaining;
    }

    public static Level_Controller GetCurrentLevel()
    {
        return s_currentLevel;
    }

    // Subtracts 1 from the number of enemies remaining
    public void SubtractEnemy()
    {
        m_numberOfEnemiesRemaining--;
    }

    // Subtracts 1 from the number of collectibles remaining
    public void SubtractCollectible()
    {
        m_numberOfCollectiblesRemaining--;
    }

    public Vector2 GetSpawnPoint()
    {
        return playerSpawn;
    }

    private IEnumerator SpawnPlayer()
    {
        // The fade-in runs alongside the placement and wait below.
        StartCoroutine(fader.FadeIn());

        m_isPlayerSpawning = true;

        if (m_wasCheckpointTriggered)
        {
            // The body is moved to the checkpoint instead of the level start once a checkpoint was
            // reached.
            player.GetComponentInChildren<Rigidbody2D>().MovePosition(checkpointPosition);
        }
        else
        {
            player.GetComponentInChildren<Rigidbody2D>().MovePosition(playerSpawn);
        }

        // For this second the player is placed but not respawned, and the spawning flag keeps
        // Update from treating it as dead.
        yield return new WaitForSeconds(1.0f);

        player.Respawn();

        m_isPlayerSpawning = false;

        yield return null;
    }

    private IEnumerator Reset()
    {
        m_isPlayerSpawning = true;
        StartCoroutine(fader.FadeOut());

        // Two seconds after the fade-out starts, SpawnPlayer fades back in and places the player
        // again.
        yield return new WaitForSeconds(2.0f);
        
        StartCoroutine(SpawnPlayer());
    }

    private IEnumerator ReturnToLevelSelect()
    {
        StartCoroutine(fader.FadeOut());

        // Gives the fade-out 1.5 seconds before the level select scene loads.
        yield return new WaitForSeconds(1.5f);

        SceneManager.LoadScene("Scene_LevelSelect");
    }

    /// <summary>
    /// Reports Time.timeSinceLevelLoad as the completion time, together with start and remaining
    /// counts so the next scene can compute kills and pickups.
    /// </summary>
    private IEnumerator LevelComplete()
    {
        m_wasLevelCompleted = true;
        StartCoroutine(fader.FadeOut());
        
        // Only levels 1 to 4 unlock a successor, e.g. levelID 3 unlocks level 4; level 5 unlocks
        // nothing.
        if (levelID < 5)
        {
            Game_Controller.instance.UnlockLevel(levelID + 1);
        }

        // Store values to be used in the Level Completed Scene
        Game_Controller.instance.OnLevelComplete(levelID,
                                                  m_playerScore,
                                                  Time.timeSinceLevelLoad,
                                                  targetTime,
                                                  m_numberOfEnemiesAtStart,
                                                  m_numberOfEnemiesRemaining,
                                                  m_numberOfCollectiblesAtStart,
                                                  m_numberOfCollectiblesRemaining);

        // Lets the fade-out started above play before the scene switch.
        yield return new WaitForSeconds(1.5f);

        SceneManager.LoadScene("Scene_LevelComplete");

        yield return null;
    }

    public static void TriggerCheckpoint()
    {
        // Requires a Level_Controller's Start to have set s_currentLevel.
        s_currentLevel.TriggerCheckpointLocal();
    }

    public void TriggerCheckpointLocal()
    {
        m_wasCheckpointTriggered = true;
    }

    public static bool IsPlayerSpawning()
    {
        return s_currentLevel.m_isPlayerSpawning;
    }

    public static bool WasLevelCompleted()
    {
        return s_currentLevel.m_wasLevelCompleted;
    }

    public static void AddEnemyToStartCount()
    {
        s_currentLevel.AddEnemy();
    }

    public void AddEnemy()
    {
        // Raising both counts keeps late-registered enemies in the totals shown on completion.
        m_numberOfEnemiesAtStart += 1;
        m_numberOfEnemiesRemaining += 1;
    }

    public static Vector2 GetPlayerPosition()
    {
        // With no running level or player, the origin is returned instead.
        if (s_currentLevel != null && s_currentLevel.player != null)
        {
            return s_currentLevel.player.GetPosition();
        }
        return new Vector2(0.0f, 0.0f);
    }
}
