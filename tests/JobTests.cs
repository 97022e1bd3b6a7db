/*
 * Drives each feature of the game end to end. Every test, through GameTest, boots a fresh game on
 * its own save folder, advances time with Scenes.Run, feeds input through Host key presses,
 * touches and collisions, then reads back scene objects, components and the saved file. Levels are
 * entered through StartLevel, which leaves the player spawned after 1.1 seconds. Most checks
 * compare exact numbers that the scenes produce, such as five-digit scores, badge texts,
 * velocities and counts of spawned objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job, through the example's scenes and the frame step
public class JobTests : GameTest
{
    [Fact]
    public void Start_FadesInTheLogos_ThenShowsTheMainMenu_OnAFreshSaveOfSixLevels()
    {
        // Half a second into the boot scene the splash logo is partway through its fade, so its
        // alpha is checked to sit near 0.5 rather than at 0 or 1.
        Scenes.Run(0.5f);
        Assert.InRange(Scenes.Find<SpriteRenderer>("TorvotixSplash").color.a, 0.4f, 0.6f);

        // After 6.6 seconds in all, the boot sequence has handed over to the main menu, and a
        // first run on an empty folder has written a save covering six levels.
        Scenes.Run(6.1f);

        Assert.Equal("Scene_MainMenu", SceneName);
        Assert.Equal(6, Game_Controller.instance.gameSave.stats.Count);
        Assert.Contains("\"numOfLevels\":6", File.ReadAllText(SaveFile));
    }

    [Fact]
    public void Menus_FadeOutThroughTheFadeQuad_ThenLoad_AndQuitQuits()
    {
        Scenes.Load("Scene_LevelSelect");
        Scenes.Run(1.2f);
        Image fade = Scenes.Find<Image>("FadeQuad");

        // ChangeScene does not switch at once: 0.5 s later the old scene is still active with the
        // fade quad about half faded, and by 1.1 s the target scene has loaded, so the fade ends
        // somewhere between those two times.
        Scenes.Find<Generic_SceneChanger>("SceneChanger").ChangeScene("Scene_Credits");
        Scenes.Run(0.5f);
        Assert.Equal("Scene_LevelSelect", SceneName);
        Assert.InRange(fade.color.a, 0.3f, 0.7f);
        Scenes.Run(0.6f);
        Assert.Equal("Scene_Credits", SceneName);

        Scenes.Load("Scene_MainMenu");
        // Quitting is read back from Host.HasQuit.
        Scenes.Find<Button_Quit>("Button_Quit").QuitGame();
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void LevelSelect_GreysLockedLevels_ShowsBadgesAndHighScores_AndStartsALevel()
    {
        // Unlocking level 2 and storing stats for level 1 before loading level select lets the
        // scene build its buttons from that data: level 2 accepts clicks, level 3 stays locked
        // with its image tinted to 0.25 red, and level 1 shows its 1234 high score padded to five
        // digits as 01234.
        Game_Controller.instance.UnlockLevel(2);
        Game_Controller.instance.SetLevelStats(1, 1234, 20, true, false, false);

        Scenes.Load("Scene_LevelSelect");

        Assert.True(Scenes.Find<Image>("Level2").raycastTarget);
        Assert.False(Scenes.Find<Image>("Level3").raycastTarget);
        Assert.Equal(0.25f, Scenes.Find<Image>("Level3Image").color.r);
        Transform level1 = GameObject.Find("Level1").transform;
        Assert.Equal("01234", level1.GetChild(3).GetComponent<Text>().text);
        // Only the first badge flag passed to SetLevelStats is true, so level 1's first badge
        // child shows the unlocked sprite and its third does not.
        Assert.True(IsUnlocked(level1.GetChild(0).gameObject));
        Assert.False(IsUnlocked(level1.GetChild(2).gameObject));

        // The chosen level is active one frame after the button handler runs.
        Scenes.Find<LevelSelect_Controller>("LevelSelect_Controller").StartLevel3();
        Scenes.Run(Scenes.Frame);
        Assert.Equal("Scene_Level3", SceneName);
    }

    [Fact]
    public void PlayALevel_CountsAndSpawns_ThenTheGoalRecordsTheResultOnce_AndUnlocksTheNextLevel()
    {
        // The first level holds three collectibles and two enemies, the player spawns alive, and
        // the fade quad has fully cleared.
        Level_Controller level = StartLevel();
        Assert.Equal(3, level.GetNumOfRemainingCollectibles());
        Assert.Equal(2, level.GetNumOfRemainingEnemies());
        Assert.False(level.player.IsDead());
        Assert.Equal(0f, Scenes.Find<Image>("FadeQuad").color.a, 2);

        // Touching the goal fixes the completion time at that moment; the 1.6 s that follow only
        // carry the fade to the level complete scene. Under a minute the time badge shows whole
        // seconds, so 12.7 s would read 0:12, and the score of 1000 reads 01000.
        Host.Touch(Body, GameObject.Find("Goal"));
        float takenAt = Time.timeSinceLevelLoad;
        Scenes.Run(1.6f);

        Assert.Equal("Scene_LevelComplete", SceneName);
        Assert.Equal(takenAt, Game_Controller.instance.GetCompletedLevelStats().time);
        Assert.Equal("0:" + ((int)takenAt).ToString("D2"), BadgeText("TimeBadge"));
        Assert.Equal("01000", BadgeText("Score"));

        // Booting again from the same folder reloads the save from disk, so the result must have
        // been written: level 2 is unlocked and level 1 keeps 1000 as its high score.
        Scenes.Boot(SaveFolder);
        Assert.True(Game_Controller.instance.IsLevelUnlocked(2));
        Assert.Equal(1000, Game_Controller.instance.GetLevelStats(1).highScore);
    }

    [Fact]
    public void Player_MovesAndFacesByArrowsJoystickAndTouchButtons_AndJumps()
    {
        Player_Controller player = StartLevel().player;

        // Holding the left arrow for 0.2 s moves the body to a negative x and flips its x scale to
        // -1 so it faces left.
        Host.SetKey(KeyCode.LeftArrow, true);
        Scenes.Run(0.2f);
        Host.SetKey(KeyCode.LeftArrow, false);
        Assert.True(BodyRigidbody.position.x < 0);
        Assert.Equal(-1, Body.transform.localScale.x);

        // The joystick slider reads 0.5 at rest; 0.9 lies right of centre, so the body faces right
        // and moves at 3, and ReturnJoystickToCenter sets the value back to 0.5.
        player.sliderReference.value = 0.9f;
        Scenes.Run(Scenes.Frame);
        Assert.Equal(1, Body.transform.localScale.x);
        Assert.Equal(3, BodyRigidbody.velocity.x);
        player.sliderReference.GetComponent<Joystick_Controller>().ReturnJoystickToCenter();
        Assert.Equal(0.5f, player.sliderReference.value);

        // The on-screen left button drives the same speed the other way, -3.
        player.StartLeftMovement();
        Scenes.Run(Scenes.Frame);
        Assert.Equal(-3, BodyRigidbody.velocity.x);
        player.EndLeftMovement();

        // A tap of the up arrow as Dozer sets the vertical velocity to exactly dozerJumpForce.
        Press(KeyCode.UpArrow);
        Assert.Equal(player.dozerJumpForce, BodyRigidbody.velocity.y);
    }

    [Fact]
    public void Player_SwapsWithEffectAndSound_SmithShootsAirborne_DozerSwingsRunning()
    {
        StartLevel();

        // C swaps characters: Smith replaces Dozer in the scene, the swap effect plays its
        // Anim_Swap state and the player's audio source sounds.
        Press(KeyCode.C);
        Assert.NotNull(GameObject.Find("Smith"));
        Assert.Null(GameObject.Find("Dozer"));
        Assert.Equal("Anim_Swap", Scenes.Find<Animator>("SwapEffect").state);
        Assert.True(Scenes.Find<AudioSource>("Player").isPlaying);

        // Smith fires while airborne, so the jump from the up arrow brings a PlayerBullet into the
        // scene.
        Assert.Null(GameObject.Find("PlayerBullet"));
        Press(KeyCode.UpArrow);
        Assert.NotNull(GameObject.Find("PlayerBullet"));

        // Back as Dozer, no melee attack exists until he has run right for 0.15 s.
        Press(KeyCode.C);
        Assert.Null(GameObject.Find("MeleeAttack"));
        Host.SetKey(KeyCode.RightArrow, true);
        Scenes.Run(0.15f);
        Assert.NotNull(GameObject.Find("MeleeAttack"));
    }

    [Fact]
    public void Damage_KnocksBackHurtsOnceWithinTheDelay_FlashesShakesAndShowsOnTheHealthBar()
    {
        Player_Controller player = StartLevel().player;

        // One collision with the melee enemy takes health from 5 to 4, pushes the body up and to
        // the left, and turns on the damage overlay.
        Host.Collide(Body, GameObject.Find("MeleeEnemy"));
        Assert.Equal(4, player.GetHealth());
        Assert.True(BodyRigidbody.velocity.x < 0 && BodyRigidbody.velocity.y > 0);
        Assert.True(Scenes.Find<Image>("DamageEffect").enabled);

        // A frame later the shake has moved the camera off the body's x, and the inner health bar
        // is 218 * 0.8 = 174.4 wide, the share expected at 4 health.
        Scenes.Run(Scenes.Frame);
        Assert.NotEqual(Body.transform.position.x, GameObject.Find("Camera").transform.position.x);
        Assert.Equal(218 * 0.8f, Scenes.Find<RectTransform>("HealthBarInner").sizeDelta.x, 2);

        // A second hit straight away falls within the damage delay, so health stays at 4.
        Host.Collide(Body, GameObject.Find("MeleeEnemy"));
        Assert.Equal(4, player.GetHealth());
    }

    [Fact]
    public void Pickups_CoinScoresAndCountsDown_HealthHeals_GoalReleasesItsRisingReward()
    {
        Level_Controller level = StartLevel();

        // A coin adds 100, shown as 00100 on the level score and +100 on a floating score, and
        // lowers the remaining collectibles from 3 to 2; the coin object itself is gone within 0.4
        // s.
        Host.Touch(Body, GameObject.Find("Coin"));
        Scenes.Run(Scenes.Frame);
        Assert.Equal("00100", level.score.text);
        Assert.Equal("+100", UnityEngine.Object.FindObjectOfType<FloatingScore_Script>().scoreText.text);
        Assert.Equal(2, level.GetNumOfRemainingCollectibles());
        Scenes.Run(0.4f);
        Assert.Null(GameObject.Find("Coin"));

        // Dropping health from 5 to 2 first shows that the health pickup brings it back to 5.
        level.player.GetComponent<Generic_Health>().TakeDamage(3);
        Host.Touch(Body, GameObject.Find("HealthPickup"));
        Assert.Equal(5, level.player.GetHealth());

        // The goal starts its animator at speed 1, and within a second its reward has risen to a y
        // of about 1.
        Host.Touch(Body, GameObject.Find("Goal"));
        Assert.Equal(1, Scenes.Find<Animator>("Goal").speed);
        Scenes.Run(1);
        Assert.Equal(1, GameObject.Find("Reward").transform.position.y, 1);

        // A pickup or goal with no AudioSource is taken all the same
        foreach (Type pickup in new[] { typeof(Collectible_Collect), typeof(Collectible_Health) })
        {
            // Each silent pickup is given a frame to start before it is touched, and must be gone
            // a frame after.
            var silent = new GameObject("SilentPickup", typeof(SpriteRenderer), typeof(BoxCollider2D), pickup);
            Scenes.Run(Scenes.Frame);
            Host.Touch(Body, silent);
            Scenes.Run(Scenes.Frame);
            Assert.Null(GameObject.Find("SilentPickup"));
        }
        var silentGoal = new GameObject("SilentGoal", typeof(Animator), typeof(BoxCollider2D), typeof(Collectible_Goal));
        silentGoal.GetComponent<Collectible_Goal>().reward = GameObject.Find("Reward");
        Scenes.Run(Scenes.Frame);
        Host.Touch(Body, silentGoal);
        // The silent goal still starts its animation when touched.
        Assert.Equal(1, silentGoal.GetComponent<Animator>().speed);
    }

    [Fact]
    public void MeleeEnemy_WalksTurnsAtWalls_IsStunnedTintedKnockedBack_AndDies()
    {
        Level_Controller level = StartLevel();
        GameObject enemy = GameObject.Find("MeleeEnemy");
        Rigidbody2D rb = enemy.GetComponent<Rigidbody2D>();
        // The melee enemy patrols left at speed 1; a collision with the ground turns it to +1 on
        // the next frame.
        Assert.Equal(-1, rb.velocity.x);

        Host.Collide(enemy, GameObject.Find("Ground"));
        Scenes.Run(Scenes.Frame);
        Assert.Equal(1, rb.velocity.x);

        // A melee hit stuns it: its sprite turns red and it is knocked to 9 in x, and 0.6 s later
        // the tint is back to white.
        Host.Touch(MeleeAttack, enemy);
        Scenes.Run(Scenes.Frame);
        Assert.Equal(Color.red, enemy.GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal(9, rb.velocity.x);
        Scenes.Run(0.6f);
        Assert.Equal(Color.white, enemy.GetComponentInChildren<SpriteRenderer>().color);

        // A second hit kills it: two frames later remaining enemies drop from 2 to 1, its 300
        // points show as 00300, one death effect and one debris object appear, and after 1.1 s the
        // enemy is destroyed, which Unity's overloaded == null reports as null.
        Host.Touch(MeleeAttack, enemy);
        Scenes.Run(2 * Scenes.Frame);
        Assert.Equal(1, level.GetNumOfRemainingEnemies());
        Assert.Equal("00300", level.score.text);
        Assert.Equal(1, Count("DeathEffect"));
        Assert.Equal(1, Count("Debris"));
        Scenes.Run(1.1f);
        Assert.True(enemy == null);
    }

    [Fact]
    public void RangedEnemy_FiresItsPatternWithinReach_IsHurtByABullet_AndDies()
    {
        Level_Controller level = StartLevel();
        GameObject enemy = GameObject.Find("RangedEnemy");
        // For 2.1 s from the start the player is out of reach and no enemy attacks exist; moving
        // the body to x 20 brings it within reach, and the first volley is three bullets, all
        // moving in negative x.
        Scenes.Run(2.1f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy_Attack"));

        Body.transform.position = new Vector3(20, 0, 0);
        RunUntil(() => GameObject.FindGameObjectsWithTag("Enemy_Attack").Length > 0, 2.1f);
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("Enemy_Attack");
        Assert.Equal(3, bullets.Length);
        Assert.All(bullets, bullet => Assert.True(bullet.GetComponent<Rigidbody2D>().velocity.x < 0));

        // Smith's airborne shot hits the ranged enemy, taking its health to 4, and the bullet is
        // destroyed on impact.
        Press(KeyCode.C);
        Press(KeyCode.UpArrow);
        GameObject playerBullet = GameObject.Find("PlayerBullet");
        Host.Collide(playerBullet, enemy);
        Scenes.Run(Scenes.Frame);
        Assert.Equal(4, enemy.GetComponent<Generic_Health>().GetHealth());
        Assert.True(playerBullet == null);

        // Four more damage takes its health to 0, and two frames later the death is counted and
        // scored as the melee enemy's was, 300 points.
        enemy.GetComponent<Generic_Health>().TakeDamage(4);
        Scenes.Run(2 * Scenes.Frame);
        Assert.Equal(1, level.GetNumOfRemainingEnemies());
        Assert.Equal("00300", level.score.text);
    }

    [Fact]
    public void Waves_AnEntranceSpawnsItsEnemiesWhenEntered_AndASpawnerSpawnsOnItsDelay()
    {
        Level_Controller level = StartLevel();

        // Entering the entrance spawns its wave within 1.1 s: two more ranged enemies join,
        // raising the remaining count from 2 to 4, and the entrance object removes itself.
        Host.Touch(Body, GameObject.Find("EnemyEntrance"));
        Scenes.Run(1.1f);

        GameObject[] ranged = GameObject.FindGameObjectsWithTag("Enemy").Where(e => e.name == "RangedEnemy").ToArray();
        Assert.Equal(3, ranged.Length);
        Assert.Equal(4, level.GetNumOfRemainingEnemies());
        // The third ranged enemy found faces and walks left at -2 and its gun fans three
        // projectiles at offsets -30, 0 and 30, while the first has a -20, 0, 20 spread.
        Assert.Equal(-1, ranged[2].transform.localScale.x);
        Assert.Equal(-2, ranged[2].GetComponent<Rigidbody2D>().velocity.x);
        Assert.Equal(new[] { -30f, 0, 30 }, ranged[2].transform.Find("Gun").GetComponent<Enemy_Gun>().projectiles.Select(p => p.angleOffset));
        Assert.Equal(new[] { -20f, 0, 20 }, ranged[0].transform.Find("Gun").GetComponent<Enemy_Gun>().projectiles.Select(p => p.angleOffset));
        Assert.Null(GameObject.Find("EnemyEntrance"));

        // Within 8 s the spawner has added a second melee enemy, taking the count to 5.
        Scenes.Run(8);
        Assert.Equal(5, level.GetNumOfRemainingEnemies());
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Count(e => e.name == "MeleeEnemy"));
    }

    [Fact]
    public void BreakableWall_APlayerAttackBreaksIt_WithSoundAndDebris()
    {
        StartLevel();
        GameObject wall = GameObject.Find("BreakableWall");

        // A melee attack touching the wall breaks it at once: its sound plays, its sprite hides,
        // two debris pieces appear, and the wall is destroyed within 0.6 s.
        Host.Touch(MeleeAttack, wall);

        Assert.True(wall.GetComponent<AudioSource>().isPlaying);
        Assert.False(wall.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(2, Count("Debris"));
        Scenes.Run(0.6f);
        Assert.True(wall == null);
    }

    [Fact]
    public void LevelComplete_ShowsEnemiesCoinsTimeAndScore_AndTheBadgesEarned()
    {
        // Level 2 completes with 1234 points in 65.5 s against 60, all 3 enemies and all 4
        // collectibles; the scene shows 65.5 s as 1:05, unlocks the enemy and collectible badges
        // and leaves the time badge locked.
        Game_Controller.instance.OnLevelComplete(2, 1234, 65.5f, 60, 3, 0, 4, 0);

        Scenes.Load("Scene_LevelComplete");

        Assert.Equal("3/3", BadgeText("EnemiesBadge"));
        Assert.Equal("4/4", BadgeText("CollectiblesBadge"));
        Assert.Equal("1:05", BadgeText("TimeBadge"));
        Assert.Equal("01234", BadgeText("Score"));
        Assert.True(IsUnlocked(GameObject.Find("EnemiesBadge")));
        Assert.True(IsUnlocked(GameObject.Find("CollectiblesBadge")));
        Assert.False(IsUnlocked(GameObject.Find("TimeBadge")));
    }

    [Fact]
    public void Credits_ScrollTheText_AndResetProgressMakesAFreshSave()
    {
        // Saving the unlock first puts progress on disk for the reset to undo.
        Game_Controller.instance.UnlockLevel(2);
        Game_Controller.SaveStats();
        Scenes.Load("Scene_Credits");
        Transform scroll = GameObject.Find("Credits_Scroll").transform;

        // After one second the credits have scrolled to between -900 and -860 in y.
        Scenes.Run(1);
        Assert.InRange(scroll.position.y, -900f, -860f);

        // After a reset, booting again finds level 2 locked and a fresh six-level save.
        Scenes.Find<Credits_ResetProgress>("Credits_ResetProgress").ResetProgress();
        Scenes.Boot(SaveFolder);
        Assert.False(Game_Controller.instance.IsLevelUnlocked(2));
        Assert.Equal(6, Game_Controller.instance.gameSave.stats.Count);
    }

    [Fact]
    public void Camera_FollowsThePlayer_AndShakesWithinTheMagnitudeForTheDuration()
    {
        StartLevel();
        Transform camera = GameObject.Find("Camera").transform;

        // The camera takes the body's x and y but keeps its own z of -10.
        Body.transform.position = new Vector3(3, 2, 0);
        Scenes.Run(Scenes.Frame);
        Assert.Equal(new Vector3(3, 2, -10), camera.position);

        // A shake of 0.5 s at magnitude 0.2 offsets each axis by at most 0.2 each frame, and at
        // least one of the 25 frames must leave x off 3.
        Camera_FollowGameObject.StartScreenShake(0.5f, 0.2f);
        bool shook = false;
        for (int frame = 0; frame < 25; frame++)
        {
            Scenes.Run(Scenes.Frame);
            Assert.InRange(camera.position.x - 3, -0.2f, 0.2f);
            Assert.InRange(camera.position.y - 2, -0.2f, 0.2f);
            shook |= camera.position.x != 3;
        }
        Assert.True(shook);

        // After a further 0.2 s the shake is expected to have ended, so the camera sits exactly on
        // the body again.
        Scenes.Run(0.2f);
        Assert.Equal(new Vector3(3, 2, -10), camera.position);
    }

    [Fact]
    public void PauseParallaxAndPanels_PauseStopsTime_TheBackgroundFollowsByItsFactor_APanelToggles()
    {
        StartLevel();
        GameObject button = GameObject.Find("PauseButton");
        GameObject panel = button.transform.Find("PausePanel").gameObject;

        // While paused, 0.5 s of stepping leaves the level time unchanged and the pause panel is
        // active; unpausing lets time advance again and the panel is switched off.
        button.GetComponent<Generic_CanPause>().Pause();
        button.GetComponent<Generic_ObjectToggler>().TurnOn(panel);
        float pausedAt = Time.timeSinceLevelLoad;
        Scenes.Run(0.5f);
        Assert.Equal(pausedAt, Time.timeSinceLevelLoad);
        Assert.NotNull(GameObject.Find("PausePanel"));

        button.GetComponent<Generic_CanPause>().Unpause();
        button.GetComponent<Generic_ObjectToggler>().TurnOff(panel);
        Scenes.Run(0.5f);
        Assert.True(Time.timeSinceLevelLoad > pausedAt);
        Assert.Null(GameObject.Find("PausePanel"));

        // The background follows at half the body's x: moving the body to 4 puts it at 2.
        Body.transform.position = new Vector3(4, 0, 0);
        Scenes.Run(2 * Scenes.Frame);
        Assert.Equal(2, GameObject.Find("Background").transform.position.x, 3);
    }
}
