/*
 * Checks the game end to end: the constructor resets the static state that outlives a scene and
 * reloads the menu, then each test types commands through Example.Command and reads back objects
 * of the running scene. Lookups go through GameObject.Find, which skips inactive and destroyed
 * objects, so a null result means hidden or gone. Frame counts follow from 0.02 s per step, so
 * "wait 1" is 50 frames.
 */
using Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test plays the scenes that example/ builds, through the stand-in's driver, with the user's commands.
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test.
    /// </summary>
    public JobTests()
    {
        Time.timeScale = 1;
        XpBar.GameIsPaused = false;
        Host.quit = false;
        Input.axes.Clear();
        Example.Setup();
    }

    /// <summary>
    /// Returns the screen after the last command, or null when none is given.
    /// </summary>
    static string Do(params string[] commands)
    {
        string screen = null;
        foreach (var command in commands) screen = Example.Command(command);
        return screen;
    }
    static GameObject Find(string name) => GameObject.Find(name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    static PlayerStat Stat => Get<PlayerStat>("Player");
    static GameObject[] Ennemies => GameObject.FindGameObjectsWithTag("ennemy");
    static List<TextMesh> Numbers => Host.All<TextMesh>();
    /// <summary>
    /// Offered cards are the upgrade-tagged ones with a non-zero x scale, as the example's Shown
    /// decides.
    /// </summary>
    static GameObject[] Cards => GameObject.FindGameObjectsWithTag("upgrade").Where(c => c.transform.localScale.x != 0).ToArray();

    // Fills the xp bar and returns the names of the cards offered.
    static string[] LevelUp()
    {
        // Sets xp to the bar's maximum and steps one frame; the names come back sorted so the
        // order on screen does not matter.
        Stat.xp = (int)Get<Slider>("XpBar").maxValue;
        Do("wait 0.02");
        return Cards.Select(c => c.name).OrderBy(n => n).ToArray();
    }

    [Fact]
    public void MenuButtonsLoadGameOrUpgradeOrQuit()
    {
        Do("click Play");
        Assert.Equal("Game", Host.scene);
        // Setup reloads the menu between parts, since after a click the menu buttons are gone.
        Example.Setup();
        Do("click Upgrade");
        Assert.Equal("Upgrade", Host.scene);
        Example.Setup();
        Assert.StartsWith("Application.Quit", Do("click Exit"));
    }

    [Fact]
    public void MistakesAreAnswered()
    {
        Assert.StartsWith("unknown command", Do("fly"));
        // Resume belongs to the Game scene, so it is not among the menu's buttons.
        Assert.StartsWith("no button", Do("click Resume"));
    }

    [Fact]
    public void EscapePausesResumeRunsAndExitGameReturnsToMenu()
    {
        Do("click Play", "esc");
        var spawner = Get<SpawnEnnemyManager>("SpawnEnnemyManager");
        var time = spawner.time;
        // Fifty frames with time stopped, during which the spawner's time must not move.
        Do("wait 1");
        Assert.NotNull(Find("PauseMenu"));
        Assert.Equal((0f, time), (Time.timeScale, spawner.time));
        Do("click Resume", "wait 1");
        Assert.Null(Find("PauseMenu"));
        Assert.True(spawner.time > time);
        Do("esc", "click ExitGame");
        Assert.Equal(("Menu", 1f), (Host.scene, Time.timeScale));
    }

    [Fact]
    public void PlayerRunsFlipsOnInputJumpsOnlyFromTheGroundAndHalvesOnRelease()
    {
        Do("click Play", "right", "wait 1");
        var player = Find("Player").transform;
        var body = Get<Rigidbody2D>("Player");
        var animator = Get<Animator>("Player");
        // After "right" and "wait 1", 51 frames, x is 5, which is 50 steps of 5 × 0.02: the test
        // expects movement to lag one frame behind the input.
        Assert.Equal(5, player.position.x, 2);
        Assert.Equal((5f, true), (animator.GetFloat("Running"), animator.GetBool("Grounded")));
        Do("stop", "wait 1");
        // The one further step at speed 5 after stop adds 0.1.
        Assert.Equal(5.1, player.position.x, 2);
        Assert.Equal(1, player.localScale.x);
        Do("left");
        Assert.Equal(-1, player.localScale.x);
        Assert.True(Find("Sword").transform.position.x < player.position.x);
        Do("stop", "jump", "wait 0.5");
        // The stub has no gravity, so the jump speed of 8 is still there half a second later.
        Assert.Equal((8f, 8f, false), (body.velocity.y, animator.GetFloat("Jump"), animator.GetBool("Grounded")));
        Do("release", "jump");
        // Releasing halves the upward speed from 8 to 4.
        Assert.Equal(4, body.velocity.y);
    }

    [Fact]
    public void LifeLossShowsRedNumbersTheSwordPulsesAndDeathReturnsToMenu()
    {
        Do("click Play");
        // The turret is turned off so no bullet changes the player's life.
        Find("Turret").SetActive(false);
        var stat = Stat;
        Assert.Equal(stat.maxLifePlayer, stat.lifePlayer);
        stat.lifePlayer -= 10;
        // The red -10 is expected to be shown after 1.4 s and gone 0.2 s later.
        Do("wait 1.4");
        Assert.Contains(Numbers, t => t.text == "-10" && t.color == Color.red);
        Do("wait 0.2");
        Assert.DoesNotContain(Numbers, t => t.text == "-10");
        var sword = stat.animatorBasicAttack;
        int pulses = 0;
        // 100 frames are two seconds; the sword's flag must never stay on two frames in a row, and
        // it rises three or four times.
        for (int i = 0; i < 100; i++)
        {
            bool last = sword.GetBool("BasicAttack");
            Do("wait 0.02");
            Assert.False(last && sword.GetBool("BasicAttack"));
            pulses += sword.GetBool("BasicAttack") ? 1 : 0;
        }
        Assert.InRange(pulses, 3, 4);
        stat.lifePlayer = 0;
        // The switch happens at the end of this frame, and Command then steps the new scene once.
        Do("wait 0.02");
        Assert.Equal("Menu", Host.scene);
    }

    [Fact]
    public void CameraStandsAtThePlayer()
    {
        Do("click Play", "left", "jump", "wait 0.5");
        var player = Find("Player").transform.position;
        var camera = Find("Camera").transform.position;
        Assert.Equal((player.x, player.y, -10f), (camera.x, camera.y, camera.z));
    }

    [Fact]
    public void HealthBarShowsLifeOutOfMaxLife()
    {
        Do("click Play");
        Stat.lifePlayer -= 30;
        Do("wait 0.02");
        var bar = Get<Slider>("HealthBar");
        Assert.Equal((Stat.maxLifePlayer, Stat.lifePlayer), (bar.maxValue, bar.value));
    }

    [Fact]
    public void WavesCountTheTimerAndSpawnOnePerInterval()
    {
        Do("click Play");
        // One enemy and the timer "01" are expected right after Play.
        Assert.Equal("01", Get<SpawnEnnemyManager>("SpawnEnnemyManager").textTime.text);
        Assert.Equal("Ennemy0(Clone)", Ennemies.Single().name);
        // Spawns come 2.5 s apart, type 0's spawnSpeed: none more at 2.4 s, one more by 2.6 s.
        Do("wait 2.4");
        Assert.Single(Ennemies);
        Do("wait 0.2");
        Assert.Equal(2, Ennemies.Length);
    }

    [Fact]
    public void EachWindowSpawnsItsOwnTypeAndNoneOnABoundaryOrPast130()
    {
        // With time stopped the clock and the spawn timer stand still, so each frame spawns once.
        Time.timeScale = 0;
        Do("click Play");
        var spawner = Get<SpawnEnnemyManager>("SpawnEnnemyManager");
        // Each time picks a window: 30, 60, 130 and beyond spawn nothing, the others their own
        // type.
        foreach (var (time, type) in new[] { (29.9f, "0"), (30f, ""), (45f, "1"), (60f, ""), (75f, "2"), (105f, "3"), (125f, "4"), (130f, ""), (135f, "") })
        {
            int before = Ennemies.Length;
            spawner.time = time;
            Do("wait 0.02");
            Assert.Equal(type == "" ? new string[0] : new[] { $"Ennemy{type}(Clone)" }, Ennemies.Skip(before).Select(e => e.name));
        }
    }

    [Fact]
    public void TheIntervalIsTheSpawnSpeedOfTheLastEnemySpawned()
    {
        Do("click Play");
        // At 125 s type 4 spawns, and its spawnSpeed of 0.5 s brings two more in 1.1 s.
        Get<SpawnEnnemyManager>("SpawnEnnemyManager").time = 125;
        Do("wait 2.6");
        int count = Ennemies.Length;
        Assert.Equal("Ennemy4(Clone)", Ennemies.Last().name);
        Do("wait 1.1");
        Assert.Equal(count + 2, Ennemies.Length);
    }

    [Fact]
    public void ASpawnPointUnderAnObstacleIsDisabledUntilTheObstacleLeaves()
    {
        Do("click Play");
        var blocked = GameObject.FindGameObjectsWithTag("DisableSpawnPoint").Single();
        // Find returns the first obstacle made, the one at (12, 0) over the blocked point.
        var obstacle = Find("Obstacle").transform;
        Do("wait 30");
        // Thirty seconds of spawns land only on the four open points.
        Assert.All(Ennemies, e => Assert.Contains(e.transform.position.x, new[] { -6f, -3, 3, 6 }));
        obstacle.position = new Vector3(20, 20, 0);
        // Five frames are enough for the point to react when the obstacle leaves or returns.
        Do("wait 0.1");
        Assert.Equal("SpawnPoint", blocked.tag);
        obstacle.position = blocked.transform.position;
        Do("wait 0.1");
        Assert.Equal("DisableSpawnPoint", blocked.tag);
    }

    [Fact]
    public void SwordAndHitBoxDamageEnemiesWhichDieOnceDroppingOneOrb()
    {
        Do("click Play");
        Find("Turret").SetActive(false);
        // With atkPlayer 20 and atkSpell 0.5 a hit is expected to take 10, leaving type 0's 20
        // life at 10.
        Stat.atkSpell = 0.5f;
        var ennemy = Ennemies.Single().GetComponent<Ennemy1Stat>();
        ennemy.transform.position = new Vector3(3, 0, 0);
        Do("right", "wait 0.2", "stop");
        Assert.Equal(10, ennemy.life);
        Assert.Contains(Numbers, t => t.text == "-10" && t.color == Color.white);
        float life = Stat.lifePlayer;
        ennemy.transform.position = Find("Player").transform.position;
        Do("wait 1");
        // Fifty frames of contact are expected to cost 49 times the enemy's atk.
        Assert.Equal(life - 49 * ennemy.atk, Stat.lifePlayer, 3);
        ennemy.life = 0;
        Do("wait 0.02");
        // The stub's == makes a component of a destroyed object equal null.
        Assert.True(ennemy == null);
        Assert.Single(GameObject.FindGameObjectsWithTag("xp"));
    }

    [Fact]
    public void TheLootRangeFollowsThePlayerAndCollectsOrbsInsideIt()
    {
        Do("click Play");
        var orb = Ennemies[0].GetComponent<Ennemy1Stat>().xp;
        // Destroy takes effect at the end of the next frame.
        foreach (var e in Ennemies) UnityEngine.Object.Destroy(e);
        Do("right", "wait 0.5", "stop");
        var player = Find("Player").transform;
        var loot = Find("LootRange").transform;
        Assert.Equal((player.position.x, Stat.lootRange), (loot.position.x, loot.localScale.x));
        // The loot box is 1 × 4 wide and an orb 0.5, so they overlap when |dx| × 2 < 4.5, that is
        // |dx| < 2.25: the orb 1.5 away is collected, the one 5 away is not.
        var near = UnityEngine.Object.Instantiate(orb, player.position + new Vector3(1.5f, 0, 0), Quaternion.identity);
        var far = UnityEngine.Object.Instantiate(orb, player.position + new Vector3(5, 0, 0), Quaternion.identity);
        Do("wait 0.1");
        Assert.Equal(1, Stat.xp);
        Assert.True(near == null && far != null);
    }

    [Fact]
    public void FullXpLevelsUpStopsTimeAndOffersThreeDifferentCards()
    {
        Do("click Play");
        // The bar's maximum is expected to go 10, 11, 13 over the first three levels; Loot is
        // clicked to close each offer.
        foreach (var (level, max) in new[] { (1, 10), (2, 11), (3, 13) })
        {
            Assert.Equal(max, Get<Slider>("XpBar").maxValue);
            Assert.Equal(3, LevelUp().Distinct().Count());
            Assert.Equal((level, 0, 0f), (Stat.level, Stat.xp, Time.timeScale));
            Assert.Equal(new[] { -4f, 0, 4 }, Cards.Select(c => c.transform.position.x).OrderBy(x => x));
            Do("click Loot");
        }
    }

    [Fact]
    public void EachCardAppliesItsUpgradeThenHidesAndTimeRuns()
    {
        Do("click Play");
        var upgrades = Get<UpgradeManager>("UpgradeManager");
        // OrbitalRadius is not offered before the orbital is unlocked.
        Assert.Equal(new[] { "Damage", "Loot", "UnlockOrbital" }, LevelUp());
        Do("click Loot");
        Assert.Equal(5, Stat.lootRange);
        Assert.Empty(Cards);
        Assert.Equal(1, Time.timeScale);
        LevelUp();
        Do("click Damage");
        // Damage raises atkSpell from 1 to 1.1.
        Assert.Equal(1.1f, Stat.atkSpell, 3);
        LevelUp();
        Do("click UnlockOrbital");
        Assert.True(upgrades.spell[0].activeSelf);
        Assert.Equal(new[] { "Damage", "Loot", "OrbitalRadius" }, LevelUp());
        Do("click OrbitalRadius");
        Assert.Equal(2, upgrades.orbitManager.transform.localScale.x);
    }

    [Fact]
    public void TheOrbitalCirclesThePlayerAndHitsEnemiesWithTheGlobalDamage()
    {
        Do("click Play");
        LevelUp();
        Do("click Damage");
        LevelUp();
        Do("click UnlockOrbital");
        var orbital = Find("Orbital").transform;
        var player = Find("Player").transform;
        Vector3 d = orbital.position - player.position;
        double angle = Math.Atan2(d.y, d.x) * 180 / Math.PI;
        Do("wait 0.5");
        d = orbital.position - player.position;
        // The orbital stays 3 units from the player and turns 45 degrees in 0.5 s, its speed 90
        // times 0.5.
        Assert.Equal(3, Math.Sqrt(d.x * d.x + d.y * d.y), 3);
        Assert.Equal(45, ((Math.Atan2(d.y, d.x) * 180 / Math.PI - angle) % 360 + 360) % 360, 1);
        // An enemy 40 degrees ahead on the orbital's path is entered once.
        var ennemy = Ennemies[0].GetComponent<Ennemy1Stat>();
        float life = ennemy.life;
        // The enemy is put on the circle 40 degrees ahead; in 0.6 s the orbital turns 54 degrees
        // and passes it, hitting once for 5 × 1.1.
        angle = Math.Atan2(d.y, d.x) + 40 * Math.PI / 180;
        ennemy.transform.position = player.position + new Vector3(3 * (float)Math.Cos(angle), 3 * (float)Math.Sin(angle), 0);
        Do("wait 0.6");
        Assert.Equal(life - 5 * 1.1f, ennemy.life, 3);
    }

    [Fact]
    public void TheTurretFiresFourTurningBulletsThatHurtThePlayerOrVanishOnObstacles()
    {
        // "wait 1.9" plus the two Play frames make 1.94 s, under calldown 2; 0.2 s more reach 2.14
        // s and the first volley.
        Do("click Play", "wait 1.9");
        Assert.Empty(Host.All<BulletShooted>());
        Do("wait 0.2");
        var bullets = Host.All<BulletShooted>();
        var v = bullets.Select(b => b.GetComponent<Rigidbody2D>().velocity).ToArray();
        Assert.Equal(4, v.Length);
        // The turret has turned by then, so its up spawn fires left and upward.
        Assert.True(v[0].x < -3 && v[0].y > 1);
        // Right is up turned by -90 degrees; down and left are their opposites.
        Assert.Equal(new[] { v[0].y, -v[0].x, -v[0].x, -v[0].y, -v[0].y, v[0].x }.Select(f => Math.Round(f, 3)), new[] { v[1].x, v[1].y, v[2].x, v[2].y, v[3].x, v[3].y }.Select(f => Math.Round(f, 3)));
        float life = Stat.lifePlayer;
        bullets[0].transform.position = Find("Player").transform.position;
        // Find gives the obstacle at (12, 0).
        bullets[1].transform.position = Find("Obstacle").transform.position;
        Do("wait 0.02");
        Assert.Equal(life - 5, Stat.lifePlayer);
        // The bullet on the player costs 5 life and both moved bullets are gone; the third flies
        // on.
        Assert.True(bullets[0] == null && bullets[1] == null && bullets[2] != null);
    }
}
