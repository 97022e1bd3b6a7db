/*
 * Plays the game from start to quit: it boots on a save folder, waits out the startup logos,
 * visits level select, plays level 1 with keys and the joystick, then reads the completion screen
 * and the save file, resets progress and quits. Time moves only when frames are stepped through
 * Scenes.Run, RunUntil, Hold or Walk. Most steps during the level pass Physics as the per-frame
 * hook, which moves the player vertically and reports contacts. s_touching records which pairs
 * already overlap, so each contact is reported once when it begins rather than on every frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/*
    The start: does the host's part that Unity does, and plays the game as a user would,
    printing what each step shows. Usage: dotnet run --project example -- [save folder]
*/
public static class Program
{
    /// <summary>
    /// Pairs (self, other) that were within 0.75 along x on the last check; a pair leaves when they
    /// part, when the other's collider is disabled or when self is null, so touching again gives a
    /// fresh contact.
    /// </summary>
    static HashSet<(GameObject, GameObject)> s_touching = new HashSet<(GameObject, GameObject)>();

    public static void Main(string[] args)
    {
        // With no argument the save goes to a "save" folder under the working directory.
        string saveFolder = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save");
        Directory.CreateDirectory(saveFolder);
        string saveFile = Path.Combine(saveFolder, "savedata.gd");

        Scenes.Boot(saveFolder);
        // 0.5 s is 30 frames at 60 per second, so the logo is caught partway through its fade.
        Scenes.Run(0.5f);
        Say($"first logo fading in, alpha {Scenes.Find<SpriteRenderer>("TorvotixSplash").color.a:0.00}");
        RunUntil(() => SceneManager.GetActiveScene().name == "Scene_MainMenu");
        Say("after the logos");

        ChangeScene("Scene_LevelSelect");
        Say("greyed out: " + GreyedLevels());

        Scenes.Find<LevelSelect_Controller>("LevelSelect_Controller").StartLevel1();
        // Stepped without Physics: these 90 frames only let the level load and start.
        Scenes.Run(1.5f);
        Level_Controller level = Level_Controller.GetCurrentLevel();
        Player_Controller player = level.player;
        Rigidbody2D body = player.GetComponentInChildren<Rigidbody2D>();
        Say($"player spawned at x {body.position.x:0.00}, health {player.GetHealth()}, score {level.score.text}, "
            + $"enemies {level.GetNumOfRemainingEnemies()}, collectibles {level.GetNumOfRemainingCollectibles()}");

        Hold(KeyCode.RightArrow, 0.3f);
        Say($"walked right with the arrow key to x {body.position.x:0.00}");
        // 0.5 is the centre that Scenes sets, so 0.9 pushes right; the 0.2 s that follows is 12
        // frames.
        player.sliderReference.value = 0.9f;
        Scenes.Run(0.2f, Physics);
        player.sliderReference.GetComponent<Joystick_Controller>().ReturnJoystickToCenter();
        Say($"walked right with the joystick to x {body.position.x:0.00}, joystick back at {player.sliderReference.value}");

        // One frame held: Host takes a snapshot of the keys at each step, so GetKeyDown is true
        // for exactly that frame.
        Hold(KeyCode.UpArrow, Scenes.Frame);
        Say($"jumped: rising at {body.velocity.y:0.00}");
        // 90 frames of Physics give gravity time to bring the player back to y 0, where Physics
        // reports the landing against Ground.
        Scenes.Run(1.5f, Physics);
        Say($"landed at y {body.position.y:0.00}, dust: {GameObject.Find("Dust") != null}");

        // Two separate one-frame presses, each followed by a frame with the key up, so each press
        // is seen as its own key-down.
        Hold(KeyCode.C, Scenes.Frame);
        Say($"swapped with C: Smith {GameObject.Find("Smith") != null}, Dozer {GameObject.Find("Dozer") != null}");
        Hold(KeyCode.C, Scenes.Frame);
        Say($"swapped back: Smith {GameObject.Find("Smith") != null}, Dozer {GameObject.Find("Dozer") != null}");

        // The coin at x 2 and the health pickup at x 4 come within 0.75 of the player on the way,
        // so both get a trigger contact.
        Walk(() => body.position.x > 4.5f);
        Say($"took the coin and the health pickup: score {level.score.text}, collectibles {level.GetNumOfRemainingCollectibles()}");
        // The melee enemy starts at x 8; the player stands still while frames run until its health
        // drops below 5.
        RunUntil(() => player.GetHealth() < 5);
        Say($"the melee enemy walked into the standing player: health {player.GetHealth()}, knocked back to x {body.position.x:0.00}");
        Generic_Health enemy = Scenes.Find<Generic_Health>("MeleeEnemy");
        // The player walks into the enemy; the melee attack object ahead of it is tested against
        // enemies as a trigger on each frame.
        Walk(() => enemy.IsDead());
        Scenes.Run(2 * Scenes.Frame, Physics);
        Say($"Dozer's swing killed the melee enemy: enemies {level.GetNumOfRemainingEnemies()}, score {level.score.text}");
        Walk(() => level.goal.WasCollected());
        Say($"took the goal at {Time.timeSinceLevelLoad:0.00} s");
        RunUntil(() => SceneManager.GetActiveScene().name == "Scene_LevelComplete");
        Scenes.Run(2 * Scenes.Frame);
        // A badge counts as unlocked when its sprite is the very instance Scenes.BadgeUnlocked,
        // compared by reference.
        Say($"enemies {Text("EnemiesBadge")}, collectibles {Text("CollectiblesBadge")}, time {Text("TimeBadge")}, score {Text("Score")}; badges: "
            + string.Join(", ", new[] { "EnemiesBadge", "CollectiblesBadge", "TimeBadge" }.Where(b => Scenes.Find<Image>(b).sprite == Scenes.BadgeUnlocked)));
        Say("save: " + File.ReadAllText(saveFile));

        ChangeScene("Scene_LevelSelect");
        // Child 3 is HighScore: Scenes adds three badges to each LevelN before it.
        Say("greyed out: " + GreyedLevels() + "; level 1 high score " + GameObject.Find("Level1").transform.GetChild(3).GetComponent<Text>().text);

        ChangeScene("Scene_MainMenu");
        ChangeScene("Scene_Credits");
        Scenes.Find<Credits_ResetProgress>("Credits_ResetProgress").ResetProgress();
        Say("reset progress, save: " + File.ReadAllText(saveFile));
        ChangeScene("Scene_MainMenu");

        Scenes.Find<Button_Quit>("Button_Quit").QuitGame();
        // Scenes.Run stops stepping once HasQuit is set, so Host.Step is called directly; this
        // loop has no frame cap.
        while (!Host.HasQuit)
        {
            Host.Step(Scenes.Frame);
        }
        Say("quit");
    }

    // Presses the button wired to the scene changer, and plays until the scene is there
    static void ChangeScene(string sceneName)
    {
        Scenes.Find<Generic_SceneChanger>("SceneChanger").ChangeScene(sceneName);
        RunUntil(() => SceneManager.GetActiveScene().name == sceneName);
        // Two more frames, as Scenes.Load does, so the new scene's scripts have run Awake, Start
        // and a first Update before anything is read.
        Scenes.Run(2 * Scenes.Frame);
    }

    static void RunUntil(Func<bool> condition)
    {
        // Capped at 1200 frames, which is 20 s at 60 per second; if the condition never holds the
        // loop just ends, and the next Say shows the state.
        for (int frame = 0; frame < 1200 && !condition(); frame++)
        {
            Scenes.Run(Scenes.Frame, Physics);
        }
    }

    static void Say(string what)
    {
        Console.WriteLine($"[{SceneManager.GetActiveScene().name}] {what}");
    }

    static string GreyedLevels()
    {
        // A level counts as greyed out when its Image has raycastTarget off; levels 1 to 5 are the
        // ones Scenes builds.
        return string.Join(", ", Enumerable.Range(1, 5).Where(i => !Scenes.Find<Image>("Level" + i).raycastTarget).Select(i => "level " + i));
    }

    static string Text(string name)
    {
        return GameObject.Find(name).GetComponentInChildren<Text>().text;
    }

    static void Hold(KeyCode key, float seconds)
    {
        Host.SetKey(key, true);
        Scenes.Run(seconds, Physics);
        Host.SetKey(key, false);
        // One frame with the key up, so GetKeyUp is seen before the next step.
        Scenes.Run(Scenes.Frame, Physics);
    }

    // Holds the right arrow until the condition holds, for 20 s at most
    static void Walk(Func<bool> until)
    {
        Host.SetKey(KeyCode.RightArrow, true);
        RunUntil(until);
        Host.SetKey(KeyCode.RightArrow, false);
    }

    // What the physics engine does in a flat level: gravity and friction on the player
    // with the ground at y 0, and contacts where two colliders meet along x
    static void Physics()
    {
        Level_Controller level = Level_Controller.GetCurrentLevel();
        if (level == null)
        {
            return;
        }

        Rigidbody2D body = level.player.GetComponentInChildren<Rigidbody2D>();
        // In the air (above y 0 or still rising), gravity is added to velocity; at 1/60 s with
        // scale 1, velocity.y drops by about 0.16 per frame, and Host.Step turns velocity into
        // movement.
        if (body.position.y > 0 || body.velocity.y > 0)
        {
            body.velocity = body.velocity + new Vector2(0, -9.81f * body.gravityScale * Time.deltaTime);
        }
        else
        {
            // Only the frame on which it reaches the ground while moving down reports a collision
            // with Ground; after that velocity.y is 0, so landing is reported once.
            if (body.velocity.y < 0)
            {
                Host.Collide(body.gameObject, GameObject.Find("Ground"));
            }

            // On the ground, friction slows the player when nothing drives it
            body.position = new Vector2(body.position.x, 0);
            // With nothing driving it, x speed falls to 0.8 of its value each frame: after 30
            // frames about 0.0012 of it remains.
            body.velocity = new Vector2(body.velocity.x * 0.8f, 0);
        }

        // Checkpoint and EnemyEntrance are found by name because Scenes gives them no tag; nulls
        // are dropped for scenes that lack them.
        IEnumerable<GameObject> others = new[] { "Collectible", "Enemy", "Enemy_Attack", "Wall_Destroyable" }.SelectMany(GameObject.FindGameObjectsWithTag)
            .Concat(new[] { GameObject.Find("Checkpoint"), GameObject.Find("EnemyEntrance") }.Where(go => go != null));
        Contacts(body.gameObject, others.ToList(), false);
        // The melee attack is tested only against enemies and breakable walls, always as a
        // trigger; when Find gives null, Contacts only clears that object's pairs.
        Contacts(GameObject.Find("MeleeAttack"), others.Where(go => go.tag == "Enemy" || go.tag == "Wall_Destroyable").ToList(), true);
    }

    static void Contacts(GameObject self, List<GameObject> others, bool isTrigger)
    {
        foreach (GameObject other in others)
        {
            Collider2D collider = other.GetComponent<Collider2D>();
            // Only x distance counts and y is ignored: a player at 1.3 and a coin at 2 are 0.7
            // apart, so they touch.
            if (self == null || !collider.enabled || Math.Abs(self.transform.position.x - other.transform.position.x) > 0.75f)
            {
                s_touching.Remove((self, other));
            }
            else if (s_touching.Add((self, other)))
            {
                // Collectibles and untagged objects get trigger contacts; enemies, enemy attacks
                // and breakable walls get collisions.
                if (isTrigger || other.tag == "Collectible" || other.tag == "Untagged")
                {
                    Host.Touch(self, other);
                }
                else
                {
                    Host.Collide(self, other);
                }
            }
        }
    }
}
