/*
 * Drives the game scenes one frame at a time and checks the menu settings, player movement,
 * targeting, shooting, bullets, enemies, health, pickups, upgrades, scoring and wave spawning.
 * Each test starts from the constructor's reset of shared static state. It loads a scene through
 * Load or Game, steers the player by setting Input.mousePosition and Input.held, then moves time
 * forward with Run or single Engine.Frame calls before reading objects back. The helpers count
 * effects from an AudioSource's played list or from tagged objects, so their counts are totals
 * since the scene was loaded.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one.
    /// </summary>
    public GameTests()
    {
        // A fixed seed makes the spawners' random rolls the same on every run, which the exact
        // enemy counts in the spawner tests rely on.
        Random.InitState(1);
        Scenes.Register();
        Input.held.Clear();
        // The mute flags are statics and outlive scene loads, so a test that toggles them would
        // otherwise affect later tests.
        MainMenu.muteMusic = MainMenu.muteSFX = false;
        // A zero high score lets the score test see its 10 points as a new high score.
        PlayerPrefs.SetInt("HighScore", 0);
    }

    [Fact]
    public void MenuListsTheDisplayModesAndShowsTheKeptVolumes()
    {
        MainMenu.musicVolume = 0.7f;
        MainMenu.SFXVolume = 0.2f;
        Load(0);
        Assert.Equal(new[] { "1280X720", "1920X1080", "2560X1440" }, Scenes.menu.resDropdown.options.Select(o => o.text));
        // Index 1 is the second listed mode, 1920X1080.
        Assert.Equal(1, Scenes.menu.resDropdown.value);
        Assert.Equal((0.7f, 0.2f), (Scenes.menu.musicSlider.value, Scenes.menu.soundsSlider.value));
    }

    [Fact]
    public void PlayKeepsTheSliderVolumesAndAppliesThemToTheTaggedSources()
    {
        Load(0);
        Scenes.menu.musicSlider.value = 0.8f;
        Scenes.menu.soundsSlider.value = 0.3f;
        Play();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal((0.8f, 0.3f), (MainMenu.musicVolume, MainMenu.SFXVolume));
        // Play must carry the menu slider values into the sources tagged Music and Sounds in scene
        // 1.
        Assert.Equal((0.8f, 0.3f), (Volume("Music"), Volume("Sounds")));
    }

    [Fact]
    public void MuteSilencesItsChannelUntilToggledBack()
    {
        Load(0);
        Scenes.menu.musicSlider.value = 0.8f;
        Scenes.menu.soundsSlider.value = 0.3f;
        // Each mute call flips its flag, so the second pair of calls further down restores the
        // slider volumes.
        Scenes.menu.MuteMusic();
        Scenes.menu.MuteSFX();
        Play();
        Assert.Equal((0f, 0f), (Volume("Music"), Volume("Sounds")));
        Load(0);
        Scenes.menu.MuteMusic();
        Scenes.menu.MuteSFX();
        Play();
        Assert.Equal((0.8f, 0.3f), (Volume("Music"), Volume("Sounds")));
    }

    [Fact]
    public void ResolutionAppliesTheDropdownModeWithTheFullscreenToggle()
    {
        Load(0);
        Scenes.menu.resDropdown.value = 2;
        Scenes.menu.fullscreenToggle.isOn = true;
        Scenes.menu.setResolution();
        Assert.Equal((2560, 1440, true), (Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreen));
    }

    [Fact]
    public void QuitEndsTheRun()
    {
        Load(0);
        Scenes.menu.Quit();
        // Engine.Frame returns false once Quit has been requested, which ends the run loop.
        Assert.False(Engine.Frame());
    }

    [Fact]
    public void SceneButtonsLoadTheSceneOfTheirIndex()
    {
        Game(0f, -4f);
        Player first = Player.Instance;
        Scenes.retry.ChangeScene();
        Engine.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Unity's overloaded bool is false for a destroyed object, so this shows that reloading
        // scene 1 removed the old player.
        Assert.False(first);
        Scenes.toMenu.ChangeScene();
        Engine.Frame();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void PlayerStandsWhereTheMousePoints()
    {
        Game(3f, -2f);
        Assert.Equal(3f, Player.Instance.transform.position.x, 3);
        Assert.Equal(-2f, Player.Instance.transform.position.y, 3);
    }

    [Fact]
    public void NearestEnemyCarriesTheMark()
    {
        Game(-5f, 0f);
        Enemy left = Spawn(-3f, 4f);
        Enemy right = Spawn(5f, 4f);
        Engine.Frame();
        // The player stands at (-5, 0), so the left enemy is about 4.5 units away and the right
        // one about 10.8. The mark follows the player when it moves to (5, 0).
        Assert.Equal((true, false), (Mark(left), Mark(right)));
        Input.mousePosition = Scenes.Mouse(5f, 0f);
        Engine.Frame();
        Assert.Equal((false, true), (Mark(left), Mark(right)));
    }

    [Fact]
    public void HoldingTheButtonFiresAtTheMarkOncePerAttackDelay()
    {
        Game(-5f, -4f);
        Spawn(-5f, 3f);
        Input.held.Add(KeyCode.Mouse0);
        // Totals are cumulative. One shot comes within the first 0.02 s, there is still one at
        // 0.40 s, and a second one by 0.46 s, which fits the base 0.4 s delay shown in the limits
        // test.
        Assert.Equal(1, ShotsAfter(0.02f));
        Assert.Equal(1, ShotsAfter(0.38f));
        Assert.Equal(2, ShotsAfter(0.06f));
    }

    [Fact]
    public void BulletHurtsTheEnemyItHitsAndVanishesOrVanishesUnused()
    {
        Game(-7f, -4f);
        Enemy enemy = Spawn(0f, 3f);
        Bullet bullet = Object.Instantiate(Player.Instance.bullet, new Vector3(0f, 1.5f), Quaternion.identity);
        bullet.Init(enemy.transform);
        Run(0.5f);
        Assert.Equal(10f, enemy.GetComponent<Health>().health);
        Assert.False(bullet);
        Bullet stray = Object.Instantiate(Player.Instance.bullet, new Vector3(-7f, 4f), Quaternion.identity);
        stray.Init(Scenes.enemySpawner.spawnPoints[0]);
        // A bullet that reaches no enemy is removed somewhere between 1.9 s and 2.1 s after it is
        // made.
        Run(1.9f);
        Assert.True(stray);
        Run(0.2f);
        Assert.False(stray);
    }

    [Fact]
    public void EnemyJoinsHeadsForATargetDealsItsDamageAndDies()
    {
        Game(3f, 3f);
        Enemy enemy = Spawn(0f, 3f);
        Engine.Frame();
        Assert.Contains(enemy, Player.Instance.CurrentEnemies);
        Run(2.5f);
        // Player maximum 100 plus home maximum 50 gives 150. The difference is the 10 damage the
        // enemy dealt to whichever target it reached.
        Assert.Equal(10f, 150f - HomeHealth.health - PlayerHealth.health);
        Assert.False(enemy);
        Assert.Empty(Player.Instance.CurrentEnemies);
        Assert.Contains(SoundManager.Instance.enemyDeathEffect, SoundManager.Instance.GetComponent<AudioSource>().played);
        Assert.NotNull(GameObject.Find("Death Particle(Clone)"));
    }

    [Fact]
    public void EnemyShotToZeroScoresAndDiesAndAHurtPlayerLosesAnUpgrade()
    {
        Game(-7f, -4f);
        Health health = Spawn(5f, 3f).GetComponent<Health>();
        int changes = 0, deaths = 0;
        health.onHealthChange.AddListener(() => changes++);
        health.onDeath.AddListener(() => deaths++);
        health.ChangeHealth(-5f);
        Assert.Equal(15f, health.health);
        health.ChangeHealth(-15f);
        Engine.Frame();
        Assert.Equal(10, Score.instance.score);
        Assert.False(health);
        // Two health changes and one death: the second hit of 15 takes 15 down to 0.
        Assert.Equal((2, 1), (changes, deaths));
        BulletUpgrade.Instance.UpgradeBullet();
        PlayerHealth.ChangeHealth(-10f);
        // One upgrade raises damage to 18, and being hurt steps it back down to the base 10.
        Assert.Equal(10f, Player.Instance.bullet.damage);
    }

    [Fact]
    public void HomeShowsItsHealthAndShieldsAndHealsThePlayerOnIt()
    {
        Game(5f, 0f);
        Health player = PlayerHealth;
        AudioSource source = Player.Instance.source;
        HomeHealth.ChangeHealth(-25f);
        // 25 damage out of a maximum of 50 leaves the heart half filled.
        Assert.Equal(0.5f, Home.Instance.heartImage.fillAmount);
        player.ChangeHealth(-50f);
        Input.mousePosition = Scenes.Mouse(0f, 0f);
        Run(1f);
        Assert.True(Player.Instance.safe && player.regenerate && source.isPlaying && source.loop && player.healEffect.isPlaying);
        Assert.Equal(Player.Instance.healSound, source.clip);
        // Health was 50 after the hit, and about a second of regeneration adds to it. The range
        // allows for frame timing.
        Assert.InRange(player.health, 65f, 71f);
        Input.mousePosition = Scenes.Mouse(5f, 0f);
        Run(0.04f);
        // Leaving home stops regeneration, the looping heal sound and the particle effect within a
        // couple of frames.
        Assert.False(Player.Instance.safe || player.regenerate || source.isPlaying || player.healEffect.isPlaying);
    }

    [Fact]
    public void PlayerColourAndSizeFollowItsHealth()
    {
        Game(5f, 0f);
        PlayerHealth.ChangeHealth(-50f);
        Run(3f);
        Color expected = Player.Instance.healthGradient.Evaluate(0.5f);
        // Half health gives half scale, and the colours come from the gradient at 0.5.
        Assert.Equal(0.5f, Player.Instance.transform.localScale.x, 2);
        Assert.Equal(expected.r, Player.Instance.playerGraphic.color.r, 2);
        Assert.Equal(expected.g, Player.Instance.playerAura.color.g, 2);
    }

    [Fact]
    public void PickupsHealOrUpgradeWhenCaughtAndHealTheHomeTheyReach()
    {
        Game(3f, 0f);
        Health player = PlayerHealth;
        Health home = HomeHealth;
        player.ChangeHealth(-50f);
        home.ChangeHealth(-30f);
        Object.Instantiate(Pickup(1), new Vector3(5f, 0f), Quaternion.identity);
        Object.Instantiate(Pickup(0), new Vector3(7f, 0f), Quaternion.identity);
        Object.Instantiate(Pickup(1), new Vector3(0f, 3f), Quaternion.identity);
        Object.Instantiate(Pickup(0), new Vector3(0f, -3f), Quaternion.identity);
        Run(2.5f);
        // The player's 50 rises by 25 from one healing pickup, and one upgrade gives 18 damage.
        // Home goes from 50 - 30 = 20 to 35 from the two pickups that reach it. Two powerUp sounds
        // mark the two catches.
        Assert.Equal((75f, 18f, 35f), (player.health, Player.Instance.bullet.damage, home.health));
        Assert.Equal(2, Player.Instance.source.played.Count(c => c == Player.Instance.powerUp));
        Assert.Empty(GameObject.FindGameObjectsWithTag("PowerUp"));
    }

    [Fact]
    public void UpgradeStepsTheBulletAndNewBulletsFollow()
    {
        Game(-5f, -4f);
        BulletUpgrade.Instance.UpgradeBullet();
        Assert.Equal(0.3f, Player.Instance.attackDelay, 3);
        Spawn(-5f, 3f);
        Input.held.Add(KeyCode.Mouse0);
        Engine.Frame();
        Bullet bullet = GameObject.Find("Bullet(Clone)").GetComponent<Bullet>();
        Assert.Equal(0.5f, bullet.transform.localScale.x, 3);
        Assert.Equal((18f, 11f), (bullet.damage, bullet.speed));
    }

    [Fact]
    public void KillsShowInTheScoreAndAFallenHomeKeepsOnlyAHigherScore()
    {
        Game(-5f, -4f);
        Spawn(3f, 3f).GetComponent<Health>().ChangeHealth(-20f);
        Assert.Contains("Score: 10", Score.instance.scoreText.text);
        Enemy far = Spawn(8f, -4f);
        HomeHealth.ChangeHealth(-50f);
        // A fallen home shows the score panel, sets gameOver and makes the cursor visible.
        Assert.True(Score.instance.gameObject.activeSelf && Score.instance.gameOver && Cursor.visible);
        Assert.Equal(10, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal("New HighScore!\nScore: 10", Score.instance.scoreText.text);
        Assert.All(Player.Instance.masks, mask => Assert.False(mask.enabled));
        Run(2f);
        // After the home falls, an enemy that is still alive is destroyed within 2 s.
        Assert.False(far);
        Scenes.retry.ChangeScene();
        Engine.Frame();
        HomeHealth.ChangeHealth(-50f);
        // A later game with 0 points keeps the stored 10 and shows no new-high-score line.
        Assert.Equal(10, PlayerPrefs.GetInt("HighScore"));
        Assert.DoesNotContain("New HighScore", Score.instance.scoreText.text);
    }

    [Fact]
    public void EnemySpawnerSpawnsWavesAndWaitsForAClearFieldThenRests()
    {
        Game(0f, -4.5f, spawning: true);
        // The first enemy appears between 1.9 s and 2.1 s. The next two follow about 1 s apart,
        // and then no more come while the field holds enemies. After a clear, the next wave starts
        // after roughly 3 s and brings four enemies.
        Assert.Equal(0, EnemiesAfter(1.9f));
        Assert.Equal(1, EnemiesAfter(0.2f));
        Assert.Equal(2, EnemiesAfter(1f));
        Assert.Equal(3, EnemiesAfter(1f));
        Assert.Equal(3, EnemiesAfter(1f));
        ClearEnemies();
        Assert.Equal(0, EnemiesAfter(2.8f));
        Assert.Equal(1, EnemiesAfter(0.4f));
        Assert.Equal(4, EnemiesAfter(3f));
        ClearEnemies();
        Assert.Equal(1, EnemiesAfter(3.2f));
    }

    [Fact]
    public void BulletUpgradeStopsAtItsLimitsWithTheDelayRunningTheOtherWay()
    {
        Game(-5f, -4f);
        Bullet bullet = Player.Instance.bullet;
        for (int i = 0; i < 10; i++)
        {
            BulletUpgrade.Instance.UpgradeBullet();
        }
        // Ten steps pass both limits: scale 0.8, damage 30, speed 16, with the delay going down to
        // 0.15. Ten downgrades return to 0.3, 10, 8 and 0.4.
        Assert.Equal((0.8f, 30f, 16f, 0.15f), (bullet.transform.localScale.x, bullet.damage, bullet.speed, Player.Instance.attackDelay));
        for (int i = 0; i < 10; i++)
        {
            BulletUpgrade.Instance.BulletDowngrade();
        }
        Assert.Equal((0.3f, 10f, 8f, 0.4f), (bullet.transform.localScale.x, bullet.damage, bullet.speed, Player.Instance.attackDelay));
    }

    [Fact]
    public void HealingStopsAtMaxAndOnlyAnEnemyIsDestroyedAtZero()
    {
        Game(-5f, -4f);
        Health player = PlayerHealth;
        int deaths = 0;
        player.onDeath.AddListener(() => deaths++);
        player.ChangeHealth(10f);
        Assert.Equal(100f, player.health);
        player.ChangeHealth(-100f);
        HomeHealth.ChangeHealth(-50f);
        Engine.Frame();
        // At zero health the player and the home still exist and raise onDeath. No points are
        // awarded.
        Assert.True(player && Home.Instance && deaths == 1 && Score.instance.gameOver);
        Assert.Equal(0, Score.instance.score);
    }

    [Fact]
    public void SpawnRollAboveEveryChanceSpawnsNothingAndAnUntaggedSpawnerDoesNotWait()
    {
        Game(0f, -4.5f, spawning: true);
        Scenes.enemySpawner.enemyWaves[0].spawns[0].spawnChance = -1;
        // A chance of -1 lies below every roll, so no enemy spawns.
        Assert.Equal(0, EnemiesAfter(3f));
        Game(0f, -4.5f, spawning: true);
        Scenes.enemySpawner.gameObject.tag = "Untagged";
        // With the tag changed, the spawner goes on past the third enemy without waiting for a
        // clear field.
        Assert.Equal(4, EnemiesAfter(5.2f));
    }

    [Fact]
    public void NoShotWhileSafeAtHomeOrWithNoEnemy()
    {
        Game(5f, 0f);
        Input.held.Add(KeyCode.Mouse0);
        // With no enemy in the scene there is nothing to aim at, so the held button fires nothing.
        Assert.Equal(0, ShotsAfter(0.2f));
        Input.mousePosition = Scenes.Mouse(0f, 0f);
        Run(0.1f);
        Spawn(-8f, 4f);
        // While the player stands on the home it is safe and does not shoot, even with an enemy
        // present.
        Assert.Equal(0, ShotsAfter(0.5f));
        Input.mousePosition = Scenes.Mouse(5f, 0f);
        Assert.Equal(1, ShotsAfter(0.1f));
    }

    private static void Load(int index)
    {
        SceneManager.LoadScene(index);
        // One frame lets the loaded scene become active and its objects start before the test
        // reads them.
        Engine.Frame();
    }

    private static void Game(float x, float y, bool spawning = false)
    {
        Load(1);
        // Spawners stay off unless asked for, so only the objects a test places itself are in
        // play.
        Scenes.enemySpawner.gameObject.SetActive(spawning);
        Scenes.pickupSpawner.gameObject.SetActive(false);
        Input.mousePosition = Scenes.Mouse(x, y);
        // This frame moves the player to the mouse position before the test begins.
        Engine.Frame();
    }

    private static void Run(float seconds)
    {
        // The -0.5 rounds seconds / deltaTime to the nearest whole frame count. For example, with
        // a 0.02 s step, 0.5 s gives 25 - 0.5 = 24.5, so 25 frames run. A quotient just over 25
        // because of float error still gives 25 frames, not 26.
        for (int frame = 0; frame < seconds / Time.deltaTime - 0.5f; frame++)
        {
            Engine.Frame();
        }
    }

    private static Health PlayerHealth => Player.Instance.GetComponent<Health>();

    private static Health HomeHealth => Home.Instance.GetComponent<Health>();

    private static void Play()
    {
        Scenes.menu.Play();
        Engine.Frame();
    }

    private static float Volume(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<AudioSource>().volume;

    /// <summary>
    /// The pickup spawner reuses the wave layout, so index 0 and index 1 pick the two pickup
    /// prefabs.
    /// </summary>
    private static GameObject Pickup(int spawn) => Scenes.pickupSpawner.enemyWaves[0].spawns[spawn].enemyPrefab;

    private static Enemy Spawn(float x, float y) => Object.Instantiate(Scenes.enemySpawner.enemyWaves[0].spawns[0].enemyPrefab, new Vector3(x, y), Quaternion.identity).GetComponent<Enemy>();

    /// <summary>
    /// Reads the private selectedIcon field through reflection and reports whether that icon is
    /// active.
    /// </summary>
    private static bool Mark(Enemy enemy) => ((GameObject)typeof(Enemy).GetField("selectedIcon", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(enemy)).activeSelf;

    private static int ShotsAfter(float seconds)
    {
        Run(seconds);
        // Counts every shootSound the player's source has played since the scene loaded, not only
        // those during this run.
        return Player.Instance.source.played.Count(c => c == Player.Instance.shootSound);
    }

    private static int EnemiesAfter(float seconds)
    {
        Run(seconds);
        return GameObject.FindGameObjectsWithTag("Enemy").Length;
    }

    private static void ClearEnemies()
    {
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            // Object.Destroy takes effect at the end of the frame, so the frame below is needed
            // before the enemies are actually gone.
            Object.Destroy(enemy);
        }
        Engine.Frame();
    }
}
