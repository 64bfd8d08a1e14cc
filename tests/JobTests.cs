// One test a job of JOBS.md, played through the example's scenes and input as a player would,
// with the rules that each job rests on.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new instance of this class, so the constructor below runs before every test.
/// The assembly attribute above runs the tests one after another, because they all change the same
/// static state: Engine, Menu.GamePaused, Application.persistentDataPath and the console writer.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Collects everything the game writes to the console, so a test can check for a message such
    /// as "Save file not found".
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Reads and writes the save file under Application.persistentDataPath, which the constructor
    /// points at a new directory for each test.
    /// </summary>
    readonly DataSaver saver = new DataSaver();

    public JobTests()
    {
        Engine.Reset();
        Engine.BuildScene = Scenes.Build;
        // GamePaused is static, so a test that ended paused would otherwise leave the next test
        // paused.
        Menu.GamePaused = false;
        // Each test gets a new empty temp directory, so no save file exists at the start;
        // ContinueLoadsTheSaveAndStaysWithoutOne depends on that.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        // Sends console output to the log field so the test can read it afterwards.
        System.Console.SetOut(log);
    }

    /// <summary>
    /// The player is looked up again on every access, so after a scene change it returns the new
    /// scene's player, not one from the old scene.
    /// </summary>
    static PlayerMovement Player => Object.FindObjectOfType<PlayerMovement>();
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// The tag must exist in the active scene, because the lookup result is used directly with no
    /// check.
    /// </summary>
    static T Find<T>(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
    /// <summary>
    /// Trigger counts are kept in Animator.Values. A trigger that never fired has no key and counts
    /// as 0, so a test can assert that something did not happen.
    /// </summary>
    static int Count(Animator animator, string trigger) => animator.Values.TryGetValue(trigger, out var n) ? (int)n : 0;

    /// <summary>
    /// Passes each line to Program.Play one at a time, in the order given; for example, "right 0.5"
    /// runs before "wait 1".
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (var line in lines) Program.Play(line);
    }

    /// <summary>
    /// Follows the scene load with a plain wait command, so the caller's next step acts on the
    /// loaded scene.
    /// </summary>
    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Run("wait");
    }

    /// <summary>Continues a saved game from the main menu, with the player at x.</summary>
    void Begin(string scene, float x, int health = 300, int sword = 0)
    {
        // Saves with loaded false and start true; start true makes PlayGame continue into the
        // saved scene instead of the opening cut scene. The y value is the floor height that
        // AssertAt expects.
        saver.SavePlayer(health, sword, scene, x, -9.28f, false, true);
        Load("MainMenu");
        Run("PlayGame");
    }

    /// <summary>
    /// Besides x, checks y against the floor height -9.28, so each call also confirms the player is
    /// standing on the ground.
    /// </summary>
    static void AssertAt(float x)
    {
        Assert.Equal(x, Player.transform.position.x, 0.01f);
        Assert.Equal(-9.28f, Player.transform.position.y, 0.01f);
    }

    [Fact]
    public void NewGamePlaysTheCutSceneThenForest()
    {
        Load("MainMenu");
        Run("ResetData");
        var save = saver.LoadPlayer();
        Assert.Equal((300, 0, "Forest", -105.25f, -9.28f, false, false), (save.health, save.sword, save.scene, save.x, save.y, save.loaded, save.start));
        // The cut scene is still showing at 75.9 s and Forest is loaded by 76.1 s, so the switch
        // happens in that 0.2 s window.
        Run("PlayGame", "wait 75.9");
        Assert.Equal("InitCutScene", Scene);
        Assert.True(saver.LoadPlayer().start);
        Run("wait 0.2");
        Assert.Equal("Forest", Scene);
        AssertAt(-105.25f);
        // Both bars start from the reset save: a health value of 300 and a sword value of 0.
        Assert.Equal((300f, 0f), (Player.healthbar.slider.value, Player.swordbar.slider.value));
        Run("Escape");
        Assert.True(Menu.GamePaused);
        Run("Escape");
        Assert.False(Menu.GamePaused);
    }

    /// <summary>
    /// With no save file, PlayGame logs the message and stays on MainMenu without throwing. Once a
    /// save exists, the same button loads it and sets the loaded flag.
    /// </summary>
    [Fact]
    public void ContinueLoadsTheSaveAndStaysWithoutOne()
    {
        Load("MainMenu");
        Run("PlayGame");
        Assert.Contains("Save file not found", log.ToString());
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Equal("MainMenu", Scene);
        saver.SavePlayer(120, 3, "Castle", 2, -9.28f, false, true);
        Run("PlayGame", "wait 0.5");
        Assert.Equal("Castle", Scene);
        AssertAt(2);
        // The sword bar shows the sword count, so 3 points gives a slider value of 3.
        Assert.Equal((120, 3, 3f), (Player.currentHealth, Player.sword, Player.swordbar.slider.value));
        Assert.True(saver.LoadPlayer().loaded);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Load("MainMenu");
        Run("Quit");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void SettingsSetQualityAndFullScreen()
    {
        Load("MainMenu");
        Run("SetQuality 2", "SetFullscreen true");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.True(Screen.fullScreen);
    }

    /// <summary>
    /// At x -88 the Shield enemy is in reach after 1.5 s. While paused, time scale and volume are
    /// 0, and movement, attack and jump input change nothing. After resuming, 1.1 s is enough for
    /// the enemy to deal damage.
    /// </summary>
    [Fact]
    public void PauseFreezesEnemiesAndKeysUntilResumed()
    {
        Begin("Forest", -88);
        Run("wait 1.5", "Escape");
        var (health, enemyX) = (Player.currentHealth, Find<Transform>("Shield").position.x);
        Assert.True(Object.FindObjectOfType<Menu>().pauseUI.activeSelf);
        Assert.Equal((0f, 0f), (Time.timeScale, AudioListener.volume));
        Run("left Fire1 2", "Jump");
        Assert.Equal((health, enemyX), (Player.currentHealth, Find<Transform>("Shield").position.x));
        AssertAt(-88);
        Assert.Equal(0, Count(Player.animation, "Attack") + Count(Player.animation, "Jump"));
        Run("Escape", "wait 1.1");
        Assert.False(Object.FindObjectOfType<Menu>().pauseUI.activeSelf || Menu.GamePaused);
        Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
        Assert.True(Player.currentHealth < health);
    }

    [Fact]
    public void SaveKeepsLoadedAndStart()
    {
        // Save writes the current health, sword count, scene and x, and keeps both loaded and
        // start true.
        Begin("Forest", -100, 250, 2);
        Run("left 0.5", "wait 1", "Save");
        var save = saver.LoadPlayer();
        Assert.Equal((250, 2, "Forest", Player.transform.position.x, true), (save.health, save.sword, save.scene, save.x, save.loaded && save.start));
    }

    [Fact]
    public void SaveAndQuitClearsLoadedThenEnds()
    {
        // QuitGame also saves the position, but it writes loaded as false and leaves start true.
        Begin("Forest", -100, 250, 2);
        Run("right 0.5", "wait 1", "QuitGame");
        var save = saver.LoadPlayer();
        Assert.Equal((Player.transform.position.x, false, true), (save.x, save.loaded, save.start));
        Assert.True(Application.quitting);
    }

    /// <summary>
    /// LoadData moves the player back to the saved x only when the save is for the current scene. A
    /// save for Castle leaves the player in Forest where they are.
    /// </summary>
    [Fact]
    public void LoadDataMovesToTheSaveOfThisSceneOnly()
    {
        Begin("Forest", -100);
        Run("left 1", "wait 1", "LoadData");
        AssertAt(-100);
        saver.SavePlayer(300, 0, "Castle", 3, -9.28f, true, true);
        Run("LoadData");
        AssertAt(-100);
    }

    /// <summary>
    /// While running, the body settles at one fifth of speed (speed 10 gives 2, within 0.1), but
    /// the animator is given the full speed. Turning left makes localScale.x negative. The grass
    /// footstep sound plays 2 or 3 times in 1.2 s of running and not at all while standing still.
    /// </summary>
    [Fact]
    public void RunEasesToSpeedAndTurns()
    {
        Begin("Forest", -100);
        Run("right 0.5");
        var body = Player.GetComponent<Rigidbody2D>();
        Assert.Equal(Player.speed * 0.2f, body.velocity.x, 0.1f);
        Assert.Equal(Player.speed, Player.animation.Values["Speed"]);
        AudioSource.Played.Clear();
        Run("left 1.2");
        Assert.Equal(-Player.speed * 0.2f, body.velocity.x, 0.1f);
        Assert.True(Player.transform.localScale.x < 0);
        Assert.InRange(AudioSource.Played.Count(n => n == "KalRunGrass"), 2, 3);
        AudioSource.Played.Clear();
        Run("wait 1.2");
        Assert.DoesNotContain("KalRunGrass", AudioSource.Played);
    }

    /// <summary>
    /// A jump from the floor rises above -8.5 within 0.2 s. A second press in the air adds no Jump
    /// trigger. After 2 s the player is back on the floor at the same x.
    /// </summary>
    [Fact]
    public void JumpOnlyFromTheFloor()
    {
        Begin("Forest", -100);
        Run("Jump", "wait 0.2");
        Assert.True(Player.transform.position.y > -8.5f);
        Run("Jump");
        Assert.Equal(1, Count(Player.animation, "Jump"));
        Run("wait 2");
        AssertAt(-100);
    }

    /// <summary>
    /// Two presses at the same moment land one hit and give one sword point. Presses 0.5 s apart
    /// each land a hit, so three hits bring the sword count to 3 and kill the Shield enemy.
    /// </summary>
    [Fact]
    public void SwordAttackHitsOncePerHalfSecond()
    {
        Begin("Forest", -83);
        var enemy = Find<EnemyController>("Shield");
        Run("wait 0.5", "Fire1", "Fire1");
        Assert.Equal((1, 1f, 1), (Player.sword, Player.swordbar.slider.value, Count(enemy.animation, "Hit")));
        Run("wait 0.5", "Fire1", "wait 0.5", "Fire1");
        Assert.Equal(3, Player.sword);
        Assert.Equal(true, enemy.animation.Values["Dead"]);
    }

    /// <summary>
    /// Fire2 does nothing with 4 points. One Fire1 hit raises the count to 5, and then Fire2 spends
    /// all five and kills the enemy.
    /// </summary>
    [Fact]
    public void SpecialAttackNeedsFiveSword()
    {
        Begin("Forest", -83, sword: 4);
        var enemy = Find<EnemyController>("Shield");
        Run("wait 0.5", "Fire2");
        Assert.Equal((4, 0), (Player.sword, Count(enemy.animation, "Hit")));
        Run("Fire1", "Fire2");
        Assert.Equal((0, 0f), (Player.sword, Player.swordbar.slider.value));
        Assert.Equal(true, enemy.animation.Values["Dead"]);
    }

    /// <summary>
    /// Damage of 100 takes health from 300 to 200. Another 200 reaches 0, which triggers death,
    /// stops physics and starts the Finish animator's Load. Paused time does not count: 2.9 s
    /// unpaused still shows Castle, and 3.1 s shows DeathScreen.
    /// </summary>
    [Fact]
    public void PlayerDiesIntoTheDeathScreenAfterThreeSeconds()
    {
        Begin("Castle", 0);
        Player.TakeDamage(100);
        Assert.Equal((200, 200f, 1), (Player.currentHealth, Player.healthbar.slider.value, Count(Player.animation, "Hit")));
        Assert.Contains("KalHit", AudioSource.Played);
        Player.TakeDamage(200);
        Assert.Equal(1, Count(Player.animation, "Death"));
        Assert.False(Player.GetComponent<Rigidbody2D>().simulated);
        Assert.Equal(1, Count(Find<Animator>("Finish"), "Load"));
        Run("Escape", "wait 5", "Escape", "wait 2.9");
        Assert.Equal("Castle", Scene);
        Run("wait 0.2");
        Assert.Equal("DeathScreen", Scene);
    }

    /// <summary>
    /// Return loads the saved scene with the saved x and health.
    /// </summary>
    [Fact]
    public void DeathScreenReturnsToTheSavedPlace()
    {
        saver.SavePlayer(200, 1, "Castle", 3, -9.28f, true, true);
        Load("DeathScreen");
        Run("Return");
        Assert.Equal("Castle", Scene);
        AssertAt(3);
        Assert.Equal(200, Player.currentHealth);
    }

    /// <summary>
    /// From 250 health, the potion adds 100 for 350, going past 300. The slider still shows 300,
    /// and the potion object is removed.
    /// </summary>
    [Fact]
    public void PotionHealsWithoutCapAndGoes()
    {
        Begin("Forest", -107, 250);
        Run("left 1");
        Assert.Equal((350, 300f), (Player.currentHealth, Player.healthbar.slider.value));
        Assert.Null(GameObject.FindGameObjectWithTag("Heal"));
    }

    /// <summary>
    /// The feet collider does not set off the exit, but walking in with the body does. The save
    /// keeps the scene being left ("Forest") and an x near the exit, and health and sword carry
    /// into Snow_Forest.
    /// </summary>
    [Fact]
    public void SceneExitSavesThenLoadsForTheSolidColliderOnly()
    {
        Begin("Forest", -62, 200, 2);
        Object.FindObjectOfType<SceneLoader>().OnTriggerEnter2D(Player.feet);
        Run("wait 0.1");
        Assert.Equal("Forest", Scene);
        Run("right 1");
        Assert.Equal("Snow_Forest", Scene);
        var save = saver.LoadPlayer();
        Assert.Equal(("Forest", 200, 2), (save.scene, save.health, save.sword));
        Assert.InRange(save.x, -61.5f, -60);
        Assert.Equal((200, 2), (Player.currentHealth, Player.sword));
    }

    /// <summary>
    /// At -90.5 the enemy stays asleep. After a short step right it wakes once, stops 1 to 1.6
    /// units from the player and stays put, and within 2 s deals 100 to 200 damage.
    /// </summary>
    [Fact]
    public void EnemyWakesChasesStopsAndHits()
    {
        Begin("Forest", -90.5f);
        var enemy = Find<EnemyController>("Shield");
        Run("wait 0.5");
        Assert.Equal(0, Count(enemy.animation, "Reborn"));
        Run("right 0.2", "wait 2.5");
        Assert.Equal((1, true), (Count(enemy.animation, "Reborn"), enemy.animation.Values["InRange"]));
        var x = enemy.transform.position.x;
        Assert.InRange(x - Player.transform.position.x, 1, 1.6f);
        Run("wait 2");
        Assert.Equal(x, enemy.transform.position.x);
        Assert.InRange(Player.currentHealth, 100, 200);
        Assert.Contains("SkeletonSword", AudioSource.Played);
        Assert.Contains("SkeletonReborn", AudioSource.Played);
    }

    /// <summary>
    /// From x -6, the ghost moves both down and sideways toward the player within 2 s. A negative x
    /// scale shows it facing the player.
    /// </summary>
    [Fact]
    public void GhostChasesOnBothAxesFacingThePlayer()
    {
        Begin("Castle", -6);
        var ghost = Find<Transform>("Ghost");
        Run("wait 2");
        Assert.True(ghost.position.y < -8 && ghost.position.x > -10 && ghost.localScale.x < 0);
        Assert.Contains("SkeletonScythe", AudioSource.Played);
    }

    /// <summary>
    /// 150 damage kills the enemy and turns off its controller, collider and physics, so it no
    /// longer moves or deals damage.
    /// </summary>
    [Fact]
    public void DeadEnemyNoLongerChasesOrHits()
    {
        Begin("Forest", -88);
        var enemy = Find<EnemyController>("Shield");
        Run("wait 1");
        enemy.TakeDamage(150);
        Assert.Equal(true, enemy.animation.Values["Dead"]);
        Assert.Contains("SkeletonDeath", AudioSource.Played);
        Assert.False(enemy.enabled || enemy.GetComponent<CapsuleCollider2D>().enabled || enemy.GetComponent<Rigidbody2D>().simulated);
        var (health, x) = (Player.currentHealth, enemy.transform.position.x);
        Run("left 1", "wait 2");
        Assert.Equal((health, x), (Player.currentHealth, enemy.transform.position.x));
    }

    /// <summary>
    /// Skip(2) relies on the two enemies placed in the scene coming first. Each of the three clones
    /// owns its animator and attack trigger, so killing one leaves the others and the Mage enabled.
    /// </summary>
    [Fact]
    public void SpawnerClonesWorkingEnemies()
    {
        Begin("Forest", -100);
        Run("wait 0.2");
        var clones = Object.FindObjectsOfType<EnemyController>().Skip(2).ToList();
        Assert.Equal(3, clones.Count);
        foreach (var clone in clones)
        {
            Assert.InRange(clone.transform.position.x, -50, 300);
            Assert.Same(clone.gameObject, clone.animation.gameObject);
            Assert.Same(clone.transform, clone.attackTrigger.transform.parent);
        }
        clones[0].TakeDamage(150);
        Assert.False(clones[0].enabled);
        Assert.True(clones[1].enabled && Find<EnemyController>("Mage").enabled);
    }

    [Fact]
    public void SpikesHitEveryHalfSecond()
    {
        // At -95 the spikes remove 200 health over one second.
        Begin("Forest", -95);
        var health = Player.currentHealth;
        Run("wait 1");
        Assert.Equal(health - 200, Player.currentHealth);
    }

    [Fact]
    public void RockRollsPast252AndKillsOnce()
    {
        // The rock is not dynamic until the player passes x 252. Walking back into it brings
        // health to exactly 0, and the Death trigger fires only once.
        Begin("Snow_Forest", 251);
        var rock = Find<Rigidbody2D>("rockBall");
        Assert.NotEqual(RigidbodyType2D.Dynamic, rock.bodyType);
        Run("right 0.4", "wait 1.5");
        Assert.Equal(RigidbodyType2D.Dynamic, rock.bodyType);
        Run("left 1", "wait 1");
        Assert.Equal((0, 1), (Player.currentHealth, Count(Player.animation, "Death")));
    }

    [Fact]
    public void CastleDoorShowsTheDialogue()
    {
        // The dialogue shows while the player is near the door and hides after they walk away.
        Begin("Castle", 3);
        Run("right 1");
        Assert.True(Player.dialogue.activeSelf);
        Run("left 0.5");
        Assert.False(Player.dialogue.activeSelf);
    }

    [Fact]
    public void ParallaxFollowsTheCamera()
    {
        // The background's x follows half the camera's x, within 0.05.
        Begin("Forest", -100);
        Run("right 1", "wait 1");
        var background = Object.FindObjectOfType<ParallaxBackground>();
        Assert.Equal(background.cam.transform.position.x * 0.5f, background.transform.position.x, 0.05f);
    }

    [Fact]
    public void SaveFileReadsBackWhole()
    {
        // Every field reads back as written, and the file PlayerData.data is plain text starting
        // with "{".
        saver.SavePlayer(42, 7, "Castle", 1.5f, -2.25f, true, true);
        var save = saver.LoadPlayer();
        Assert.Equal((42, 7, "Castle", 1.5f, -2.25f, true, true), (save.health, save.sword, save.scene, save.x, save.y, save.loaded, save.start));
        Assert.StartsWith("{", File.ReadAllText(Application.persistentDataPath + "/PlayerData.data"));
    }

    [Fact]
    public void AudioManagerGivesEachSoundItsSource()
    {
        // Each sound gets its own source, with clip, volume and pitch copied onto it. Play records
        // the sound's name as the latest one played.
        Begin("Forest", -100);
        var sounds = Object.FindObjectOfType<AudioManager>().soundList;
        Assert.Equal(sounds.Length, sounds.Select(s => s.source).Distinct().Count());
        Assert.All(sounds, s => Assert.Equal((s.sound, s.volume, s.pitch), (s.source.clip, s.source.volume, s.source.pitch)));
        Object.FindObjectOfType<AudioManager>().Play("SkeletonMagic");
        Assert.Equal("SkeletonMagic", AudioSource.Played.Last());
    }
}
