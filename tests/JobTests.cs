/*
 * Drives the whole game through the Play helpers, one test per job. Each test launches with chosen
 * saved values and acts through the same command strings that taps, tilts and back presses become.
 * It lets simulated time pass with Wait, then checks game state, on-screen textures, saved
 * preferences and the printed output. Script fields are set only to skip ahead, for example
 * setting distance to end a wave. Play.Launch comes first in every test because it gives the run
 * its own save folder and fixed seed, and Relaunch reuses that folder.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;
using State = GameLogic.GameState;
using Upgrade = UpgradeScreenScript.UpgradeType;

/// <summary>One short test for each job of the game, played from the start as a player would.</summary>
public class JobTests
{
    [Fact]
    public void Job01_LaunchToTheMainMenu()
    {
        // Each saved value shows up on the menu: a highscore of 4217, the air strike at level 1, a
        // best wave of 12 on level 1, and level 2 unlocked.
        Game game = Play.Launch(("gemCount", 800), ("highscore", 4217), ("airStrikeUpgrade", 1), ("maxWave1", 12), ("maxLevel", 2));
        GameLogic logic = game.Logic;

        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        // The screen is kept awake both through Unity's setting and through the printed platform
        // call.
        Assert.Contains("getWindow().addFlags(128)", Play.Printed.ToString());
        Assert.Contains("Ads: show banner MainMenu", Play.Printed.ToString());
        Assert.Equal(State.Main_Menu, logic.currentState);
        Assert.Equal(800, logic.gemCount);
        // The saved airStrikeUpgrade value of 1 must reach the upgrade table.
        Assert.Equal(1, logic.GetComponent<UpgradeScreenScript>().upgradeLevel[Upgrade.AirStrike]);
        Assert.True(logic.BGMusic.isPlaying);
        Assert.Equal("menu music", logic.BGMusic.clip.name);
        // The five highscore digit objects, left to right, spell 4217 padded to 04217.
        Assert.Equal(new[] { 0, 4, 2, 1, 7 }, Enumerable.Range(0, 5).Select(i => Play.Script<ScoreScript>("highscore" + i).forceNumber));
        // With the air strike at level 1, its four price digits read 2, 0, 0, 0.
        Assert.Equal(new[] { 2, 0, 0, 0 }, Enumerable.Range(0, 4).Select(i => Play.Script<ScoreScript>("airstrikegems" + i).forceNumber));
        Assert.Equal(new Color(1.0f, 0.6f, 0.0f), Play.Gui("spendgems").color);
        // The right level arrow is enabled only because maxLevel 2 was saved.
        Assert.True(Play.Gui("selectLevelRight").enabled);
        // With a best wave of 12, the start-wave picker shows the digits 1 and 0.
        Assert.Equal(new[] { "1", "0" }, new[] { "selectWave0", "selectWave1" }.Select(n => Play.Gui(n).texture.name));
        GameObject[] ground = GameObject.FindGameObjectsWithTag("Ground");
        // The opening ground is 17 tiles, all of the plain kind.
        Assert.Equal(17, ground.Length);
        Assert.All(ground, tile => Assert.Equal("SimpleGroundPrefab", tile.transform.GetChild(0).name));
    }

    [Fact]
    public void Job02_MusicToggle()
    {
        Game game = Play.Launch();
        // Tapping music mutes it and swaps the button texture, and both must survive a relaunch on
        // the same save folder.
        game.Run("tap music");
        Assert.False(game.Logic.BGMusic.enabled);
        Assert.Equal("music off", Play.Gui("music").texture.name);

        // Back on the main menu quits, as Job14 also checks, before the game is relaunched on the
        // same folder.
        game.Run("back");
        game = Play.Relaunch();
        Assert.False(game.Logic.BGMusic.enabled);
        Assert.Equal("music off", Play.Gui("music").texture.name);
        // Tapping again turns the music back on, and it starts playing.
        game.Run("tap music");
        Assert.True(game.Logic.BGMusic.isPlaying);
    }

    [Fact]
    public void Job03_HelpAndLinks()
    {
        Game game = Play.Launch();
        game.Run("tap help");
        // Screens pan over about a second, so the status is read only after the wait.
        game.Run("wait 1");
        Assert.Contains("screen HELP", game.Status());
        game.Run("tap issuesorcomments");
        game.Run("tap privacypolicyarrow");
        game.Run("tap credits");
        // Every OpenURL call lands in the printed output, so one snapshot taken after all three
        // taps covers them all.
        string printed = Play.Printed.ToString();
        Assert.Contains("Analytics: enterHelp", printed);
        Assert.Contains("OpenURL mailto:", printed);
        Assert.Contains("OpenURL https://stampede-game.example/stampede/privacy-policy/", printed);
        Assert.Contains("OpenURL https://stampede-game.example/stampede/credits/", printed);
        game.Run("tap helpback");
        // Run returns the status text, so the wait and the screen check share one line.
        Assert.Contains("screen MAINMENU", game.Run("wait 1"));
    }

    [Fact]
    public void Job04_StartARun()
    {
        Game game = Play.Launch();
        GameLogic logic = game.Logic;
        // The menu's height and the nearest ground tile are recorded so the test can later prove
        // the menu slid away and the ground scrolled.
        float menuY = GameObject.Find("highscore0").transform.position.y;
        Vector3 firstTile = GameObject.FindGameObjectsWithTag("Ground").Select(g => g.transform.position).OrderBy(p => p.z).First();
        game.Run("tap start");
        game.Wait(1);
        // One second after start, the game is already announcing the first wave.
        Assert.Equal(State.New_Wave, logic.currentState);
        Assert.NotEqual(menuY, GameObject.Find("highscore0").transform.position.y);
        Assert.True(Play.Gui("wave").color.a > 0);
        game.Wait(2.5f);
        Assert.Equal("level 1 music", logic.BGMusic.clip.name);
        GameObject runner = Play.Runner;
        // The runner appears above the ground and drops in, standing at 0.5 two seconds later.
        Assert.True(runner.transform.position.y > 1);
        game.Wait(2);
        Assert.Equal(0.5f, runner.transform.position.y, 2);
        // The shield keeps the runner blinking, so twelve seconds of play cannot end in a
        // collision.
        Play.Shield();

        game.Wait(12);
        Assert.True(GameObject.FindGameObjectsWithTag("Animal").Length > 0);
        Assert.True(GameObject.FindGameObjectsWithTag("Gem").Length > 0);
        // After 12 seconds the runner has covered at least 12 units, and the score only has to
        // stay above -2.
        Assert.True(logic.currentScore > -2 && logic.distance >= 12);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Ground"), g => g.transform.position == firstTile);
        // Setting distance to 41 ends wave 1 early. The game winds down within 3 seconds and
        // starts wave 2 within 30, clearing every animal and saving 2 as the best wave of level 1.
        logic.distance = 41;
        Play.WaitFor(game, () => logic.currentState == State.Wind_Down, 3);
        Play.WaitFor(game, () => logic.currentState == State.New_Wave, 30);
        Assert.Equal(2, logic.waveNumber);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Animal"));
        Assert.Equal(2, PlayerPrefs.GetInt("maxWave1"));
    }

    [Fact]
    public void Job05_SteerByTilting()
    {
        Game game = Play.Launch();
        // A slanted tilt is set before the run starts, and the runner still begins at x 0.
        game.Run("tilt 0.2 0 -0.98");
        Play.StartRun(game);
        Transform runner = Play.Runner.transform;
        Assert.Equal(0, runner.position.x, 2);

        // A stronger sideways tilt moves the runner about 2 units right within a second.
        game.Run("tilt 0.5 0 -0.87");
        game.Wait(1);
        Assert.InRange(runner.position.x, 1.95f, 2.06f);
        // Changing the second tilt component to 0.5 moves the runner along z to about -5.5. Making
        // it -0.5 takes the runner to about -9 in 1.5 seconds.
        game.Run("tilt 0.2 0.5 -0.85");
        game.Wait(1);
        Assert.InRange(runner.position.z, -5.6f, -5.4f);
        game.Run("tilt -0.2 -0.5 -0.85");
        game.Wait(1.5f);
        Assert.InRange(runner.position.z, -9.1f, -8.9f);
    }

    [Fact]
    public void Job06_CollectGems()
    {
        // Starting from 40 gems keeps the gem total and its digits easy to read.
        Game game = Play.Launch(("gemCount", 40));
        GameLogic logic = game.Logic;
        Transform runner = Play.StartRun(game).transform;
        int score = logic.currentScore;
        // A gem of kind 2 is spawned one unit ahead, straight in the runner's path.
        Play.Script<SpawnGems>("Gem Group").spawnGem(runner.position + new Vector3(0, 0, 1), 2);
        game.Wait(1.5f);

        // That gem is expected to be worth 5 gems and 10 points. The total goes from 40 to 45,
        // shown as the digits 0, 0, 0, 4, 5, and the private lifePercent reaches 1.35.
        Assert.Equal(45, logic.gemCount);
        Assert.Equal(score + 10, logic.currentScore);
        Assert.Equal(1.35f, Play.Get<float>(Play.Script<LifeBarScript>("lifeBarFull"), "lifePercent"), 3);
        Assert.Equal(45, logic.displayGemCount);
        Assert.Equal(new[] { "0", "0", "0", "4", "5" }, Enumerable.Range(0, 5).Select(i => Play.Gui("mmgems" + i).texture.name));
    }

    [Fact]
    public void Job07_PowerUps()
    {
        Game game = Play.Launch();
        GameLogic logic = game.Logic;
        GameObject runner = Play.StartRun(game);
        var spawner = Play.Script<SpawnPowerUps>("Powerup Group");
        var player = runner.GetComponent<PlayerScript>();

        RocketScript rocket = null;
        // Each power-up kind from 1 to 5 is spawned, then moved one unit up and half a unit ahead
        // of the runner so the next 0.1 seconds picks it up.
        for (int id = 1; id <= 5; id++)
        {
            int score = logic.currentScore;
            spawner.spawnPowerUp(id);
            GameObject powerUp = GameObject.FindGameObjectsWithTag("PowerUp").Last();
            powerUp.transform.position = runner.transform.position + new Vector3(0, 1, 0.5f);
            game.Wait(0.1f);
            Assert.Equal(id, player.powerUp);
            // Kind 3 is worth 100 points and every other kind 50.
            Assert.Equal(score + (id == 3 ? 100 : 50), logic.currentScore);
            // The rocket is kept from the first pass in which exactly one RocketScript exists, so
            // its explosion can be checked after the loop.
            rocket = rocket ?? (RocketScript)Object.FindObjectsOfType(typeof(RocketScript)).SingleOrDefault();
        }
        // After all five pickups, the runner holds an extra life, super speed and an 18-second
        // magnet at the same time.
        Assert.True(player.extraLife);
        Assert.True(logic.superSpeed);
        Assert.True(Play.Get<bool>(player, "magnetOn"));
        Assert.Equal(18, Play.Get<float>(player, "magnetTimer"), 0);
        var ring = runner.transform.Find("MagnetWave").GetComponent<MagnetWaveScript>();
        // With the ring's timer set to 0.99, its scale must be back near 0 one frame later.
        ring.timer = 0.99f;
        game.Wait(Game.FrameTime);
        Assert.InRange(ring.transform.localScale.x, 0, 0.01f);
        game.Wait(2);
        // Two seconds later, super speed runs the ground at three times its base speed, the
        // runner's mesh is red, and the rocket has exploded.
        Assert.Equal(3 * logic.groundSpeed, logic.currentGroundSpeed, 3);
        Assert.Equal(Color.red, runner.transform.Find("Mesh").GetComponent<Renderer>().material.color);
        Assert.True(Play.Get<bool>(rocket, "exploded"));
    }

    [Fact]
    public void Job08_Animals()
    {
        Game game = Play.Launch();
        GameLogic logic = game.Logic;
        Transform runner = Play.StartRun(game).transform;
        game.Wait(4);
        // In the opening seconds of level 1, only pigs are spawned.
        Assert.All(GameObject.FindGameObjectsWithTag("Animal"), a => Assert.Equal("Pig", a.name));

        var spawner = Play.Script<SpawnAnimals>("Animal Group");
        // A pig is spawned and then placed 0.8 ahead of the runner at its height, so the next
        // frames bring a collision.
        spawner.spawnAnimal(spawner.pig, 3, runner.position.z + 1.5f);
        GameObject pig = GameObject.FindGameObjectsWithTag("Animal").Last();
        pig.transform.position = new Vector3(runner.position.x, 0.75f, runner.position.z + 0.8f);
        float z = runner.position.z;
        game.Wait(0.3f);
        // Without a shield, the collision throws the runner back by more than one unit.
        Assert.True(runner.position.z < z - 1);

        int score = logic.currentScore;
        // Killing the pig adds one point, sends it above y 1 and starts its fade. Five seconds
        // later Unity reports the destroyed object as null.
        pig.GetComponent<AnimalScript>().Die(runner.position, 1);
        game.Wait(0.5f);
        Assert.Equal(score + 1, logic.currentScore);
        Assert.True(pig.transform.position.y > 1);
        Assert.True(pig.GetComponent<AnimalScript>().getFade());
        game.Wait(5);
        Assert.True(pig == null);
    }

    [Fact]
    public void Job09_Obstacles()
    {
        Game game = Play.Launch();
        Transform runner = Play.StartRun(game).transform;
        var environment = Play.Script<EnvironmentScript>("Environment Group");
        // The rock is created just ahead, so the runner hits it within half a second.
        var rock = (GameObject)Object.Instantiate(environment.rock, runner.position + new Vector3(0, 0.15f, 0.6f), Quaternion.identity);
        rock.name = "Rock";
        float z = runner.position.z;
        game.Wait(0.5f);
        // The rock pushes the runner back by more than 1.5 and stays ahead of it.
        Assert.True(runner.position.z < z - 1.5f);
        Assert.True(rock.transform.position.z > runner.position.z);

        // A treasure chance of 100 makes the break always drop gems, between 3 and 5 of them.
        rock.GetComponent<StaticObstacleScript>().treasureChance = 100;
        rock.GetComponent<StaticObstacleScript>().Break(true);
        Assert.InRange(GameObject.FindGameObjectsWithTag("Gem").Length, 3, 5);
        // Breaking hides the whole rock, shows the broken pieces and turns off the collider. After
        // 3.1 seconds the rock is gone and its 3 to 5 gems are in gemCount.
        Assert.False(rock.transform.Find("Rock").GetComponent<Renderer>().enabled);
        Assert.True(rock.transform.Find("Broken Left").GetComponent<Renderer>().enabled);
        Assert.False(rock.GetComponent<Collider>().enabled);
        game.Wait(3.1f);
        Assert.True(rock == null);
        Assert.InRange(game.Logic.gemCount, 3, 5);
    }

    [Fact]
    public void Job10_GroundAndWeather()
    {
        Game game = Play.Launch();
        var environment = Play.Script<EnvironmentScript>("Environment Group");
        // Resetting the ground for level 2 lays only ice and snow tiles.
        GroundScript.ResetGround(2, 1);
        game.Wait(0.1f);
        Assert.All(GameObject.FindGameObjectsWithTag("Ground"), g => Assert.Contains(g.transform.GetChild(0).name, new[] { "IceGroundPrefab", "SnowGroundPrefab" }));

        // A blizzard queued over 2 seconds is current after 1 second, but its fog has not yet
        // reached 0.0725. By 2.5 seconds the fog has reached it and snow is present.
        environment.queuePreset(EnvironmentScript.EnvironmentPreset.Blizzard, 2);
        game.Wait(1);
        Assert.Equal(EnvironmentScript.EnvironmentPreset.Blizzard, environment.currentPreset);
        Assert.NotEqual(0.0725f, RenderSettings.fogDensity, 3);
        game.Wait(1.5f);
        Assert.Equal(0.0725f, RenderSettings.fogDensity, 3);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Environmental"), g => g.name == "Snow");
    }

    [Fact]
    public void Job11_BonusWaves()
    {
        Game game = Play.Launch(("maxWave1", 25));
        GameLogic logic = game.Logic;
        Play.StartRun(game);
        Play.Shield();
        // Jumping to wave 28 and finishing it makes wave 29 a bridge-and-blizzard bonus wave, with
        // its banner visible.
        logic.waveNumber = 28;
        Play.NextWave(game);
        game.Wait(0.5f);
        Assert.Equal(GameLogic.BonusWaveType.BridgeBlizzard, logic.bonusType);
        Assert.True(Play.Gui("bonus").enabled && Play.Gui("bonus").color.a > 0);
        game.Wait(2);
        Assert.Equal(EnvironmentScript.EnvironmentPreset.Blizzard, Play.Script<EnvironmentScript>("Environment Group").currentPreset);
        // Distance 60 does not end this bonus wave at once. It is still playing a second later and
        // winding down after eight more, with bridge tiles laid.
        logic.distance = 60;
        game.Wait(1);
        Assert.Equal(State.Playing, logic.currentState);
        game.Wait(8);
        Assert.Equal(State.Wind_Down, logic.currentState);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Ground"), g => g.transform.GetChild(0).name == "BridgeGroundPrefab");
    }

    [Fact]
    public void Job12_ExtraLifeAndGameOver()
    {
        Game game = Play.Launch(("highscore", 3), ("gemCount", 20));
        GameLogic logic = game.Logic;
        GameObject runner = Play.StartRun(game);
        // Filling the life bar with 100 is expected to grant the extra life that the fall below
        // uses up.
        Play.Script<LifeBarScript>("lifeBarFull").addLife(100);
        game.Wait(0.1f);
        // Dropping the runner to y -3 kills it. A new runner object replaces it, and the new one
        // has no extra life.
        runner.transform.position = new Vector3(0, -3, -7);
        game.Wait(0.1f);
        Assert.True(runner == null);
        Assert.NotNull(Play.Runner);
        Assert.False(Play.Runner.GetComponent<PlayerScript>().extraLife);

        // Score and gems are set just before the fatal push back to z -12 so the save can be
        // checked: 42 beats the stored 3, and 30 gems are written.
        logic.currentScore = 42;
        logic.gemCount = 30;
        Play.Runner.transform.position = new Vector3(0, 0.5f, -12);
        game.Wait(2);
        Assert.Equal(State.Game_Over, logic.currentState);
        Assert.Null(Play.Runner);
        Assert.Equal(42, PlayerPrefs.GetInt("highscore"));
        Assert.Equal(30, PlayerPrefs.GetInt("gemCount"));
        Assert.True(Play.Gui("gameover").color.a > 0);
    }

    [Fact]
    public void Job13_GameOverScreen()
    {
        // The score equals the stored highscore of 10, and the tweet text, URL-encoded, still
        // calls it a highscore on wave 1.
        Game game = Play.Launch(("highscore", 10));
        GameLogic logic = game.Logic;
        Play.StartRun(game);
        logic.currentScore = 10;
        Play.Runner.transform.position = new Vector3(0, -3, -7);
        game.Wait(2);
        game.Run("tap twitter");
        Assert.Contains("HIGHSCORE%20of%2010%20on%20wave%201%20", Play.Printed.ToString());

        // Restart begins a fresh run at once. After a second death, the back arrow returns to the
        // main menu, which finishes panning within two seconds.
        game.Run("tap restartArrow");
        Assert.Equal(State.Starting_Game, logic.currentState);
        game.Wait(4);
        Play.Runner.transform.position = new Vector3(0, -3, -7);
        game.Wait(2);
        game.Run("tap backArrow");
        Assert.Equal(State.Main_Menu, logic.currentState);
        Assert.Contains("screen MAINMENU", game.Run("wait 2"));
    }

    [Fact]
    public void Job14_Pause()
    {
        Game game = Play.Launch(("gemCount", 5));
        GameLogic logic = game.Logic;
        GameObject runner = Play.StartRun(game);
        // A tap at screen point 240, 400 during play toggles pause. Paused means time scale 0, the
        // runner's animation off, the banner showing wave 1, and distance frozen for three
        // seconds.
        game.Run("tap 240 400");
        game.Wait(0.1f);
        Assert.True(logic.paused);
        Assert.Equal(0, Time.timeScale);
        Assert.False(runner.GetComponent<Animation>().enabled);
        Assert.True(Play.Gui("paused").enabled && Play.Gui("pausedWave1").enabled);
        Assert.Equal("1", Play.Gui("pausedWave1").texture.name);
        int distance = logic.distance;
        game.Wait(3);
        Assert.Equal(distance, logic.distance);
        game.Run("tap 240 400");
        Assert.False(logic.paused);
        Assert.Equal(1, Time.timeScale);

        // Each back press steps out one level: the first pauses, the second leaves to the main
        // menu and saves the gem count, and the third, on the menu, quits.
        game.Run("back");
        Assert.True(logic.paused);
        logic.gemCount = 9;
        game.Run("back");
        Assert.Equal(State.Main_Menu, logic.currentState);
        Assert.Equal(9, PlayerPrefs.GetInt("gemCount"));
        game.Run("back");
        Assert.Contains("Quit", Play.Printed.ToString());

        // On a fresh launch, the leave command pauses the run and saves the gems right away.
        game = Play.Relaunch();
        Play.StartRun(game);
        game.Logic.gemCount = 11;
        game.Run("leave");
        Assert.True(game.Logic.paused);
        Assert.Equal(11, PlayerPrefs.GetInt("gemCount"));
    }

    [Fact]
    public void Job15_Upgrades()
    {
        Game game = Play.Launch(("gemCount", 800), ("airStrikeUpgrade", 4));
        GameLogic logic = game.Logic;
        var upgrades = logic.GetComponent<UpgradeScreenScript>();
        // With the air strike at level 4, its first price digit is hidden.
        Assert.False(Play.Gui("airstrikegems0").enabled);
        game.Run("tap spendgems");
        game.Run("wait 1");
        game.Run("tap gemmagnetarea");
        game.Run("wait 1");
        Assert.Equal("gem magnet title", Play.Gui("upgradeinfotitle").texture.name);
        // The gem magnet's price digits read 0, 7, 5, 0, that is 750.
        Assert.Equal(new[] { 0, 7, 5, 0 }, Enumerable.Range(0, 4).Select(i => Play.Script<ScoreScript>("upgradeinfogems" + i).forceNumber));
        Assert.Equal(new Color(1f, 0.455f, 0.015f, 1), Play.Gui("buy").color);

        // Buy, followed by a tap at 450, 200, completes the purchase. 800 minus 750 leaves 50
        // gems, the magnet reaches level 1 and is saved, and its row now reads 2, 5, 0, 0.
        game.Run("tap buy");
        game.Run("tap 450 200");
        Assert.Equal(50, logic.gemCount);
        Assert.Equal(1, upgrades.upgradeLevel[Upgrade.GemMagnet]);
        Assert.Equal(1, PlayerPrefs.GetInt("gemMagnetUpgrade"));
        Assert.Equal(new[] { 2, 5, 0, 0 }, Enumerable.Range(0, 4).Select(i => Play.Script<ScoreScript>("gemmagnetgems" + i).forceNumber));
        // After a second the upgrade screen is still shown, and back then returns to the menu.
        Assert.Contains("screen UPGRADE ", game.Run("wait 1"));
        game.Run("tap back");
        Assert.Contains("screen MAINMENU", game.Run("wait 1"));
    }

    [Fact]
    public void Job16_LevelAndStartWaveChoice()
    {
        Game game = Play.Launch(("maxWave1", 27));
        GameLogic logic = game.Logic;
        // Level 2 is still locked, so the right arrow is off. The run starts at wave 25 from a
        // best of 27, with a ground speed of 4.48.
        Assert.False(Play.Gui("selectLevelRight").enabled);
        Play.StartRun(game);
        Assert.Equal(25, logic.waveNumber);
        Assert.Equal(4.48f, logic.groundSpeed, 3);
        Play.Shield();
        // Finishing wave 29 unlocks level 2, shows the notice and saves maxLevel 2.
        logic.waveNumber = 29;
        Play.NextWave(game);
        Assert.True(Play.Gui("unlockedlevel2").enabled);
        Assert.Equal(2, PlayerPrefs.GetInt("maxLevel"));

        // The first back press pauses and the second leaves to the menu.
        game.Run("back");
        game.Run("back");
        game.Wait(2);
        // Choosing level 2 sets the ground speed to 4, lays ice nearest the runner, and leaves no
        // lower start wave to pick.
        game.Run("tap selectLevelRight");
        Assert.Equal("2", Play.Gui("selectLevel1").texture.name);
        Assert.Equal(4f, logic.groundSpeed, 3);
        Assert.Equal("IceGroundPrefab", GameObject.FindGameObjectsWithTag("Ground").OrderBy(g => g.transform.position.z).First().transform.GetChild(0).name);
        Assert.False(Play.Gui("selectWaveLeft").enabled);
        game.Run("tap selectLevelLeft");
        Assert.Equal("1", Play.Gui("selectLevel1").texture.name);
        // Back on level 1, after the left wave arrow, the run starts at wave 25.
        game.Run("tap selectWaveLeft");
        Play.StartRun(game);
        Assert.Equal(25, logic.waveNumber);
    }

    [Fact]
    public void Job17_SavedProgress()
    {
        // With an old maxWave of 140 saved, the game reads maxWave1 as 100.
        Game game = Play.Launch(("maxWave", 140), ("highscore", 90), ("maxWave2", 4));
        GameLogic logic = game.Logic;
        Assert.Equal(100, PlayerPrefs.GetInt("maxWave1"));
        // Saving lower values than those stored, wave 3 on level 2 and a score of 20, must not
        // lower the best of 4 and 90.
        logic.SaveMaxWave(2, 3);
        logic.SaveHighscore(20);
        logic.gemCount = 12;
        logic.SavePlayerPrefs();

        // This 0 goes only into the running store. The relaunch copies the folder's files and
        // reads 12, which shows SavePlayerPrefs wrote the value to disk.
        PlayerPrefs.SetInt("gemCount", 0);
        game = Play.Relaunch(true);
        Assert.Equal(12, game.Logic.gemCount);
        Assert.Equal(90, game.Logic.GetHighScore());
        Assert.Equal(4, game.Logic.GetMaxWave(2));
        Assert.Equal(100, game.Logic.GetMaxWave(1));
    }

    [Fact]
    public void Job18_ScreenPanning()
    {
        Game game = Play.Launch();
        Transform credits = GameObject.Find("credits").transform;
        // The credits sit left of the screen on the menu and at x 0.35 once the help screen has
        // panned in.
        Assert.True(credits.position.x < 0);
        game.Run("tap help");
        game.Wait(1);
        Assert.Equal(0.35f, credits.position.x, 3);

        game.Run("tap helpback");
        // A drag from x 72 to x 300 pans to help as well.
        Input.Touch(new Vector3(72, 64, 0), true);
        game.Wait(Game.FrameTime);
        Input.Touch(new Vector3(300, 64, 0), false);
        Assert.Contains("screen HELP", game.Run("wait 1"));
        Assert.Equal(0.35f, credits.position.x, 3);

        game.Run("tap helpback");
        game.Wait(1);
        // A second tap on start during the start transition shows paused in the status, and the
        // start screen follows a second later.
        game.Run("tap start");
        Assert.Contains("paused", game.Run("tap start"));
        Assert.Contains("screen START", game.Run("wait 1"));
    }

    [Fact]
    public void Job19_Wave100()
    {
        // A best of 100 starts the run at wave 100, and the wave digits show 100.
        Game game = Play.Launch(("maxWave1", 100));
        GameLogic logic = game.Logic;
        var environment = Play.Script<EnvironmentScript>("Environment Group");
        Play.StartRun(game);
        Play.Shield();
        Assert.Equal(100, logic.waveNumber);
        Assert.Equal("100", Play.Gui("wave1").texture.name);
        // Distance 125 does not end wave 100. The run keeps playing as wave 100 under the sunset
        // preset.
        logic.distance = 125;
        game.Wait(2);
        Assert.Equal(State.Playing, logic.currentState);
        Assert.Equal(100, logic.waveNumber);
        Assert.Equal(EnvironmentScript.EnvironmentPreset.Sunset, environment.currentPreset);
    }

    [Fact]
    public void Job20_FpsCounter()
    {
        Game game = Play.Launch();
        // The counter is blank at launch and reads 60 fps after 0.6 seconds of fixed-length
        // frames.
        Assert.Equal("", Play.Script<GUIText>("FPS Counter").text);
        game.Wait(0.6f);
        Assert.Equal("60 fps", Play.Script<GUIText>("FPS Counter").text);
    }

    [Fact]
    public void Job21_ShareOnFacebook()
    {
        Play.Launch();
        // Each argument is percent-encoded into the dialog address: a space becomes %20, & becomes
        // %26, : becomes %3A, % becomes %25 and / becomes %2F.
        SocialShareScript.ShareOnFacebook("https://example.org/a b", "pic&1", "My name", "cap", "Score: 100%", "https://example.org/done");
        Assert.Contains("OpenURL http://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=https%3A%2F%2Fexample.org%2Fa%20b&picture=pic%261&name=My%20name&caption=cap&description=Score%3A%20100%25&redirect_uri=https%3A%2F%2Fexample.org%2Fdone", Play.Printed.ToString());
    }
}
