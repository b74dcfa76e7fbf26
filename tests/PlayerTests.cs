/*
 * Checks the runner's physics and pickups in live runs. It covers forward speed on mud and bushes
 * with and without the wayfarer upgrade, sliding on ice, wind on bridges, and how the magnet, gem
 * multiplier, gem cap and rampage upgrades change a run. Upgrades are set through saved values at
 * launch. Each test then spawns or places objects right by the runner and reads velocities,
 * positions and counters after short waits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The runner's motion on each surface, and its gem and power-up pickups.</summary>
public class PlayerTests
{
    /// <summary>The runner's forward speed a moment after a patch of the given kind is put under it.</summary>
    private static float ForwardSpeedOn(string patch, int wayfarer)
    {
        // Each call launches a fresh game, so the samples share no state.
        Game game = Play.Launch(("wayfarerUpgrade", wayfarer));
        Transform runner = Play.StartRun(game).transform;
        game.Run("tilt 0 0.3 -0.95");
        var environment = Play.Script<EnvironmentScript>("Environment Group");
        if (patch != null)
        {
            // The patch is placed 0.6 ahead and scaled to 2 by 2, so the runner is on it within
            // 0.1 seconds.
            var obstacle = (GameObject)Object.Instantiate(patch == "Mud" ? environment.mud : environment.plant, runner.position + new Vector3(0, 0, 0.6f), Quaternion.identity);
            obstacle.name = patch;
            obstacle.transform.localScale = new Vector3(2, 2, 1);
        }
        game.Wait(0.1f);
        return runner.GetComponent<Rigidbody>().velocity.z;
    }

    [Fact]
    public void MudAndBushesSlowTheRunnerAndWayfarerSoftensThem()
    {
        float free = ForwardSpeedOn(null, 0);
        float mud = ForwardSpeedOn("Mud", 0);
        float bush = ForwardSpeedOn("Plant", 0);
        // Free running gives 3.3, and each patch blends 3.3 with -3. Mud keeps 45%, giving
        // 3.3×0.45 − 3×0.55 ≈ -0.17, and bushes keep 40%, giving ≈ -0.48. Wayfarer level 3 raises
        // mud's share to 80%, giving ≈ 2.04.
        Assert.Equal(3.3f, free, 2);
        Assert.Equal(3.3f * 0.45f - 3 * 0.55f, mud, 2);
        Assert.Equal(3.3f * 0.4f - 3 * 0.6f, bush, 2);
        Assert.Equal(3.3f * 0.8f - 3 * 0.2f, ForwardSpeedOn("Mud", 3), 2);
    }

    [Fact]
    public void OnIceTheRunnerSlidesAndCanRunOffTheSide()
    {
        Game game = Play.Launch(("maxLevel", 2));
        game.Run("tap selectLevelRight");
        Transform runner = Play.StartRun(game).transform;
        // After a right tilt and then a level one, the runner on ice is still sliding right faster
        // than 1. Holding the tilt again takes it off the edge and ends the game within 5 seconds.
        game.Run("tilt 0.5 0 -0.87");
        game.Wait(0.1f);
        game.Run("tilt 0 0 -1");
        game.Wait(0.1f);
        Assert.True(runner.GetComponent<PlayerScript>().onIce);
        Assert.True(runner.GetComponent<Rigidbody>().velocity.x > 1);
        game.Run("tilt 0.5 0 -0.87");
        Play.WaitFor(game, () => game.Logic.currentState == GameLogic.GameState.Game_Over, 5);
    }

    [Fact]
    public void BridgeWindPushesTheRunnerSideways()
    {
        Game game = Play.Launch();
        Transform runner = Play.StartRun(game).transform;
        game.Logic.waveNumber = 80;
        // Wind direction 1 on the bridge tiles near the runner pushes it past x 0.5 in half a
        // second.
        GroundScript.currentWindDirection = 1;
        foreach (GroundScript tile in GameObject.FindGameObjectsWithTag("Ground").Select(g => g.GetComponent<GroundScript>()).Where(t => t.transform.position.z < 10))
        {
            tile.changeGround(tile.bridgePrefab, 80);
        }
        game.Wait(0.5f);
        Assert.True(runner.GetComponent<PlayerScript>().onWood);
        Assert.True(runner.position.x > 0.5f);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Environmental"), g => g.name == "Wind");
    }

    [Fact]
    public void TheTopMagnetLastsLongestAndPullsPowerUpsToo()
    {
        Game game = Play.Launch(("gemMagnetUpgrade", 4));
        Transform runner = Play.StartRun(game).transform;
        // At magnet level 4 the timer is 34, against 18 without the upgrade. A power-up 3 units to
        // the side is drawn inward to between x 2.5 and 2.95.
        runner.GetComponent<PlayerScript>().magnet();
        Assert.Equal(34, Play.Get<float>(runner.GetComponent<PlayerScript>(), "magnetTimer"));
        Play.Script<SpawnPowerUps>("Powerup Group").spawnPowerUp(1);
        Transform powerUp = GameObject.FindWithTag("PowerUp").transform;
        powerUp.position = runner.position + new Vector3(3, 1, 2);
        game.Wait(0.5f);
        Assert.InRange(powerUp.position.x, 2.5f, 2.95f);
    }

    [Fact]
    public void GemMultiplierSpawnsABonusGemWithEachGem()
    {
        Game game = Play.Launch(("gemMultiplierUpgrade", 2));
        Transform runner = Play.StartRun(game).transform;
        // At gem multiplier level 2, the gem spawns a kinematic bonus gem, and the count ends at
        // 3.
        Play.Script<SpawnGems>("Gem Group").spawnGem(runner.position + new Vector3(0, 0, 1), 0);
        Play.WaitFor(game, () => Object.FindObjectsOfType(typeof(GemScript)).Cast<GemScript>().Any(gem => gem.bonusGem), 3);
        Assert.True(Object.FindObjectsOfType(typeof(GemScript)).Cast<GemScript>().Single(gem => gem.bonusGem).GetComponent<Rigidbody>().isKinematic);
        game.Wait(3);
        Assert.Equal(1 + 2, game.Logic.gemCount);
    }

    [Fact]
    public void GemCountStopsAt99999ButScoreDoesNot()
    {
        Game game = Play.Launch(("gemCount", 99998));
        Transform runner = Play.StartRun(game).transform;
        int score = game.Logic.currentScore;
        // A kind-3 gem worth 20 points would pass 99999, so gemCount is clamped while the score
        // rises by the full 20.
        Play.Script<SpawnGems>("Gem Group").spawnGem(runner.position + new Vector3(0, 0, 1), 3);
        game.Wait(1.5f);
        Assert.Equal(99999, game.Logic.gemCount);
        Assert.Equal(score + 20, game.Logic.currentScore);
    }

    [Fact]
    public void RampageUpgradeLengthensItSpeedsItUpAndGrowsTheRunner()
    {
        Game game = Play.Launch(("rampageUpgrade", 4));
        GameLogic logic = game.Logic;
        Transform runner = Play.StartRun(game).transform;
        // Rampage level 4 runs the ground at 3.5 times base, against 3 without the upgrade in the
        // power-up test, and grows the runner to 1.5. It is still on at 8.5 seconds and off by
        // 9.1, after which speed and colour are restored.
        logic.startSuperSpeed();
        game.Wait(2);
        Assert.Equal(3.5f * logic.groundSpeed, logic.currentGroundSpeed, 3);
        Assert.Equal(1.5f, runner.localScale.x, 3);
        game.Wait(6.5f);
        Assert.True(logic.superSpeed);
        game.Wait(0.6f);
        Assert.False(logic.superSpeed);
        Assert.Equal(logic.groundSpeed, logic.currentGroundSpeed);
        Assert.Equal(Color.white, runner.Find("Mesh").GetComponent<Renderer>().material.color);
    }
}
