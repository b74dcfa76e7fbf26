/*
 * Rebuilds the ground rows for a chosen level, wave and bonus wave, then checks which tile types
 * appear and which may follow which. Some tests also check the obstacles, mud, wind gusts and
 * holes that come with those tiles. Rows resets the ground six times so that each rule is checked
 * over several random rebuilds. The other tests change single tiles with changeGround and watch
 * the result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Bonus = GameLogic.BonusWaveType;

/// <summary>Which ground tile follows which, per level, wave and bonus wave, and what lies on it.</summary>
public class GroundTests
{
    /// <summary>The tile models, nearest first, over several rebuilds of the row.</summary>
    private static List<string[]> Rows(Game game, int level, int wave, Bonus bonus = Bonus.None)
    {
        // Sets bonusType before every rebuild, so later Rows calls in the same game keep this
        // bonus unless they pass another one.
        game.Logic.bonusType = bonus;
        var rows = new List<string[]>();
        for (int i = 0; i < 6; i++)
        {
            GroundScript.ResetGround(level, wave);
            // Waits one frame after each reset so the new tiles exist before they are read.
            game.Wait(Game.FrameTime);
            // A tile's name comes from its first child with "Ground" and "Prefab" stripped: a
            // child named "GroundIceCPrefab" reads as "IceC".
            rows.Add(GameObject.FindGameObjectsWithTag("Ground").OrderBy(g => g.transform.position.z).Select(g => g.transform.GetChild(0).name.Replace("Ground", "").Replace("Prefab", "")).ToArray());
        }
        return rows;
    }

    private static IEnumerable<string[]> Pairs(List<string[]> rows)
    {
        // Pairs each tile with the next one in the same row only; the last tile of one row is
        // never paired with the first of the next.
        return rows.SelectMany(row => row.Zip(row.Skip(1), (a, b) => new[] { a, b }));
    }

    [Fact]
    public void LevelOneLaysGrassAndFromWave30BridgesThatEndBeforeGrass()
    {
        Game game = Play.Launch();
        Assert.All(Rows(game, 1, 29).SelectMany(r => r), tile => Assert.Equal("Simple", tile));
        List<string[]> rows = Rows(game, 1, 40);
        Assert.Contains("Bridge", rows.SelectMany(r => r));
        Assert.All(Pairs(rows).Where(p => p[0] == "Bridge"), p => Assert.Contains(p[1], new[] { "Bridge", "SimpleEnd" }));
        Assert.All(Pairs(rows).Where(p => p[0] == "SimpleEnd"), p => Assert.Equal("Simple", p[1]));
    }

    [Fact]
    public void LevelTwoLaysIceWithSnowAndFromWave50HolesEachFollowedByIce()
    {
        Game game = Play.Launch();
        // A four-letter name starting with "Ice" rules out plain "Ice" but catches names like
        // "IceC".
        Assert.DoesNotContain(Rows(game, 2, 49).SelectMany(r => r), tile => tile.Length == 4 && tile.StartsWith("Ice"));
        List<string[]> rows = Rows(game, 2, 60);
        Assert.Contains("Snow", rows.SelectMany(r => r));
        Assert.Contains(rows.SelectMany(r => r), tile => tile.Length == 4 && tile.StartsWith("Ice"));
        Assert.All(Pairs(rows).Where(p => p[0] != "Ice"), p => Assert.Equal("Ice", p[1]));
    }

    [Fact]
    public void BonusWavesLayTheirOwnGround()
    {
        Game game = Play.Launch();
        // Skip(1) leaves out the nearest tile of every row, so only the rest must match the bonus
        // tile.
        Assert.All(Rows(game, 1, 29, Bonus.BridgeBlizzard).SelectMany(r => r.Skip(1)), tile => Assert.Equal("Bridge", tile));
        Assert.All(Rows(game, 2, 29, Bonus.SlushStorm).SelectMany(r => r.Skip(1)), tile => Assert.Equal("Snow", tile));
        List<string[]> holes = Rows(game, 2, 64, Bonus.Holes);
        Assert.All(holes, row => Assert.Equal("IceC", row[1]));
        // The pairs of all rows are flattened first, so Skip(1) drops only the first pair of the
        // first row. After that, no tile may repeat its neighbour.
        Assert.All(Pairs(holes).Skip(1), p => Assert.NotEqual(p[0], p[1]));
        List<string[]> icy = Rows(game, 2, 99, Bonus.IcyWindStorm);
        Assert.All(icy.SelectMany(r => r), tile => Assert.StartsWith("Ice", tile));
        // An icy wind storm must leave a wind direction set.
        Assert.NotEqual(0, GroundScript.currentWindDirection);
    }

    [Fact]
    public void RocksComeFromWave5MudFromWave60AndTreasureRocksOnlyOnWave100()
    {
        Game game = Play.Launch();
        var environment = GameObject.Find("Environment Group").transform;
        Rows(game, 1, 4);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Obstacle"), g => g.name == "Rock");
        Assert.Contains(GameObject.FindGameObjectsWithTag("Obstacle"), g => g.name == "Plant");
        Rows(game, 1, 59);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Obstacle"), g => g.name == "Rock");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Mud"));
        // Below wave 100, every obstacle's treasureChance stays under 100.
        Assert.All(GameObject.FindGameObjectsWithTag("Obstacle"), g => Assert.True(g.GetComponent<StaticObstacleScript>().treasureChance < 100));
        Rows(game, 1, 60);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Mud"));
    }

    [Fact]
    public void WindGustsCrossWindyBridgesFromWave80AndLeavePastTheFarEdge()
    {
        Game game = Play.Launch();
        GroundScript.currentWindDirection = -1;
        game.Logic.waveNumber = 80;
        GroundScript tile = GameObject.FindGameObjectsWithTag("Ground").OrderBy(g => g.transform.position.z).ElementAt(5).GetComponent<GroundScript>();
        // The sixth nearest tile becomes a bridge, first with wave 79, which must bring no wind,
        // and then with wave 80, which must.
        tile.changeGround(tile.bridgePrefab, 79);
        game.Wait(1);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Environmental"), g => g.name == "Wind");
        tile.changeGround(tile.bridgePrefab, 80);
        game.Wait(0.5f);
        GameObject[] gusts = GameObject.FindGameObjectsWithTag("Environmental").Where(g => g.name == "Wind").ToArray();
        Assert.NotEmpty(gusts);
        Assert.All(gusts, gust => Assert.InRange(gust.transform.position.x, -3f, 3f));
        Assert.All(gusts, gust => Assert.Equal(-1, gust.GetComponent<WindScript>().windDirection));
        game.Wait(2);
        // Each gust must compare equal to null after two more seconds, meaning it has been
        // destroyed.
        Assert.All(gusts, gust => Assert.True(gust == null));
    }

    [Fact]
    public void OverAHoleTheRunnerFallsThrough()
    {
        Game game = Play.Launch();
        Transform runner = Play.StartRun(game).transform;
        // A runner grown as by a rampage passes beside the hole, which keeps its own size.
        runner.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        HoleAhead(runner);
        for (int frame = 0; frame < 120; frame++)
        {
            // The grown runner is held at x = 1.1 on every frame so that it passes beside the
            // hole, not over it.
            runner.position = new Vector3(1.1f, runner.position.y, runner.position.z);
            game.Wait(Game.FrameTime);
        }
        Assert.Equal(GameLogic.GameState.Playing, game.Logic.currentState);
        runner.localScale = Vector3.one;
        runner.position = new Vector3(0, runner.position.y, runner.position.z);
        HoleAhead(runner);
        game.Wait(2);
        // The runner may have been destroyed, which is why a null runner also passes.
        Assert.True(runner == null || runner.position.y < -2);
        Assert.NotEqual(GameLogic.GameState.Playing, game.Logic.currentState);
    }

    private static void HoleAhead(Transform runner)
    {
        // Takes the first ground tile found whose z lies strictly between the runner's z and 5
        // units ahead of it. First throws if there is no such tile.
        GroundScript tile = GameObject.FindGameObjectsWithTag("Ground").Select(g => g.GetComponent<GroundScript>())
            .First(t => t.transform.position.z > runner.position.z && t.transform.position.z < runner.position.z + 5);
        tile.changeGround(tile.iceCPrefab, 1);
    }
}
