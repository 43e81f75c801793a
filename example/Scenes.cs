// Unity's part: the display and the two scenes (0 the menu, 1 the game), built in code with the field values that the
// scripts read. Art and sound are blank placeholders; prefabs are kept under an inactive object, out of the scene.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The static fields hold the objects of the most recently built scene for Program to drive. Each
/// rebuild overwrites them, and prefabs points at the holder made by the latest BuildGame.
/// </summary>
public static class Scenes
{
    public static MainMenu menu;
    public static SceneChanger toMenu;
    public static SceneChanger retry;
    public static Spawner enemySpawner;
    public static Spawner pickupSpawner;
    private static GameObject prefabs;

    public static void Register()
    {
        // Three modes, with the current one starting at index 1, 1920x1080.
        Screen.resolutions = new[] { Mode(1280, 720), Mode(1920, 1080), Mode(2560, 1440) };
        Screen.currentResolution = Screen.resolutions[1];
        // SceneManager.LoadPending calls these by build index after destroying every root object
        // of the scene before.
        SceneManager.builders[0] = BuildMenu;
        SceneManager.builders[1] = BuildGame;
    }

    /// <summary>
    /// This inverts the stub camera's ScreenToWorldPoint, which maps the screen height to 10 world
    /// units. At 1920x1080 one unit is 108 pixels, so (3, 0) gives (1284, 540).
    /// </summary>
    public static Vector3 Mouse(float x, float y)
    {
        float unit = Screen.currentResolution.height / 10f;
        return new Vector3(Screen.currentResolution.width / 2f + x * unit, Screen.currentResolution.height / 2f + y * unit);
    }

    private static void BuildMenu()
    {
        Make<Camera>("Main Camera", "MainCamera");
        menu = Make<MainMenu>("Main Menu");
        menu.musicSlider = Make<Slider>("Music Slider");
        menu.soundsSlider = Make<Slider>("Sounds Slider");
        menu.resDropdown = Make<Dropdown>("Resolution Dropdown");
        menu.fullscreenToggle = Make<Toggle>("Fullscreen Toggle");
    }

    /// <summary>
    /// Engine.loading is set while this runs, so Awake is held back until every object and field
    /// below exists, whatever order they are set in.
    /// </summary>
    private static void BuildGame()
    {
        // Children of this inactive holder are inactive in the hierarchy, so the frame loop, tag
        // searches and Wake skip them. Instantiate gives each clone its own parent, so clones come
        // out active.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Make<Camera>("Main Camera", "MainCamera");
        Make<AudioSource>("Music", "Music");
        // Program.Volume finds this source and the Music one by their tags.
        Make<SoundManager>("Sound Manager", "Sounds").enemyDeathEffect = new AudioClip { name = "Enemy Death" };

        // The home has a collider but no Rigidbody2D, so the physics step never moves it, while
        // overlaps with it are still reported.
        Health home = Make<Health>("Home", "House");
        home.health = home.maxHealth = 50f;
        Body(home.gameObject, 1f, false);
        home.gameObject.AddComponent<Home>().heartImage = Make<Image>("Heart");

        Health health = Make<Health>("Player", "Player");
        health.health = health.maxHealth = 100f;
        health.healthRegen = 20f;
        health.healEffect = Make<ParticleSystem>("Heal Effect", parent: prefabs);
        Player player = health.gameObject.AddComponent<Player>();
        player.masks = new[] { Make<SpriteMask>("Mask") };
        // Make returns the Bullet and Body hands back its GameObject, so GetComponent fetches the
        // Bullet again for the field.
        player.bullet = Body(Make<Bullet>("Bullet", parent: prefabs).gameObject, 0.5f, true).GetComponent<Bullet>();
        player.bullet.cleanupTimer = 2f;
        // Red at 0 and green at 1, so Evaluate(0.5f) gives (0.5, 0.5, 0).
        player.healthGradient = new Gradient { colorKeys = new[] { new GradientColorKey(new Color(1f, 0f, 0f), 0f), new GradientColorKey(new Color(0f, 1f, 0f), 1f) } };
        player.playerGraphic = Make<SpriteRenderer>("Graphic", parent: player.gameObject);
        player.playerAura = Make<SpriteRenderer>("Aura", parent: player.gameObject);
        player.healSound = new AudioClip { name = "Heal" };
        player.shootSound = new AudioClip { name = "Shoot" };
        player.powerUp = new AudioClip { name = "Power Up" };
        player.source = player.gameObject.AddComponent<AudioSource>();
        Body(player.gameObject, 0.5f, true);

        BulletUpgrade upgrade = Make<BulletUpgrade>("Bullet Upgrade");
        (upgrade.minBulletScale, upgrade.maxBulletScale, upgrade.bulletScaleIncrement) = (0.3f, 0.8f, 0.2f);
        (upgrade.minBulletDamage, upgrade.maxBulletDamage, upgrade.bulletDamageIncrement) = (10f, 30f, 8f);
        (upgrade.minBulletAttackSpeed, upgrade.maxBulletAttackSpeed, upgrade.bulletAttackSpeedIncrement) = (0.4f, 0.15f, 0.1f);
        (upgrade.minBulletSpeed, upgrade.maxBulletSpeed, upgrade.bulletSpeedIncrement) = (8f, 16f, 3f);

        Score score = Make<Score>("Score", "EndGame");
        score.scoreText = Make<TextMeshProUGUI>("Score Text");
        score.explodeSpeed = 0.5f;
        Body(score.gameObject, 0.5f, false);
        // SetActive(true) comes before EndGame, so the score object is active, and woken if it had
        // not been, when EndGame runs.
        home.onDeath.AddListener(() =>
        {
            score.gameObject.SetActive(true);
            score.EndGame();
        });

        // The arguments are health, damage, speed and points. The big enemy has three times the
        // health and points of the small one.
        GameObject enemy = MakeEnemy("Enemy", 20f, 10f, 1f, 10);
        GameObject bigEnemy = MakeEnemy("Big Enemy", 60f, 25f, 0.6f, 30);
        enemySpawner = MakeSpawner("Enemy Spawner", "Enemy Spawner", 2f, new[] { new Vector3(-8f, 4f), new Vector3(8f, 4f), new Vector3(-8f, -4f), new Vector3(8f, -4f) },
            new Wave { size = 3, spawnDelay = 1f, spawns = new[] { new Spawn { enemyPrefab = enemy, spawnChance = 100 } } },
            new Wave { size = 4, spawnDelay = 1f, spawns = new[] { new Spawn { enemyPrefab = bigEnemy, spawnChance = 30 }, new Spawn { enemyPrefab = enemy, spawnChance = 100 } } });

        HealthPickup healthPickup = Make<HealthPickup>("Health Pickup", "PowerUp", prefabs);
        (healthPickup.speed, healthPickup.HomeHealValue, healthPickup.PlayerHealValue) = (1.5f, 10f, 25f);
        BulletPickup bulletPickup = Make<BulletPickup>("Bullet Pickup", "PowerUp", prefabs);
        (bulletPickup.speed, bulletPickup.homeHealAmount) = (1.5f, 5f);
        // Body is applied inside the wave, so the pickup prefabs get their colliders and
        // rigidbodies where they are listed.
        pickupSpawner = MakeSpawner("Pickup Spawner", "Untagged", 3f, new[] { new Vector3(7f, 0f), new Vector3(7f, 3f) },
            new Wave { size = 2, spawnDelay = 4f, spawns = new[] { new Spawn { enemyPrefab = Body(bulletPickup.gameObject, 0.5f, true), spawnChance = 50 }, new Spawn { enemyPrefab = Body(healthPickup.gameObject, 0.5f, true), spawnChance = 100 } } });

        toMenu = Make<SceneChanger>("Menu Button");
        retry = Make<SceneChanger>("Retry Button");
        retry.sceneIndex = 1;
    }

    /// <summary>
    /// Builds an enemy prefab under the holder. damage, speed and selectedIcon are non-public, so
    /// Serialize sets them by reflection.
    /// </summary>
    private static GameObject MakeEnemy(string name, float health, float damage, float speed, int points)
    {
        Health enemyHealth = Make<Health>(name, "Enemy", prefabs);
        enemyHealth.health = enemyHealth.maxHealth = health;
        Enemy enemy = Body(enemyHealth.gameObject, 0.5f, true).AddComponent<Enemy>();
        // The icon is a child, so Instantiate clones it too and points each clone's selectedIcon
        // at that clone's own copy.
        Serialize(enemy, "selectedIcon", Make<Transform>("Selected Icon", parent: enemy.gameObject).gameObject);
        Serialize(enemy, "damage", damage);
        Serialize(enemy, "speed", speed);
        enemy.points = points;
        // This particle is not inside the enemy, so every clone keeps a reference to this one
        // prefab object.
        enemy.deathParticle = Make<ParticleSystem>("Death Particle", parent: prefabs).gameObject;
        return enemy.gameObject;
    }

    private static Spawner MakeSpawner(string name, string tag, float breakTime, Vector3[] points, params Wave[] waves)
    {
        Spawner spawner = Make<Spawner>(name, tag);
        spawner.breakTime = breakTime;
        foreach (Vector3 point in points)
        {
            Transform spawnPoint = Make<Transform>("Spawn Point");
            spawnPoint.position = point;
            spawner.spawnPoints.Add(spawnPoint);
        }
        spawner.enemyWaves.AddRange(waves);
        return spawner;
    }

    /// <summary>
    /// A new GameObject already holds a Transform, so Make&lt;Transform&gt; returns the existing
    /// one instead of adding a second. Other types are added, with their RequireComponent types
    /// first.
    /// </summary>
    private static T Make<T>(string name, string tag = "Untagged", GameObject parent = null) where T : Component
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.parent = parent?.transform;
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }

    private static GameObject Body(GameObject gameObject, float radius, bool moves)
    {
        gameObject.AddComponent<CircleCollider2D>().radius = radius;
        if (moves)
        {
            gameObject.AddComponent<Rigidbody2D>();
        }
        return gameObject;
    }

    /// <summary>
    /// Looks up a non-public instance field by name. A name that GetField cannot find gives null,
    /// and the call then fails with a null reference.
    /// </summary>
    private static void Serialize(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    private static Resolution Mode(int width, int height) => new Resolution { width = width, height = height };
}
