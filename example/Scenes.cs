// The engine's part, done in code: each scene that the scripts load, laid out as the editor would,
// with the fields that the editor would set. The art is blank.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Objects take these numbers as their layer and masks take 1 &lt;&lt; layer, so PlayerLayer 6
    /// gives mask 64. Physics matches a collider when (mask &amp; 1 &lt;&lt; its layer) is not
    /// zero, so a mask and a layer must come from the same constant.
    /// </summary>
    public const int PlayerLayer = 6, FeetLayer = 7, FloorLayer = 8, EnemyLayer = 9;
    /// <summary>
    /// Level's floor is 2 high and centred at FloorTop - 1, so its top edge is -10. The y values
    /// below put bottoms on it: the player at -9.28 has half-height 0.72, and an enemy at -9.1 has
    /// half-height 0.9.
    /// </summary>
    public const float FloorTop = -10;

    static readonly string[] sounds =
    {
        "KalSwordSlash1", "KalSwordSlash2", "KalHit", "KalRunGrass", "SkeletonReborn", "SkeletonHit",
        "SkeletonDeath", "SkeletonSword", "SkeletonMagic", "SkeletonScythe", "SkeletonWalk", "SkeletonGhost",
    };

    /// <summary>
    /// Engine.Frame calls this right after the pending scene becomes active. A name with no case
    /// builds nothing, so only objects kept by DontDestroyOnLoad remain.
    /// </summary>
    public static void Build(string scene)
    {
        switch (scene)
        {
            case "MainMenu":
                MakeMenu();
                break;
            case "DeathScreen":
                Make("DeathScene", 0, 0).AddComponent<DeathScene>();
                break;
            case "Forest":
                Level(-105.25f);
                // With no Rigidbody2D the potion never moves. As a non-trigger collider it counts
                // as a solid that dynamic bodies are pushed out of.
                Solid(Make("Potion", -109, -9.75f, tag: "Heal"), 0.5f, 0.5f);
                var spikes = Make("Spikes", -95, -9.8f).AddComponent<SpikeController>();
                spikes.attackPoint = spikes.transform;
                spikes.attackRange = 0.5f;
                spikes.playerLayer = 1 << PlayerLayer;
                Enemy("Shield", -80, -9.1f);
                var spawner = Make("Spawner", 0, -9.1f).AddComponent<EnemySpawner>();
                spawner.enemy = Enemy("Mage", 20, -9.1f);
                spawner.maxEnemy = 3;
                var background = Make("Background", 0, 0);
                background.AddComponent<SpriteRenderer>();
                var parallax = background.AddComponent<ParallaxBackground>();
                // The MainCamera-tagged object is made inside Level, so this lookup only finds it
                // because Level ran earlier in this case.
                parallax.cam = GameObject.FindGameObjectWithTag("MainCamera");
                parallax.parallaxEffect = 0.5f;
                Exit(-60, "Snow_Forest");
                break;
            case "Snow_Forest":
                Level(235);
                Enemy("Mage", 220, -9.1f);
                var rock = Make("Rock", 249, -3, tag: "rockBall");
                // Kinematic keeps the rock from falling. Being neither dynamic nor a trigger, its
                // radius-1 circle is also a solid for the player.
                rock.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                rock.AddComponent<CircleCollider2D>().radius = 1;
                Exit(262, "Castle");
                break;
            case "Castle":
                Solid(Make("Door", 6, -9, tag: "Door"), 1, 2);
                var hero = Level(0);
                // Gravity scale 0 leaves the ghost at y -7 instead of dropping to the floor.
                Enemy("Ghost", -15, -7).GetComponent<Rigidbody2D>().gravityScale = 0;
                hero.dialogue = Make("Dialogue", 0, 0);
                hero.dialogue.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent when one is
    /// given. Without a parent they are world coordinates.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var made = new GameObject(name) { tag = tag, layer = layer };
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y);
        return made;
    }

    static BoxCollider2D Solid(BoxCollider2D collider, float width, float height)
    {
        collider.size = new Vector2(width, height);
        return collider;
    }

    static BoxCollider2D Solid(GameObject made, float width, float height) => Solid(made.AddComponent<BoxCollider2D>(), width, height);

    /// <summary>
    /// Level calls this too, so every scene but DeathScreen gets a Menu. The pause panel is a
    /// hidden child, so it stays inactive until something shows it.
    /// </summary>
    static void MakeMenu()
    {
        var menu = Make("Menu", 0, 0).AddComponent<Menu>();
        menu.pauseUI = Make("Panel", 0, 0, menu.transform);
        menu.pauseUI.SetActive(false);
    }

    /// <summary>What every level holds: floor, player, bars, sounds, pause menu, fade and camera.</summary>
    static PlayerMovement Level(float playerX)
    {
        // Centred at x 100 and 500 wide, the floor runs from -150 to 350, under every start and
        // exit used here (-105.25 to 262).
        Solid(Make("Floor", 100, FloorTop - 1, layer: FloorLayer), 500, 2);
        var player = Make("Player", playerX, -9.28f, tag: "Player", layer: PlayerLayer);
        var body = player.AddComponent<Rigidbody2D>();
        body.mass = 5;
        var move = player.AddComponent<PlayerMovement>();
        move.player = Solid(player, 0.8f, 1.44f);
        // The feet sit at the box's bottom edge, since -0.72 is half of 1.44. They are a
        // radius-0.2 trigger on their own layer.
        move.feet = Make("Feet", 0, -0.72f, player.transform, "Player", FeetLayer).AddComponent<CircleCollider2D>();
        move.feet.radius = 0.2f;
        move.feet.isTrigger = true;
        // Because it is a child, its x of 0.8 is mirrored while the player's localScale.x is
        // negative, which puts it on the other side.
        move.attackPoint = Make("AttackPoint", 0.8f, 0, player.transform).transform;
        move.animation = player.AddComponent<Animator>();
        move.floor = 1 << FloorLayer;
        move.enemyLayer = 1 << EnemyLayer;
        move.speed = 25;
        move.healthbar = Make("HealthBar", 0, 0).AddComponent<HealthBar>();
        move.healthbar.slider = move.healthbar.gameObject.AddComponent<Slider>();
        move.swordbar = Make("SwordBar", 0, 0).AddComponent<SwordBar>();
        move.swordbar.slider = move.swordbar.gameObject.AddComponent<Slider>();
        var audio = Make("AudioManager", 0, 0).AddComponent<AudioManager>();
        audio.soundList = Array.ConvertAll(sounds, n => new Sound { name = n, sound = new AudioClip { name = n }, volume = 1, pitch = 1 });
        MakeMenu();
        Make("Fade", 0, 0, tag: "Finish").AddComponent<Animator>();
        Make("Camera", 0, 0, player.transform, "MainCamera");
        return move;
    }

    static GameObject Enemy(string tag, float x, float y)
    {
        var enemy = Make(tag, x, y, tag: tag, layer: EnemyLayer);
        enemy.AddComponent<Rigidbody2D>();
        Solid(enemy.AddComponent<CapsuleCollider2D>(), 0.8f, 1.8f);
        var control = enemy.AddComponent<EnemyController>();
        control.animation = enemy.AddComponent<Animator>();
        control.attackPoint = Make("AttackPoint", -0.7f, 0, enemy.transform).transform;
        control.attackTrigger = Make("AttackTrigger", -0.7f, 0, enemy.transform).AddComponent<CircleCollider2D>();
        control.attackTrigger.isTrigger = true;
        control.attackTrigger.radius = 0.45f;
        control.playerLayer = 1 << PlayerLayer;
        return enemy;
    }

    static void Exit(float x, string scene)
    {
        var exit = Make("Exit", x, -8);
        // The 1 by 4 trigger around y -8 spans -10 to -6, so a player standing on the floor walks
        // into it.
        Solid(exit, 1, 4).isTrigger = true;
        exit.AddComponent<SceneLoader>().scene = scene;
    }
}
