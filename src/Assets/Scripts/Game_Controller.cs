/*
 * Holds persistent save data for six levels, plus the results of the most recent level run, shared
 * through the static instance. Awake keeps the object across scene loads and sets instance. It
 * then loads the JSON save from persistentDataPath, or builds and writes a fresh save if loading
 * fails or the game runs in the editor. OnLevelComplete records a run's raw numbers, merges the
 * derived flags into the saved LevelStats through SetLevelStats, and writes the file. Level
 * numbers are 1-based throughout and map to list index level - 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Game_Controller : MonoBehaviour
{
	/// <summary>
	/// The static methods read and write through this, so they need Awake to have run first.
	/// </summary>
	public static Game_Controller instance;

	public GameStats gameSave;
	public LevelCompletedStats completedLevelStats;

	[Serializable]
	public class LevelStats
	{
		public int levelNumber;
		public int highScore;
		/// <summary>
		/// The constructor below replaces this initial value with 9999.
		/// </summary>
		public float lowestTime = 999.0f;
		public bool hasPlayerKilledAllEnemies;
		public bool hasPlayerCollectedAllItems;
		public bool hasPlayerFinishedUnderTime;
		public bool isUnlocked;

		public LevelStats ()
		{
			levelNumber = 0;
			highScore = 0;
			lowestTime = 9999;
			hasPlayerCollectedAllItems = false;
			hasPlayerKilledAllEnemies = false;
			hasPlayerFinishedUnderTime = false;
			isUnlocked = false;
		}
	}

	[Serializable]
	public class GameStats
	{
		public int numOfLevels;
		public List <LevelStats> stats;
		public bool hasPlayerPlayedBefore;
	}

	/// <summary>
	/// Not marked Serializable, so it stays in memory only and is replaced on each OnLevelComplete.
	/// </summary>
	public class LevelCompletedStats
	{
		public int levelNumber;
		public int score;
		public float time;
		public float targetTime;

		public int totalEnemies;
		public int enemiesKilled;
		public int totalCollectibles;
		public int collectiblesTaken;
	}

	void Awake ()
	{
		DontDestroyOnLoad (this.gameObject);

		// Only the first controller to run Awake becomes instance.
		if (instance == null) {
			instance = this.gameObject.GetComponent<Game_Controller> ();
		}

		// In the editor a fresh save is always built and written over any file on disk; LoadStats
		// still runs first because the || operands are evaluated left to right.
		if (!LoadStats () || Application.isEditor) {
			gameSave = new GameStats ();
			gameSave.stats = new System.Collections.Generic.List<LevelStats> ();
			gameSave.numOfLevels = 6;

			for (int i = 0; i < gameSave.numOfLevels; i++) {
				LevelStats newEntry = new LevelStats ();

				gameSave.stats.Add (newEntry);
			}

			gameSave.hasPlayerPlayedBefore = true;
			SaveStats ();
		}
	}

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public static void SaveStats ()
	{
		// JsonUtility writes the public fields of GameStats, including its LevelStats list, and
		// the whole file is overwritten each time.
		string json = JsonUtility.ToJson (instance.gameSave);

		File.WriteAllText (Application.persistentDataPath + "/savedata.gd", json);
	}

	public static bool LoadStats ()
	{
		if (File.Exists (Application.persistentDataPath + "/savedata.gd")) {
			string json = File.ReadAllText (Application.persistentDataPath + "/savedata.gd");

			GameStats loaded = null;
			// Malformed JSON throws ArgumentException, which is handled like a missing file so
			// Awake rebuilds the save.
			try {
				loaded = JsonUtility.FromJson<GameStats> (json);
			} catch (ArgumentException) {
				loaded = null;
			}

			if (loaded == null) {
				return false;
			}

			instance.gameSave = loaded;

			return true;
		}

		return false;
	}

	public void SetLevelStats (int level, int highScore, float time, bool didPlayerKillAllEnemies, bool didPlayerCollectAllItems, bool didPlayerCompleteUnderTime)
	{
		// The high score only ever rises, and each of the three flags stays true once set, so a
		// worse later run never clears them.
		if (gameSave.stats [level - 1].highScore < highScore) {
			gameSave.stats [level - 1].highScore = highScore;
		}

		if (gameSave.stats [level - 1].hasPlayerCollectedAllItems == false) {
			gameSave.stats [level - 1].hasPlayerCollectedAllItems = didPlayerCollectAllItems;
		}

		if (gameSave.stats [level - 1].hasPlayerKilledAllEnemies == false) {
			gameSave.stats [level - 1].hasPlayerKilledAllEnemies = didPlayerKillAllEnemies;
		}

		// lowestTime takes each run's time while the under-time flag is false, and stops changing
		// once a run finishes within its target.
		if (gameSave.stats [level - 1].hasPlayerFinishedUnderTime == false) {
			gameSave.stats [level - 1].hasPlayerFinishedUnderTime = didPlayerCompleteUnderTime;
			gameSave.stats [level - 1].lowestTime = time;
		}
	}

	public LevelStats GetLevelStats (int level)
	{
		Debug.Log ("Getting stats for level " + level);
		// level is 1-based; 0, or any value above the list's count, throws
		// ArgumentOutOfRangeException.
		return instance.gameSave.stats [level - 1];
	}

	public bool IsLevelUnlocked (int level)
	{
		return instance.gameSave.stats [level - 1].isUnlocked;
	}

	public void UnlockLevel (int level)
	{
		// Changes memory only; the unlock reaches disk at the next SaveStats.
		instance.gameSave.stats [level - 1].isUnlocked = true;
	}

	public void OnLevelComplete (int levelID, int score, float time, float targetTime, int maxEnemiesInLevel, int enemiesRemaining, int maxCollectiblesInLevel, int collectiblesRemaining)
	{
		completedLevelStats = new LevelCompletedStats ();

		completedLevelStats.levelNumber = levelID;
		completedLevelStats.score = score;
		completedLevelStats.time = time;
		completedLevelStats.targetTime = targetTime;
		completedLevelStats.totalEnemies = maxEnemiesInLevel;
		// Killed and taken counts come from the remaining counts: 10 enemies with 3 remaining
		// gives 7 killed.
		completedLevelStats.enemiesKilled = maxEnemiesInLevel - enemiesRemaining;
		completedLevelStats.totalCollectibles = maxCollectiblesInLevel;
		completedLevelStats.collectiblesTaken = maxCollectiblesInLevel - collectiblesRemaining;

		// A run that finishes exactly on targetTime counts as under time.
		SetLevelStats (levelID, score, time, enemiesRemaining == 0, collectiblesRemaining == 0, time <= targetTime);
		SaveStats ();
	}

	public LevelCompletedStats GetCompletedLevelStats ()
	{
		return completedLevelStats;
	}

	/// <summary>
	/// Builds the same blank save as Awake's fallback and writes it at once; every level is locked
	/// again, because isUnlocked starts false.
	/// </summary>
	public static void ResetProgress ()
	{
		instance.gameSave = new GameStats ();
		instance.gameSave.stats = new System.Collections.Generic.List<LevelStats> ();
		instance.gameSave.numOfLevels = 6;

		for (int i = 0; i < instance.gameSave.numOfLevels; i++) {
			LevelStats newEntry = new LevelStats ();

			instance.gameSave.stats.Add (newEntry);
		}

		instance.gameSave.hasPlayerPlayedBefore = true;
		SaveStats ();
	}
}
