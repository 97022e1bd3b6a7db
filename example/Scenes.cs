/*
 * Builds every scene by name when it loads. Boot resets Host and points SceneManager.sceneLoaded
 * at Build, so each load, whether started by a game script or by Load, ends with Build creating
 * that scene's objects. Build switches on the name, and any name not matched is treated as a level
 * numbered by its place in Levels. Level first makes its templates and takes them out of the
 * running scene with Host.Prefab, then adds the player, the UI, the camera and the course, laid
 * out along x at y 0. Put, Ui and Child create objects and parent them, and the small factories
 * add tags and wiring.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/*
    Builds each scene in code, as Unity loads it from its scene file: just the objects
    that the scene's scripts look up or are handed, with the values a designer would
    set in the inspector. The example and the tests play through these same scenes.
*/
public static class Scenes
{
    public const string Startup = "Scene_Startup";
    /// <summary>
    /// Run rounds seconds / Frame to a frame count: 0.5 s gives 30 frames and 2 * Frame gives 2.
    /// </summary>
    public const float Frame = 1f / 60;

    /// <summary>
    /// The index gives the level number: "Scene_Level2" is at index 1, so its levelID is 2.
    /// </summary>
    public static readonly string[] Levels = { "Scene_Level1_OneLightTutorial", "Scene_Level2", "Scene_Level3", "Scene_Level4_Blight", "Scene_Level5" };
    /// <summary>
    /// Single shared instances, so a badge's state can be read by comparing references.
    /// </summary>
    public static readonly Sprite BadgeLocked = new Sprite { name = "BadgeLocked" };
    public static readonly Sprite BadgeUnlocked = new Sprite { name = "BadgeUnlocked" };

    // Starts the engine afresh on the save in that folder, from the first scene
    public static void Boot(string saveFolder)
    {
        Host.Reset();
        // Set before the first load so that the startup scene's scripts can read the save folder.
        Application.persistentDataPath = saveFolder;
        // Assigned after Host.Reset, because Reset clears sceneLoaded.
        SceneManager.sceneLoaded = scene => Build(scene.name);
        Load(Startup);
    }

    // Loads a scene as the game does, and runs its first frame
    public static void Load(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        // The first frame ends with the queued load and Build; the second runs Awake, Start and a
        // first Update for the new objects.
        Run(2 * Frame);
    }

    public static void Run(float seconds, Action eachFrame = null)
    {
        // Stops early once the game has quit; Math.Round prevents float error from dropping a
        // frame, since 1.5 s gives 90 frames.
        for (int frame = 0; frame < Math.Round(seconds / Frame) && !Host.HasQuit; frame++)
        {
            Host.Step(Frame);
            // The hook runs after the whole step, including any scene load at the step's end.
            eachFrame?.Invoke();
        }
    }

    public static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static void Build(string sceneName)
    {
        switch (sceneName)
        {
            case Startup:
                new GameObject("Game_Controller", typeof(Game_Controller));
                var startup = Put("Startup_Controller", 0, typeof(Startup_Controller)).GetComponent<Startup_Controller>();
                startup.torvotixSplash = Put("TorvotixSplash", 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
                startup.guildhallSplash = Put("GuildhallSplash", 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
                // A linear fade from 0 at time 0 to 1 at time 1.
                startup.fadeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
                break;
            case "Scene_MainMenu":
                MenuScene();
                new GameObject("Button_Quit", typeof(Button_Quit));
                break;
            case "Scene_LevelSelect":
                MenuScene();
                new GameObject("LevelSelect_Controller", typeof(LevelSelect_Controller));
                // Each LevelN gets its children in order: EnemyBadge, TimeBadge, CollectibleBadge
                // and HighScore at index 3. LevelNImage stays a separate root.
                for (int i = 1; i <= 5; i++)
                {
                    GameObject level = Ui("Level" + i, typeof(Image));
                    Badge("EnemyBadge", level);
                    Badge("TimeBadge", level);
                    Badge("CollectibleBadge", level);
                    Child(level, Ui("HighScore", typeof(Text)));
                    Ui("Level" + i + "Image", typeof(Image));
                }
                break;
            case "Scene_LevelComplete":
                MenuScene();
                new GameObject("LevelComplete_Controller", typeof(LevelComplete_Controller));
                foreach (string badge in new[] { "EnemiesBadge", "CollectiblesBadge", "TimeBadge" })
                {
                    // Each badge is a root with a Text child, which Program finds with
                    // GetComponentInChildren.
                    Child(Badge(badge, null), Ui("Text", typeof(Text)));
                }
                Ui("Score", typeof(Text));
                break;
            case "Scene_Credits":
                // Credits makes its own SceneChanger without MenuScene, so it has no fade quad.
                new GameObject("SceneChanger", typeof(Generic_SceneChanger));
                Ui("Credits_Scroll", typeof(Text), typeof(Credits_Scroll));
                new GameObject("Credits_ResetProgress", typeof(Credits_ResetProgress));
                break;
            default:
                // An unknown name has IndexOf -1, which gives levelID 0.
                Level(Array.IndexOf(Levels, sceneName) + 1);
                break;
        }
    }

    // The fade quad, and the scene changer that the menu's buttons call
    static void MenuScene()
    {
        Ui("FadeQuad", typeof(Image), typeof(UI_Fader)).GetComponent<UI_Fader>().fadeLength = 1;
        new GameObject("SceneChanger", typeof(Generic_SceneChanger));
    }

    static void Level(int levelID)
    {
        // One half-second clip shared by every sound field in the level.
        AudioClip sound = new AudioClip(0.5f);

        // Prefabs
        GameObject playerBullet = Bullet("PlayerBullet", "Player_Attack", "Enemy", "Wall", "Wall_Destroyable");
        GameObject enemyBullet = Bullet("EnemyBullet", "Enemy_Attack", "Player", "Wall");
        GameObject floatingScore = Put("FloatingScore", 0, typeof(FloatingScore_Script), typeof(Generic_DieAfterTime));
        floatingScore.GetComponent<FloatingScore_Script>().scoreText = Child(floatingScore, Ui("ScoreText", typeof(Text))).GetComponent<Text>();
        // Removed only after its Text child is attached; the child goes out of the scene with its
        // root.
        Host.Prefab(floatingScore);
        GameObject reward = Host.Prefab(Put("Reward", 0, typeof(Collectible_Reward)));
        reward.GetComponent<Collectible_Reward>().curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 2));
        // This melee enemy at x 0 is the spawner's template; the live one is made at x 8 further
        // down.
        GameObject meleeEnemy = Host.Prefab(MeleeEnemy(0, sound));
        GameObject rangedEnemy = Host.Prefab(RangedEnemy(0, sound, enemyBullet));

        var level = new GameObject("Level_Controller", typeof(Level_Controller)).GetComponent<Level_Controller>();
        level.levelID = levelID;
        // Matches the Checkpoint placed at x 10.
        level.checkpointPosition = new Vector2(10, 0);
        level.targetTime = 30;

        // The player: Smith and Dozer under the physics object, which is what moves
        var player = Put("Player", 0, typeof(Player_Controller), typeof(Generic_Health), typeof(AudioSource)).GetComponent<Player_Controller>();
        // The Rigidbody2D and the Player tag sit on PlayerPhysics, which the camera follows and
        // which Program moves and reads.
        GameObject physics = Child(player.gameObject, Put("PlayerPhysics", 0, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Player_PhysicsHandler)));
        physics.tag = "Player";
        physics.GetComponent<Player_PhysicsHandler>().player = player;
        GameObject smith = Child(physics, Put("Smith", 0, typeof(SpriteRenderer), typeof(Animator)));
        // The gun sits 0.5 ahead of the player, rotated -90 about z.
        GameObject gun = Child(smith, Put("Gun", 0.5f, typeof(Player_Gun)));
        gun.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
        gun.GetComponent<Player_Gun>().projectile = playerBullet;
        gun.GetComponent<Player_Gun>().bulletSpeed = 500;
        // Smith starts inactive and Dozer active, so MeleeAttack under Dozer is the attack that
        // Program's Physics finds at first.
        smith.SetActive(false);
        GameObject dozer = Child(physics, Put("Dozer", 0, typeof(SpriteRenderer), typeof(Animator)));
        // MeleeAttack sits 0.8 ahead of the player, so it reaches an enemy before the player's own
        // 0.75 contact distance does.
        GameObject melee = Child(dozer, Put("MeleeAttack", 0.8f, typeof(BoxCollider2D), typeof(Player_MeleeAttack)));
        melee.tag = "Player_Attack";
        melee.GetComponent<Player_MeleeAttack>().hitEffect = Effect("HitEffect");
        Child(physics, Put("SwapEffect", 0, typeof(Animator)));
        player.horizontalMovementVelocity = 3;
        player.Sfx_Swap = player.Sfx_Dozer_Jump = player.Sfx_Smith_Jump = player.Sfx_Dozer_Attack = player.Sfx_Smith_Attack = sound;
        player.floatingScore = floatingScore;
        player.dustParticle = Effect("Dust");
        player.spawnOnDeath = new[] { Effect("Gore") };
        level.player = player;

        // The UI
        Ui("DamageEffect", typeof(Image));
        player.healthBarTransform = (RectTransform)Ui("HealthBar").transform;
        Child(player.healthBarTransform.gameObject, Ui("HealthBarInner"));
        player.sliderReference = Ui("Joystick", typeof(Slider), typeof(Joystick_Controller)).GetComponent<Slider>();
        // 0.5 is the centre position that Program moves away from and back to.
        player.sliderReference.value = 0.5f;
        level.score = Ui("Score", typeof(Text)).GetComponent<Text>();
        level.fader = Ui("FadeQuad", typeof(Image), typeof(UI_Fader)).GetComponent<UI_Fader>();
        level.fader.fadeLength = 1;
        GameObject pauseButton = Ui("PauseButton", typeof(Generic_CanPause), typeof(Generic_ObjectToggler));
        // The pause panel starts hidden under its button.
        Child(pauseButton, Ui("PausePanel")).SetActive(false);

        // The camera and the background
        GameObject camera = Put("Camera", 0, typeof(Camera), typeof(Camera_FollowGameObject));
        // z -10 stays fixed, since the follow script keeps the camera's own z.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.GetComponent<Camera_FollowGameObject>().target = physics;
        Put("ParallaxReferencePoint", 0);
        Put("Background", 0, typeof(Generic_Parallax)).GetComponent<Generic_Parallax>().parallaxFactor = 0.5f;

        // The level, left to right
        Collectible("Coin", 2, typeof(Collectible_Collect)).GetComponent<Collectible_Collect>().scoreValue = 100;
        Collectible("HealthPickup", 4, typeof(Collectible_Health)).GetComponent<Collectible_Health>().scoreValue = 50;
        MeleeEnemy(8, sound);
        Put("Checkpoint", 10, typeof(BoxCollider2D), typeof(Checkpoint));
        GameObject wall = Put("BreakableWall", 12, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(AudioSource), typeof(WallBreakable_Controller));
        wall.tag = "Wall_Destroyable";
        wall.GetComponent<WallBreakable_Controller>().spawnOnDestroy = new[] { Effect("Debris"), Effect("Debris") };
        wall.GetComponent<WallBreakable_Controller>().playOnDestroy = sound;
        var goal = Collectible("Goal", 16, typeof(Animator), typeof(Collectible_Goal)).GetComponent<Collectible_Goal>();
        goal.scoreValue = 1000;
        goal.reward = reward;
        level.goal = goal;
        var entrance = Put("EnemyEntrance", 20, typeof(BoxCollider2D), typeof(TriggerEnemyEntrance)).GetComponent<TriggerEnemyEntrance>();
        entrance.enemy = rangedEnemy;
        entrance.amount = 2;
        entrance.mirrorFacingDirection = true;
        entrance.SpawnPoint = Put("EntranceSpawnPoint", 26);
        entrance.initialPush = new Vector2(-100, 0);
        entrance.inBetweenSpawnDelay = 0.5f;
        // Three angle offsets to go with nOfBullets of 3.
        entrance.angleOffset = new System.Collections.Generic.List<float> { -30, 0, 30 };
        entrance.nOfBullets = 3;
        RangedEnemy(24, sound, enemyBullet);
        var spawner = Put("Spawner", 30, typeof(Generic_Spawner)).GetComponent<Generic_Spawner>();
        spawner.objectReference = meleeEnemy;
        spawner.delayBetweenSpawns = 10;
        // Ground and Killbox both sit at the origin; Program's Physics finds Ground by name to
        // report landings.
        Put("Ground", 0, typeof(BoxCollider2D)).tag = "Wall";
        Put("Killbox", 0, typeof(BoxCollider2D)).tag = "Killbox";
    }

    static GameObject MeleeEnemy(float x, AudioClip sound)
    {
        GameObject enemy = Enemy("MeleeEnemy", x, sound, typeof(CapsuleCollider2D), typeof(Enemy_MeleeController));
        var controller = enemy.GetComponent<Enemy_MeleeController>();
        controller.walkingSpeed = 1;
        controller.deathEffect = Effect("DeathEffect");
        controller.objectsToSpawnOnDeath = new[] { Effect("Debris") };
        controller.Sfx_Enemy_Damaged = controller.Sfx_Enemy_Death = sound;
        return enemy;
    }

    static GameObject RangedEnemy(float x, AudioClip sound, GameObject bullet)
    {
        GameObject enemy = Enemy("RangedEnemy", x, sound, typeof(BoxCollider2D), typeof(Enemy_RangedController));
        var controller = enemy.GetComponent<Enemy_RangedController>();
        // The gun is 0.5 to the left of the enemy, rotated 90 about z.
        controller.gun = Child(enemy, Put("Gun", x - 0.5f, typeof(Enemy_Gun))).GetComponent<Enemy_Gun>();
        controller.gun.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
        controller.gun.projectiles = new Enemy_Gun.ProjectileDefinition[3];
        for (int i = 0; i < 3; i++)
        {
            // i - 1 runs -1, 0, 1, so the three shots go at -20, 0 and 20 degrees.
            controller.gun.projectiles[i] = new Enemy_Gun.ProjectileDefinition { projectile = bullet, angleOffset = 20 * (i - 1), projectileSpeed = 300 };
        }
        controller.deathEffect = Effect("DeathEffect");
        controller.objectsToSpawnOnDeath = new[] { Effect("Debris") };
        controller.Sfx_Enemy_Shoot = controller.Sfx_Enemy_Damaged = controller.Sfx_Enemy_Death = sound;
        return enemy;
    }

    // An enemy: child 0 its sprite
    static GameObject Enemy(string name, float x, AudioClip sound, Type collider, Type controller)
    {
        // With a Rigidbody2D, Host.Step moves the enemy by its velocity each frame, and
        // Host.Collide reports that velocity.
        GameObject enemy = Put(name, x, typeof(Rigidbody2D), collider, typeof(AudioSource), typeof(Generic_Health), controller);
        enemy.tag = "Enemy";
        Child(enemy, Put("Sprite", x, typeof(SpriteRenderer)));
        return enemy;
    }

    static GameObject Collectible(string name, float x, params Type[] components)
    {
        // The caller's components come first, then renderer, collider and audio; the 0.3 s clip
        // keeps isPlaying true for 0.3 s of unscaled time after play.
        GameObject collectible = Put(name, x, components.Concat(new[] { typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(AudioSource) }).ToArray());
        collectible.tag = "Collectible";
        collectible.GetComponent<AudioSource>().clip = new AudioClip(0.3f);
        return collectible;
    }

    static GameObject Bullet(string name, string tag, params string[] collidesWith)
    {
        GameObject bullet = Put(name, 0, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Generic_DieAfterTime), typeof(Generic_DieOnCollide));
        bullet.tag = tag;
        // The tags this bullet is given to react to.
        bullet.GetComponent<Generic_DieOnCollide>().collidesWith = collidesWith;
        return Host.Prefab(bullet);
    }

    static GameObject Effect(string name)
    {
        // Effect templates get a body, so they can be given velocity, and a timed death.
        return Host.Prefab(Put(name, 0, typeof(Rigidbody2D), typeof(Generic_DieAfterTime)));
    }

    static GameObject Badge(string name, GameObject parent)
    {
        GameObject badge = Ui(name, typeof(Image), typeof(Generic_SwapImage));
        badge.GetComponent<Generic_SwapImage>().locked = BadgeLocked;
        badge.GetComponent<Generic_SwapImage>().unlocked = BadgeUnlocked;
        // With no parent the badge stays a root, as on the completion screen.
        return parent != null ? Child(parent, badge) : badge;
    }

    static GameObject Ui(string name, params Type[] components)
    {
        // RectTransform is put first in the component list, ahead of the caller's types.
        return new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
    }

    static GameObject Put(string name, float x, params Type[] components)
    {
        var go = new GameObject(name, components);
        // Everything is placed at y 0 and z 0; only x varies.
        go.transform.position = new Vector3(x, 0, 0);
        return go;
    }

    static GameObject Child(GameObject parent, GameObject child)
    {
        child.transform.parent = parent.transform;
        return child;
    }
}
