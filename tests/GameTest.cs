using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh, as the example does, on a save folder of its own
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test gets its own temporary folder, and Dispose deletes it with everything in it.
    /// </summary>
    protected readonly string SaveFolder = Directory.CreateTempSubdirectory("platformer").FullName;

    protected GameTest()
    {
        Scenes.Boot(SaveFolder);
    }

    public void Dispose()
    {
        Directory.Delete(SaveFolder, true);
    }

    protected string SaveFile => Path.Combine(SaveFolder, "savedata.gd");
    protected static string SceneName => SceneManager.GetActiveScene().name;
    protected static GameObject Body => GameObject.Find("PlayerPhysics");
    protected static Rigidbody2D BodyRigidbody => Body.GetComponent<Rigidbody2D>();
    /// <summary>
    /// This rests on the child order: the melee attack is the first child of the body's second
    /// child.
    /// </summary>
    protected static GameObject MeleeAttack => Body.transform.GetChild(1).GetChild(0).gameObject;

    // Loads a level from level select's button, and waits for the player to spawn
    protected static Level_Controller StartLevel(int levelID = 1)
    {
        Scenes.Load(Scenes.Levels[levelID - 1]);
        Scenes.Run(1.1f);
        return Level_Controller.GetCurrentLevel();
    }

    protected static void Press(KeyCode key)
    {
        // The key is held for one frame and released for the next, so the down and the up land in
        // separate frames.
        Host.SetKey(key, true);
        Scenes.Run(Scenes.Frame);
        Host.SetKey(key, false);
        Scenes.Run(Scenes.Frame);
    }

    protected static void RunUntil(Func<bool> condition, float seconds)
    {
        // The condition is checked before each frame, so no frame runs if it already holds.
        for (float t = 0; t < seconds && !condition(); t += Scenes.Frame)
        {
            Scenes.Run(Scenes.Frame);
        }
    }

    protected static int Count(string name)
    {
        // Only untagged objects are counted, so a tagged object of the same name is missed.
        return GameObject.FindGameObjectsWithTag("Untagged").Count(go => go.name == name);
    }

    protected static string BadgeText(string badge)
    {
        return GameObject.Find(badge).GetComponentInChildren<Text>().text;
    }

    protected static bool IsUnlocked(GameObject badge)
    {
        return badge.GetComponent<Image>().sprite == Scenes.BadgeUnlocked;
    }
}
