/*
 * Checks the rules beneath the job tests. SaveRuleTests covers how stored level stats merge,
 * recovery from an unreadable save file and what completing level 5 unlocks; PlayerRuleTests
 * covers Smith's damage, the double jump, landing and respawn. Both build on GameTest, so each
 * test starts from a fresh game and its own save folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The rules and error paths that the jobs rest on
public class SaveRuleTests : GameTest
{
    [Fact]
    public void SetLevelStats_KeepsTheBestScore_AndABadgeOnceEarned()
    {
        // A lower later score of 300 leaves the high score at 500, and false flags do not clear
        // badges already stored as true.
        Game_Controller.instance.SetLevelStats(1, 500, 20, true, true, true);
        Game_Controller.instance.SetLevelStats(1, 300, 50, false, false, false);

        Game_Controller.LevelStats stats = Game_Controller.instance.GetLevelStats(1);
        Assert.Equal(500, stats.highScore);
        Assert.True(stats.hasPlayerKilledAllEnemies && stats.hasPlayerCollectedAllItems && stats.hasPlayerFinishedUnderTime);
    }

    [Fact]
    public void ACorruptSave_StartsAFreshOneOfSixLevels()
    {
        // Text that is not JSON is replaced on boot by a fresh six-level save, which is written
        // back to the file.
        File.WriteAllText(SaveFile, "{ not json");

        Scenes.Boot(SaveFolder);

        Assert.Equal(6, Game_Controller.instance.gameSave.stats.Count);
        Assert.Contains("\"numOfLevels\":6", File.ReadAllText(SaveFile));
    }

    [Fact]
    public void TheLastLevel_UnlocksNothingFurther()
    {
        // Finishing level 5 leads to the level complete scene but leaves level 6 locked.
        StartLevel(5);
        Host.Touch(Body, GameObject.Find("Goal"));
        Scenes.Run(1.6f);

        Assert.Equal("Scene_LevelComplete", SceneName);
        Assert.False(Game_Controller.instance.IsLevelUnlocked(6));
    }
}

public class PlayerRuleTests : GameTest
{
    [Fact]
    public void Smith_TakesThreeDamage()
    {
        // As Smith, one enemy collision costs 3 health, taking it from 5 to 2.
        Player_Controller player = StartLevel().player;
        Press(KeyCode.C);

        Host.Collide(Body, GameObject.Find("MeleeEnemy"));

        Assert.Equal(2, player.GetHealth());
    }

    [Fact]
    public void OnlySmith_DoubleJumps_AndOnlyOnce()
    {
        Player_Controller player = StartLevel().player;
        // Zeroing the velocity between presses makes any later jump visible: as Dozer the second
        // press adds nothing, while Smith, still airborne, gets one jump of smithJumpForce and a
        // further press adds nothing.
        Press(KeyCode.UpArrow);
        BodyRigidbody.velocity = new Vector2(0, 0);
        Press(KeyCode.UpArrow);
        Assert.Equal(0, BodyRigidbody.velocity.y);

        Press(KeyCode.C);
        Press(KeyCode.UpArrow);
        Assert.Equal(player.smithJumpForce, BodyRigidbody.velocity.y);
        BodyRigidbody.velocity = new Vector2(0, 0);
        Press(KeyCode.UpArrow);
        Assert.Equal(0, BodyRigidbody.velocity.y);
    }

    [Fact]
    public void LandingOnAWall_EndsTheJump_AndPuffsDust()
    {
        Player_Controller player = StartLevel().player;
        Press(KeyCode.UpArrow);
        // A ground collision while moving down at 5 counts as a landing: two dust puffs appear and
        // the next jump gives dozerJumpForce again.
        BodyRigidbody.velocity = new Vector2(0, -5);

        Host.Collide(Body, GameObject.Find("Ground"));
        Assert.Equal(2, Count("Dust"));

        BodyRigidbody.velocity = new Vector2(0, 0);
        Press(KeyCode.UpArrow);
        Assert.Equal(player.dozerJumpForce, BodyRigidbody.velocity.y);
    }

    [Fact]
    public void ADeath_RespawnsAtTheSpawn_OrAtTheCheckpointOnceTriggered()
    {
        Level_Controller level = StartLevel();
        // The killbox kills at once and removes Dozer; 3.1 s later the player is alive at
        // playerSpawn, and once the checkpoint is touched the next death respawns at
        // checkpointPosition with health 5.
        Body.transform.position = new Vector3(5, 0, 0);

        Host.Touch(Body, GameObject.Find("Killbox"));
        Assert.True(level.player.IsDead());
        Assert.Null(GameObject.Find("Dozer"));
        Scenes.Run(3.1f);
        Assert.False(level.player.IsDead());
        Assert.Equal(level.playerSpawn, BodyRigidbody.position);

        Host.Touch(Body, GameObject.Find("Checkpoint"));
        Host.Touch(Body, GameObject.Find("Killbox"));
        Scenes.Run(3.1f);
        Assert.Equal(level.checkpointPosition, BodyRigidbody.position);
        Assert.Equal(5, level.player.GetHealth());
    }
}
