// The start: does the host's part that Unity and its inspector do for the game. It builds the scenes
// Menu, Game and Upgrade from src/'s classes, reads typed commands as the player's input, steps
// frames through the stand-in's driver and prints one line of what the screen shows.
using System.Reflection;
using Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    // The running scene's buttons: the object that shows each one, and what a click calls.
    public static Dictionary<string, (GameObject shownBy, Action press)> buttons = new();

    public static void Main()
    {
        // The first screen is printed before any input, so the menu's buttons are listed at once.
        Setup();
        Console.WriteLine(Screen());
        // The loop ends on Application.Quit, which sets Host.quit, or when input ends and ReadLine
        // gives null.
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null) Console.WriteLine(Command(line));
    }

    /// <summary>
    /// Calling Setup again reloads Menu, which marks every object of the running scene destroyed
    /// and clears the host's lists; the tests rely on this to start over. The Upgrade scene only
    /// clears the buttons, so it offers nothing to click.
    /// </summary>
    public static void Setup()
    {
        Host.scenes["Menu"] = Menu;
        Host.scenes["Game"] = Game;
        Host.scenes["Upgrade"] = buttons.Clear;
        // Load runs the builder and then Start on every behaviour it made, so scripts start only
        // once the whole scene is wired.
        Host.Load("Menu");
    }

    public static string Command(string line)
    {
        // Gives at most two parts, the command and the rest, and the appended empty string makes
        // words[1] exist for one-word commands: "jump" gives ["jump", ""] and "click Play" gives
        // ["click", "Play", ""].
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Append("").ToArray();
        // Every command but wait runs one frame, so a key press or a click shows on the returned
        // screen.
        int frames = 1;
        // Kept to tell whether the frames below switched scenes.
        var scene = Host.scene;
        switch (words[0])
        {
            // An axis value stays until another command changes it, so "right" keeps the player
            // running across later waits.
            case "left": Input.axes["Horizontal"] = -1; break;
            case "right": Input.axes["Horizontal"] = 1; break;
            case "stop": Input.axes["Horizontal"] = 0; break;
            // The down and up sets are cleared at the end of each Step, so a press lasts exactly
            // one frame.
            case "jump": Input.down.Add("Jump"); break;
            case "release": Input.up.Add("Jump"); break;
            case "esc": Input.down.Add("Escape"); break;
            // The press runs at once, before any frame; a name that is registered but not shown
            // falls through to the plain click case below.
            case "click" when Shown(words[1]): buttons[words[1]].press(); break;
            // One Step is 0.02 s, so a second is 50 frames: "wait 1" gives 50, "wait 0.5" gives
            // 25, "wait 0.001" rounds to 0 and steps nothing, as does a negative time. A number
            // that fails to parse falls to default.
            case "wait" when float.TryParse(words[1], out var seconds): frames = (int)Math.Round(seconds * 50); break;
            // Reached only when no shown button has that name; no frame is stepped.
            case "click": return $"no button '{words[1]}' in {Host.scene}";
            default: return $"unknown command '{line}': left, right, stop, jump, release, esc, click NAME, wait SECONDS";
        }
        // Stops early once the game has quit, so no frame runs after Application.Quit.
        for (int i = 0; i < frames && !Host.quit; i++) Host.Step();
        // A scene just loaded is shown after its first frame.
        if (Host.scene != scene && !Host.quit) Host.Step();
        return Screen();
    }

    /// <summary>
    /// A button is shown when it belongs to the running scene, its object and all its parents are
    /// active and not destroyed, and its x scale is not zero, which is how unoffered cards are
    /// hidden.
    /// </summary>
    static bool Shown(string name) =>
        buttons.TryGetValue(name, out var b) && b.shownBy.Active && b.shownBy.transform.localScale.x != 0;

    /// <summary>
    /// Outside the Game scene there is no Player, so the line stops after the scene, time scale and
    /// buttons. Buttons are ordered by x position, so the three offered cards read left to right.
    /// </summary>
    public static string Screen()
    {
        if (Host.quit) return "Application.Quit: the game has ended";
        var line = $"[{Host.scene}] time scale {Time.timeScale} | buttons: {string.Join(" ", buttons.Keys.Where(Shown).OrderBy(k => buttons[k].shownBy.transform.position.x))}";
        var player = GameObject.Find("Player");
        if (player == null) return line;
        var stat = player.GetComponent<PlayerStat>();
        var animator = player.GetComponent<Animator>();
        // Once a Player is found the other Game objects are taken to exist.
        var health = GameObject.Find("HealthBar").GetComponent<Slider>();
        var xp = GameObject.Find("XpBar").GetComponent<Slider>();
        var camera = GameObject.Find("Camera").transform.position;
        var ennemies = GameObject.FindGameObjectsWithTag("ennemy");
        var blocked = GameObject.FindGameObjectsWithTag("DisableSpawnPoint");
        // e.name[6] is the type digit: clones are named "Ennemy", the digit, then "(Clone)", so
        // "Ennemy3(Clone)" is listed as type3.
        line += $" | timer {GameObject.Find("SpawnEnnemyManager").GetComponent<SpawnEnnemyManager>().textTime.text}"
            + $" | player {player.transform.position} facing {(player.transform.localScale.x > 0 ? "right" : "left")}"
            + $" running {animator.GetFloat("Running")} jump {animator.GetFloat("Jump")} grounded {animator.GetBool("Grounded")}"
            + $" attack {stat.animatorBasicAttack.GetBool("BasicAttack")} | camera ({camera.x:0.##}, {camera.y:0.##}, {camera.z})"
            + $" | health {health.value:0.#}/{health.maxValue} | xp {xp.value}/{xp.maxValue} level {stat.level}"
            + $" | loot range {GameObject.Find("LootRange").transform.localScale.x} | atkSpell {stat.atkSpell}"
            + $" | enemies {ennemies.Length} {List(ennemies.Select(e => $"type{e.name[6]} at x {e.transform.position.x}"))}"
            + $" | spawn points disabled {List(blocked.Select(p => $"at x {p.transform.position.x}"))}"
            + $" | bullets {Host.All<BulletShooted>().Count}"
            + $" | damage {List(Host.All<TextMesh>().Select(t => $"{t.text} {(t.color == Color.red ? "red" : "white")}"))}";
        // Find returns only active objects, so this appears only while the pause menu is up.
        if (GameObject.Find("PauseMenu") != null) line += " | pause menu";
        var orbital = GameObject.Find("Orbital");
        if (orbital != null) line += $" | orbital {orbital.transform.position} scale {orbital.transform.localScale.x}";
        return line;
    }

    // What stands on screen, "item xN" where several are alike.
    static string List(IEnumerable<string> items) =>
        "[" + string.Join(", ", items.GroupBy(i => i).Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key)) + "]";

    /// <summary>
    /// All three menu buttons are shown by the same menu object.
    /// </summary>
    static void Menu()
    {
        buttons.Clear();
        var menu = new GameObject("Menu").AddComponent<MenuManager>();
        buttons["Play"] = (menu.gameObject, menu.PlayButton);
        buttons["Upgrade"] = (menu.gameObject, menu.UpgradeButton);
        buttons["Exit"] = (menu.gameObject, menu.ExitButton);
    }

    /// <summary>
    /// Everything is made before Load calls Start, so any script may reach another in its Start.
    /// The numbers set here are the ones the tests check.
    /// </summary>
    static void Game()
    {
        buttons.Clear();
        var damageText = Prefab("DamageText");
        damageText.AddComponent<TextMesh>();
        damageText.AddComponent<Rigidbody2D>();

        var player = Make("Player", 0, 0);
        player.tag = "player";
        // The player's box is solid; trigger messages need a trigger in the pair, so it meets only
        // triggers.
        Box(player, 1, 2, false);
        var stat = player.AddComponent<PlayerStat>();
        stat.speed = 5;
        stat.jumpPower = 8;
        stat.maxLifePlayer = 100;
        stat.atkPlayer = 20;
        stat.atkSpell = 1;
        stat.atkSpeed = 0.5f;
        stat.lootRange = 4;
        stat.damageText = damageText;
        var movement = player.AddComponent<PlayerMovement>();
        movement.playerStat = stat;
        movement.isFacingRight = true;
        movement.groundCheckHitBox = new Vector2(0.8f, 0.2f);
        movement.animator = player.AddComponent<Animator>();
        // The private [SerializeField] fields are written through Set.
        Set(movement, "rb", player.AddComponent<Rigidbody2D>());
        // GroundCheck sits one unit below the player's centre, at y -1, which is the top edge of
        // the ground made below (centre -1.5, height 1).
        Set(movement, "groundCheck", Make("GroundCheck", 0, -1, player.transform).transform);
        // The mask 1 << 3 is 8, so OverlapBox's test (8 >> 3 & 1) == 1 accepts only layer 3, the
        // ground's layer.
        Set(movement, "groundLayer", (LayerMask)(1 << 3));
        var hitBox = Make("HitBox", 0, 0, player.transform);
        hitBox.tag = "HitBoxPlayer";
        Box(hitBox, 1, 2);
        // As a child 1.5 to the player's right, its world position is scaled by the player's
        // scale, so it moves to the left side when the player flips.
        stat.sword = Make("Sword", 1.5f, 0, player.transform);
        stat.sword.tag = "BasicAttack";
        Box(stat.sword, 1, 1);
        stat.animatorBasicAttack = stat.sword.AddComponent<Animator>();

        var ground = Make("Ground", 0, -1.5f);
        ground.layer = 3;
        Box(ground, 200, 1, false);
        var camera = Make("Camera", 0, 0).AddComponent<CameraManager>();
        camera.player = player;
        camera.offset = -10;
        var loot = Make("LootRange", 0, 0).AddComponent<LootRange>();
        loot.player = player;
        loot.playerStat = stat;
        Box(loot.gameObject, 1, 1);
        var health = Make("HealthBar", 0, 0).AddComponent<HealthBar>();
        health.player = player;
        health.playerStat = stat;
        health.slider = health.gameObject.AddComponent<Slider>();
        var xpBar = Make("XpBar", 0, 0).AddComponent<XpBar>();
        xpBar.playerStat = stat;
        xpBar.slider = xpBar.gameObject.AddComponent<Slider>();
        // Ten xp fill the first level's bar.
        xpBar.slider.maxValue = 10;
        xpBar.upgradeSelect = new RectTransform[3];
        xpBar.pauseMenuUI = Make("UpgradePanel", 0, 0);
        xpBar.pauseMenuUI.SetActive(false);

        // The orbital circles the player on its pivot; it is hidden until unlocked.
        var pivot = Make("OrbitPivot", 0, 0).AddComponent<OrbitPivotManager>();
        // Three units from the pivot: the radius of the orbit.
        var orbital = Make("Orbital", 3, 0, pivot.transform);
        Box(orbital, 1, 1);
        orbital.SetActive(false);
        var orbit = orbital.AddComponent<OrbitManager>();
        orbit.speed = 90;
        orbit.atk = 5;
        pivot.player = player;
        pivot.orbitManager = orbit;

        var upgrades = Make("UpgradeManager", 0, 0).AddComponent<UpgradeManager>();
        upgrades.playerStat = stat;
        upgrades.xpBar = xpBar;
        xpBar.upgradeManager = upgrades;
        upgrades.spawnPoint = new[] { -4f, 0, 4 }.Select(x => Rect("CardPlace", x)).ToArray();
        upgrades.spell = new[] { orbital };
        upgrades.orbitManager = orbit;
        Card("Loot", upgrades.IncreaseLootRange);
        // These two cards are kept on the upgrade manager; OrbitalRadius starts inactive, so it
        // cannot be shown or clicked until something activates it.
        upgrades.unlockOrbital = Card("UnlockOrbital", upgrades.UnlockOrbital);
        Card("Damage", upgrades.IncreaseGlobalDamage);
        upgrades.increaseRadiusOrbital = Card("OrbitalRadius", upgrades.IncreaseRadiusOrbital);
        upgrades.increaseRadiusOrbital.SetActive(false);

        // Enemy types 0 to 4, each stronger and spawning faster than the one before.
        var xpOrb = Prefab("Xp");
        xpOrb.tag = "xp";
        Box(xpOrb, 0.5f, 0.5f);
        var spawner = Make("SpawnEnnemyManager", 0, 0).AddComponent<SpawnEnnemyManager>();
        spawner.textTime = spawner.gameObject.AddComponent<Text>();
        spawner.ennemyTimeSpawn = 2.5f;
        spawner.ennemy = new GameObject[5];
        // Type i has life 20 + 10i, atk 0.1(i + 1) and spawnSpeed 2.5 - 0.5i: type 0 is 20, 0.1,
        // 2.5 and type 4 is 60, 0.5, 0.5.
        for (int i = 0; i < 5; i++)
        {
            spawner.ennemy[i] = Prefab("Ennemy" + i);
            spawner.ennemy[i].tag = "ennemy";
            Box(spawner.ennemy[i], 1, 1, false);
            var ennemy = spawner.ennemy[i].AddComponent<Ennemy1Stat>();
            ennemy.life = 20 + 10 * i;
            ennemy.atk = 0.1f * (i + 1);
            ennemy.spawnSpeed = 2.5f - 0.5f * i;
            ennemy.xp = xpOrb;
            ennemy.damageText = damageText;
        }
        // The point at x 12 lies under the obstacle at (12, 0), whose 2 by 2 box overlaps its 1 by
        // 1 box.
        foreach (var x in new[] { -6f, -3, 3, 6, 12 })
        {
            var point = Make("SpawnPoint", x, 0);
            // The point under the obstacle is placed already disabled.
            point.tag = x == 12 ? "DisableSpawnPoint" : "SpawnPoint";
            Box(point, 1, 1);
            point.AddComponent<SpawnPointManager>();
        }
        // One obstacle over a spawn point, and walls around the arena that stop the bullets.
        foreach (var (x, y, w, h) in new[] { (12f, 0f, 2f, 2f), (0, 30, 120, 1), (0, -30, 120, 1), (-60, 0, 1, 60), (60, 0, 1, 60) })
        {
            // The first is the 2 by 2 obstacle at (12, 0); the four others are walls 30 units
            // above and below and 60 to either side.
            var obstacle = Make("Obstacle", x, y);
            obstacle.tag = "Obstacle";
            Box(obstacle, w, h, false);
        }

        // The turret turns and fires four bullets every calldown seconds.
        var turret = Make("Turret", 0, 8).AddComponent<Bullet>();
        turret.calldown = 2;
        turret.speed = 4;
        turret.rotationSpeed = 30;
        // Four bullet spawns one unit up, right, down and left of the turret; as children they
        // turn with it.
        turret.spawnPoint = new[] { (0, 1), (1, 0), (0, -1), (-1, 0) }.Select(p => Make("BulletSpawn", p.Item1, p.Item2, turret.transform).transform).ToArray();
        turret.bullet = Prefab("Bullet");
        Box(turret.bullet, 0.3f, 0.3f);
        turret.bullet.AddComponent<Rigidbody2D>();
        turret.bullet.AddComponent<BulletShooted>().atk = 5;

        var pause = Make("PauseManager", 0, 0).AddComponent<PauseManager>();
        // The pause menu starts hidden, so Resume and ExitGame are shown only while it is active.
        pause.pauseMenu = Make("PauseMenu", 0, 0);
        pause.pauseMenu.SetActive(false);
        buttons["Resume"] = (pause.pauseMenu, pause.ResumeMenu);
        buttons["ExitGame"] = (pause.pauseMenu, pause.ExitGame);
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent, or world
    /// coordinates when there is none.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    // A prefab is kept out of the scene: it is only instantiated.
    static GameObject Prefab(string name)
    {
        var g = new GameObject(name);
        // The constructor registers every new object in the scene; removing it keeps the prefab
        // out of Find, tag searches and frames, while each Instantiate clone registers itself.
        Host.objects.Remove(g);
        return g;
    }

    static void Box(GameObject g, float width, float height, bool trigger = true)
    {
        // The size is in local units; the collider's world size multiplies it by the object's
        // scale.
        var box = g.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }

    static RectTransform Rect(string name, float x)
    {
        // AddComponent makes a RectTransform replace the object's Transform, so transform and
        // GetComponent return it.
        var rect = new GameObject(name).AddComponent<RectTransform>();
        rect.position = new Vector3(x, 0, 0);
        return rect;
    }

    // An upgrade card: a button tagged "upgrade", hidden (scale 0) until it is offered.
    static GameObject Card(string name, Action press)
    {
        var card = Rect(name, 0);
        card.gameObject.tag = "upgrade";
        card.localScale = new Vector3(0, 0, 0);
        buttons[name] = (card.gameObject, press);
        return card.gameObject;
    }

    // Sets a private [SerializeField] field, as the inspector does.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
}
