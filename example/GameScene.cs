using System.Collections.Generic;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;

/// <summary>
/// The game's scene, built in code in its plainest form: every object the scripts find by name or
/// tag, the prefabs they instantiate (kept out of the live scene), and blank placeholder art.
/// </summary>
public static class GameScene
{
    // Plain numbers the scene holds; the README lists them.
    public const int AnimalSpawnRate = 20, PowerUpSpawnRate = 4, GemSpawnRate = 240;
    public const float PigSpeed = 4f, WarthogSpeed = 3f, WhitePigSpeed = 1.5f, PenguinSpeed = 2f, SealSpeed = 0f;
    public static readonly int[] GemValues = { 1, 2, 5, 10, 25 };

    /// <summary>Where the view rests for each AnchorPoint, in screen units.</summary>
    public static readonly Vector2[] Anchors = { new Vector2(0.5f, 0.5f), new Vector2(0.5f, 1.5f), new Vector2(1.5f, 0.5f), new Vector2(2.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

    private static readonly Texture2D blank = Image("blank");
    private static readonly Texture[] digits = Enumerable.Range(0, 11).Select(i => (Texture)Image(i == 10 ? "100" : i.ToString())).ToArray();

    public static void Build()
    {
        BuildInterface();

        var camera = Make("Main Camera", new Vector3(0, 6, -14));
        camera.transform.localRotation = Quaternion.Euler(20, 0, 0);
        camera.AddComponent<Camera>();
        var sun = Make("Sun", Vector3.zero);
        sun.transform.localRotation = Quaternion.Euler(50, 45, 0);
        sun.AddComponent<Light>().intensity = 0.25f;
        Make("Sun Plane", new Vector3(-33, 50, 100)).AddComponent<Renderer>();
        Make("Cloud", new Vector3(0, 20, 60)).AddComponent<Renderer>().material.SetColor("_FogColor", new Color(0.83f, 0.91f, 1));
        Make("Daylight Simple Water", new Vector3(0, -1, 30)).AddComponent<Renderer>().material.SetColor("_HorizonColor", new Color(0, 0.36f, 0.66f));
        var stars = Make("Stars", new Vector3(0, 30, 120));
        stars.AddComponent<Renderer>().enabled = false;
        stars.AddComponent<StarsScript>();
        var farPlane = Make("Far Plane", new Vector3(0, 30, 150)).AddComponent<Renderer>();
        farPlane.material.color = new Color(0, 0.23f, 0.53f);
        farPlane.material.SetColor("_Color2", new Color(0.7f, 0.82f, 0.85f));
        Make("BGMusic", Vector3.zero).AddComponent<AudioSource>();

        var environment = Make("Environment Group", Vector3.zero);
        var environmentScript = environment.AddComponent<EnvironmentScript>();
        environment.AddComponent<AudioSource>();
        environmentScript.presetSounds = System.Enum.GetNames(typeof(EnvironmentScript.EnvironmentPreset)).Select(Sound).ToList();
        environmentScript.mud = Obstacle("Mud", "Mud", false, 0, null);
        environmentScript.rock = Rock();
        environmentScript.plant = Obstacle("Plant", "Obstacle", false, 10, new Vector3(0.5f, 0.6f, 0.5f));
        environmentScript.wind = Prefab("Wind", "Environmental");
        environmentScript.wind.AddComponent<WindScript>();
        environmentScript.wind.AddComponent<Renderer>();
        environmentScript.snow = Prefab("Snow", "Environmental");
        environmentScript.snow.AddComponent<SnowScript>();
        environmentScript.snow.AddComponent<Renderer>();
        environmentScript.rain = Prefab("Rain", "Environmental");
        environmentScript.rain.AddComponent<SnowScript>();
        environmentScript.rain.AddComponent<Renderer>();

        BuildGround();
        Make("Ground Mover", Vector3.zero).AddComponent<MoveGroundScript>();

        var animals = Make("Animal Group", Vector3.zero).AddComponent<SpawnAnimals>();
        animals.spawnRate = AnimalSpawnRate;
        animals.speedMultiplier = 1;
        animals.pig = Animal("Pig", PigSpeed);
        animals.pig.AddComponent<PigScript>();
        animals.warthog = Animal("Warthog", WarthogSpeed);
        animals.warthog.AddComponent<WarthogScript>();
        animals.whitePig = Animal("White Pig", WhitePigSpeed);
        animals.whitePig.AddComponent<WhitePigScript>();
        animals.penguin = Animal("Penguin", PenguinSpeed);
        animals.penguin.AddComponent<PenguinScript>();
        animals.seal = Animal("Seal", SealSpeed);
        animals.seal.AddComponent<SealScript>();

        var gems = Make("Gem Group", Vector3.zero).AddComponent<SpawnGems>();
        gems.spawnRate = GemSpawnRate;
        gems.goldenGem = Gem("Golden Gem", GemValues[0]);
        gems.greenGem = Gem("Green Gem", GemValues[1]);
        gems.blueGem = Gem("Blue Gem", GemValues[2]);
        gems.redGem = Gem("Red Gem", GemValues[3]);
        gems.purpleGem = Gem("Purple Gem", GemValues[4]);

        var powerUps = Make("Powerup Group", Vector3.zero).AddComponent<SpawnPowerUps>();
        powerUps.spawnRate = PowerUpSpawnRate;
        powerUps.fryingPan = PowerUp("Frying Pan", 1);
        powerUps.airStrike = PowerUp("Air Strike", 2);
        powerUps.halo = PowerUp("Halo", 3);
        powerUps.meat = PowerUp("Meat", 4);
        powerUps.magnet = PowerUp("Magnet", 5);

        var fps = Make("FPS Counter", new Vector3(0.05f, 0.02f, 0));
        fps.AddComponent<GUIText>();
        fps.AddComponent<FPSCounter>();

        var gameScripts = Make("GameScripts", Vector3.zero);
        gameScripts.tag = "GameScripts";
        var logic = gameScripts.AddComponent<GameLogic>();
        logic.player = Runner();
        logic.smallClick = Sound("small click");
        logic.bigClick = Sound("big click");
        logic.music = new[] { Sound("menu music"), Sound("level 1 music"), Sound("level 2 music") };
        logic.musicOn = Image("music on");
        logic.musicOff = Image("music off");
        var upgrades = gameScripts.AddComponent<UpgradeScreenScript>();
        upgrades.unlockBlock = Image("unlocked block");
        upgrades.unlockBlockGrey = Image("grey block");
        upgrades.airStrikeTitle = Image("air strike title");
        upgrades.rampageTitle = Image("rampage title");
        upgrades.gemMagnetTitle = Image("gem magnet title");
        upgrades.gemMultiplierTitle = Image("gem multiplier title");
        upgrades.wayfarerTitle = Image("wayfarer title");
        upgrades.airStrikeText = Descriptions("air strike");
        upgrades.rampageText = Descriptions("rampage");
        upgrades.gemMagnetText = Descriptions("gem magnet");
        upgrades.gemMultiplierText = Descriptions("gem multiplier");
        upgrades.wayfarerText = Descriptions("wayfarer");
        gameScripts.AddComponent<InputHandlerScript>().anchorPoints = Anchors.ToList();
        gameScripts.AddComponent<AudioSource>();
    }

    /// <summary>Each screen's elements sit around its anchor point, so panning moves them in and out
    /// of view; the HUD pieces that slide between menu and run stay put while panning.</summary>
    private static void BuildInterface()
    {
        // Main menu.
        Slide(Gui("highscore", 0.5f, 0.93f, 0.3f, 0.04f), -0.3f, 0.04f);
        for (int i = 0; i < 5; i++) Slide(Digit("highscore" + i, 0.38f + 0.06f * i, 0.88f, false, i), -0.28f, 0.07f);
        Slide(Gui("mmgemicon", 0.3f, 0.8f, 0.05f, 0.04f), 0.3f, 0.15f);
        Slide(Gui("mmgemxicon", 0.36f, 0.8f, 0.04f, 0.04f), 0.3f, 0.15f);
        for (int i = 0; i < 5; i++) Slide(Digit("mmgems" + i, 0.42f + 0.06f * i, 0.8f, true, i), 0.2f, 0.15f);
        Gui("selectLevel", 0.3f, 0.68f, 0.25f, 0.05f);
        Gui("selectLevelLeft", 0.5f, 0.68f, 0.08f, 0.05f);
        Digit("selectLevel1", 0.6f, 0.68f, false, 4);
        Gui("selectLevelRight", 0.7f, 0.68f, 0.08f, 0.05f);
        Gui("selectWave", 0.3f, 0.6f, 0.25f, 0.05f);
        Gui("selectWaveLeft", 0.5f, 0.6f, 0.08f, 0.05f);
        Digit("selectWave0", 0.58f, 0.6f, false, 3);
        Digit("selectWave1", 0.64f, 0.6f, false, 4);
        Gui("selectWaveRight", 0.74f, 0.6f, 0.08f, 0.05f);
        Gui("start", 0.5f, 0.45f, 0.4f, 0.1f);
        Gui("spendgems", 0.5f, 0.3f, 0.4f, 0.08f);
        Gui("help", 0.2f, 0.12f, 0.2f, 0.08f);
        Gui("music", 0.8f, 0.12f, 0.2f, 0.08f);

        // Help, left of the menu.
        Gui("issuesorcomments", -0.65f, 0.7f, 0.5f, 0.08f);
        Gui("issuesarrow", -0.2f, 0.7f, 0.1f, 0.08f);
        Gui("privacypolicy", -0.65f, 0.55f, 0.5f, 0.08f);
        Gui("privacypolicyarrow", -0.2f, 0.55f, 0.1f, 0.08f);
        Gui("credits", -0.65f, 0.4f, 0.5f, 0.08f);
        Gui("creditsarrow", -0.2f, 0.4f, 0.1f, 0.08f);
        Gui("helpback", -0.85f, 0.08f, 0.15f, 0.06f);

        // Upgrade overview, right of the menu: one row per upgrade.
        string[] areas = { "airstrike", "rampage", "gemmagnet", "gemmultiplier", "wayfarer" };
        string[] blocks = { "airstrikeupgradeunlockblock", "rampageupgradeunlockblock", "gemmagnetupgradeunlockblock", "gemmultiplierunlockblock", "wayfarerunlockblock" };
        for (int row = 0; row < 5; row++)
        {
            float y = 0.8f - 0.15f * row;
            Gui(areas[row] + "area", 1.5f, y, 0.9f, 0.12f);
            Gui(areas[row] + "gemicon", 1.55f, y, 0.04f, 0.03f);
            for (int i = 0; i < 4; i++) Digit(areas[row] + "gems" + i, 1.6f + 0.05f * i, y, false, i);
            for (int i = 1; i <= 4; i++) Gui(blocks[row] + i, 1.14f + 0.06f * i, y - 0.03f, 0.05f, 0.02f);
        }
        Gui("back", 1.15f, 0.06f, 0.15f, 0.06f);

        // Upgrade info, right of the overview.
        Gui("upgradeinfotitle", 2.5f, 0.85f, 0.6f, 0.06f);
        Gui("upgradeinfodescription", 2.5f, 0.65f, 0.8f, 0.2f);
        for (int i = 0; i < 4; i++) Digit("upgradeinfogems" + i, 2.42f + 0.05f * i, 0.45f, false, i);
        for (int i = 1; i <= 3; i++) Gui("upgradeinfounlockblock" + i, 2.34f + 0.08f * i, 0.38f, 0.06f, 0.02f);
        Gui("buy", 2.5f, 0.25f, 0.3f, 0.08f);
        Gui("upgradeinfoback", 2.15f, 0.06f, 0.15f, 0.06f);

        // The run, above the menu: banners, HUD digits and the game-over screen.
        var gameOver = Gui("gameoverbackground", 0.5f, 1.5f, 1f, 1f);
        gameOver.color = new Color(0.5f, 0.5f, 0.5f, 0);
        gameOver.gameObject.AddComponent<GameOverBackgroundScript>();
        foreach (string banner in new[] { "wave", "bonus", "checkpoint", "unlockedlevel2", "getReady", "tiltToMove", "dontGetPushed", "gameover", "backArrow", "restartArrow", "twitter" })
        {
            Gui(banner, 0.5f, 1.5f, 0.4f, 0.05f).color = new Color(0.5f, 0.5f, 0.5f, 0);
        }
        Place("wave", 0.425f, 1.62f);
        Place("bonus", 0.5f, 1.72f);
        Place("checkpoint", 0.5f, 1.52f);
        Place("unlockedlevel2", 0.5f, 1.44f);
        Place("getReady", 0.5f, 1.56f);
        Place("gameover", 0.5f, 1.65f);
        Place("backArrow", 0.25f, 1.3f);
        Place("restartArrow", 0.75f, 1.3f);
        Place("twitter", 0.5f, 1.15f);
        GameObject.Find("unlockedlevel2").GetComponent<GUITexture>().enabled = false;
        Digit("wave0", 0.6f, 1.62f, false, 3).GetComponent<GUITexture>().color = new Color(1, 1, 1, 0);
        Digit("wave1", 0.7f, 1.62f, false, 4).GetComponent<GUITexture>().color = new Color(1, 1, 1, 0);
        var tilt = GameObject.Find("tiltToMove").AddComponent<TiltToMoveScript>();
        tilt.frames = new List<Texture2D> { Image("tilt left"), Image("tilt middle"), Image("tilt right") };
        tilt.animationStart = 1;
        tilt.frameInterval = 0.5f;
        for (int i = 0; i < 5; i++) Digit("score" + i, 0.3f + 0.06f * i, 1.95f, false, i);
        for (int i = 0; i < 5; i++) Digit("gems" + i, 0.45f + 0.1f * i, 1.88f, true, i).transform.localScale = new Vector3(0.125f, 0.075f, 1);

        // Overlays that stay on screen: the life bar and the pause screen.
        var lifeBar = Make("lifeBarFull", new Vector3(0.5f, 0.97f, 0));
        lifeBar.transform.localScale = new Vector3(0.6f, 0.02f, 1);
        lifeBar.AddComponent<LifeBarScript>().lifeBarTexture = Image("life bar");
        Gui("pausedbackground", 0.5f, 0.5f, 1f, 1f, false);
        Gui("paused", 0.5f, 0.55f, 0.5f, 0.1f, false).gameObject.AddComponent<PauseScript>();
        Gui("pausedWave", 0.4f, 0.45f, 0.25f, 0.05f, false);
        Digit("pausedWave0", 0.58f, 0.45f, false, 3, false);
        Digit("pausedWave1", 0.64f, 0.45f, false, 4, false);
    }

    /// <summary>A row of ground tiles; the last one spawns the next tile as the row scrolls.</summary>
    private static void BuildGround()
    {
        var tile = Make("Ground", new Vector3(0, 0, -12.5f));
        tile.tag = "Ground";
        var ground = tile.AddComponent<GroundScript>();
        ground.groundPrefab = GroundModel("SimpleGroundPrefab", "Untagged");
        ground.groundEndPrefab = GroundModel("SimpleGroundEndPrefab", "Untagged");
        ground.bridgePrefab = GroundModel("BridgeGroundPrefab", "Bridge");
        ground.icePrefab = GroundModel("IceGroundPrefab", "Ice");
        ground.iceAPrefab = GroundModel("IceGroundAPrefab", "Ice", -0.75f);
        ground.iceBPrefab = GroundModel("IceGroundBPrefab", "Ice", 0.75f);
        ground.iceCPrefab = GroundModel("IceGroundCPrefab", "Ice", 0f);
        ground.snowPrefab = GroundModel("SnowGroundPrefab", "Untagged");
        var model = (GameObject)Object.Instantiate(ground.groundPrefab, tile.transform.position, Quaternion.Euler(0, 180, 0));
        model.transform.parent = tile.transform;
        for (int i = 1; i < 17; i++)
        {
            var next = (GameObject)Object.Instantiate(tile, tile.transform.position + new Vector3(0, 0, 4.99f * i), Quaternion.identity);
            next.name = "Ground";
            next.GetComponent<GroundScript>().spawner = i == 16;
        }
    }

    /// <summary>A ground model: a collider on layer 11 whose top is at y 0.5, and a hole marker where
    /// the tile has one.</summary>
    private static GameObject GroundModel(string name, string tag, float holeX = float.NaN)
    {
        var model = Prefab(name, tag);
        model.layer = 11;
        model.AddComponent<Renderer>();
        Box(model, new Vector3(0, 0.25f, 0), new Vector3(4.6f, 0.5f, 5f));
        if (!float.IsNaN(holeX)) Child(model, "Hole", new Vector3(holeX, 0.5f, 0)).tag = "Hole";
        return model;
    }

    private static GameObject Runner()
    {
        var runner = Prefab("Player", "Player");
        runner.layer = 9;
        var script = runner.AddComponent<PlayerScript>();
        script.rocket = Rocket();
        script.grassFootstep = new List<AudioClip> { Sound("grass step") };
        script.woodFootstep = new List<AudioClip> { Sound("wood step") };
        script.iceFootstep = new List<AudioClip> { Sound("ice step") };
        script.snowFootstep = new List<AudioClip> { Sound("snow step") };
        runner.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        Box(runner, new Vector3(0, 0.5f, 0), new Vector3(0.5f, 1, 0.5f));
        runner.AddComponent<Animation>();
        runner.AddComponent<AudioSource>();
        Child(runner, "Mesh", Vector3.zero).AddComponent<Renderer>();
        foreach (string wave in new[] { "MagnetWave", "MagnetWave2" })
        {
            var magnetWave = Child(runner, wave, new Vector3(0, 0.5f, 0));
            magnetWave.AddComponent<Renderer>().enabled = false;
            magnetWave.AddComponent<MagnetWaveScript>().timer = wave == "MagnetWave" ? 0 : 1;
        }
        var halo = Child(runner, "HaloModelPrefab", new Vector3(0, 1.3f, 0));
        halo.AddComponent<Renderer>().enabled = false;
        Child(halo, "HaloLight", Vector3.zero).AddComponent<Light>().enabled = false;
        return runner;
    }

    private static GameObject Rocket()
    {
        var rocket = Prefab("Rocket", "Untagged");
        rocket.AddComponent<RocketScript>();
        rocket.AddComponent<Rigidbody>();
        rocket.AddComponent<AudioSource>();
        rocket.AddComponent<Renderer>();
        var explosion = Child(rocket, "Explosion", Vector3.zero);
        explosion.AddComponent<ExplosionScript>();
        explosion.AddComponent<Renderer>().enabled = false;
        explosion.AddComponent<Light>().enabled = false;
        return rocket;
    }

    private static GameObject Animal(string name, float speed)
    {
        var animal = Prefab(name, "Animal");
        animal.layer = 10;
        var script = animal.AddComponent<AnimalScript>();
        script.speed = speed;
        script.clip1 = Sound(name + " cry");
        script.clip2 = Sound(name + " grunt");
        script.clip3 = Sound(name + " squeal");
        script.clip4 = Sound(name + " death");
        var body = animal.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        Box(animal, Vector3.zero, new Vector3(0.6f, 0.5f, 0.9f));
        animal.AddComponent<Animator>();
        animal.AddComponent<AudioSource>();
        Child(animal, "Mesh", Vector3.zero).AddComponent<SkinnedMeshRenderer>();
        Child(animal, "Trail", Vector3.zero).AddComponent<TrailRenderer>().enabled = false;
        return animal;
    }

    private static GameObject Gem(string name, int value)
    {
        var gem = Prefab(name, "Gem");
        var script = gem.AddComponent<GemScript>();
        script.gemValue = value;
        script.collectSound = Sound("gem");
        var body = gem.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        Box(gem, Vector3.zero, new Vector3(0.3f, 0.3f, 0.3f)).enabled = false;
        gem.AddComponent<AudioSource>();
        gem.AddComponent<Renderer>();
        return gem;
    }

    private static GameObject PowerUp(string name, int id)
    {
        var powerUp = Prefab(name, "PowerUp");
        powerUp.AddComponent<PowerUpScript>().powerUp = id;
        powerUp.AddComponent<Renderer>();
        powerUp.AddComponent<AudioSource>();
        Child(powerUp, "Glow", Vector3.zero).AddComponent<Renderer>();
        Child(powerUp, "Text", Vector3.zero).AddComponent<Renderer>().enabled = false;
        return powerUp;
    }

    /// <summary>A scrolling obstacle; with a size it has a trigger collider, as plants do.</summary>
    private static GameObject Obstacle(string name, string tag, bool breakable, float treasureChance, Vector3? triggerSize)
    {
        var obstacle = Prefab(name, tag);
        var script = obstacle.AddComponent<StaticObstacleScript>();
        script.breakable = breakable;
        script.treasureChance = treasureChance;
        script.treasureMultiplier = 1;
        obstacle.AddComponent<Renderer>();
        obstacle.AddComponent<AudioSource>();
        if (triggerSize != null)
        {
            script.runOverSound = Sound(name + " rustle");
            Box(obstacle, Vector3.zero, triggerSize.Value).isTrigger = true;
            obstacle.AddComponent<Animator>();
        }
        return obstacle;
    }

    private static GameObject Rock()
    {
        var rock = Prefab("Rock", "Obstacle");
        var script = rock.AddComponent<StaticObstacleScript>();
        script.breakable = true;
        script.treasureChance = 25;
        script.treasureMultiplier = 1;
        script.breakSound = Sound("rock break");
        Box(rock, new Vector3(0, 0.1f, 0), new Vector3(0.6f, 0.6f, 0.6f));
        rock.AddComponent<Animator>();
        rock.AddComponent<AudioSource>();
        Child(rock, "Rock", Vector3.zero).AddComponent<Renderer>();
        Child(rock, "Broken Left", Vector3.zero).AddComponent<Renderer>().enabled = false;
        Child(rock, "Broken Right", Vector3.zero).AddComponent<Renderer>().enabled = false;
        var dust = Child(rock, "BreakDust", Vector3.zero);
        dust.AddComponent<ParticleSystem>();
        dust.AddComponent<Renderer>().enabled = false;
        return rock;
    }

    private static GUITexture Gui(string name, float x, float y, float width, float height, bool panned = true)
    {
        var element = Make(name, new Vector3(x, y, 0));
        element.transform.localScale = new Vector3(width, height, 1);
        var texture = element.AddComponent<GUITexture>();
        texture.texture = blank;
        if (panned) element.AddComponent<GUIElementScript>().maintainRatio = false;
        return texture;
    }

    /// <summary>A digit element; the wave digits also have the "100" glyph.</summary>
    private static GameObject Digit(string name, float x, float y, bool trackGems, int digit, bool panned = true)
    {
        var element = Gui(name, x, y, 0.05f, 0.04f, panned).gameObject;
        var score = element.AddComponent<ScoreScript>();
        score.trackGems = trackGems;
        score.currentDigit = digit;
        score.numberTextures = name == "wave1" || name == "pausedWave1" || name == "selectWave1" ? digits : digits.Take(10).ToArray();
        return element;
    }

    /// <summary>The element slides by the offset between its menu and run places.</summary>
    private static void Slide(GUITexture element, float dx, float dy)
    {
        element.GetComponent<GUIElementScript>().isStatic = true;
        var slide = element.gameObject.AddComponent<GUITextureScript>();
        slide.relativeToScreen = true;
        slide.displacement = new Rect(dx, dy, 0, 0);
    }

    private static void Slide(GameObject element, float dx, float dy) { Slide(element.GetComponent<GUITexture>(), dx, dy); }

    private static void Place(string name, float x, float y) { GameObject.Find(name).transform.localPosition = new Vector3(x, y, 0); }

    private static Texture2D[] Descriptions(string upgrade)
    {
        return Enumerable.Range(0, 5).Select(level => Image(upgrade + " level " + level)).ToArray();
    }

    private static GameObject Make(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.localPosition = position;
        return go;
    }

    private static GameObject Prefab(string name, string tag) { return new GameObject(name) { tag = tag, isPrefab = true }; }

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    private static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    private static Texture2D Image(string name) { return new Texture2D(64, 64) { name = name }; }
    private static AudioClip Sound(string name) { return new AudioClip { name = name }; }
}
