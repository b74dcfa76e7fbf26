/*
 * Exercises GameLogic through a launched Game. Tests start a run, set levelNumber or waveNumber
 * directly, advance with Play.NextWave, then read GUI elements, components and logic fields. The
 * checkpoint test calls Play.Shield before forcing a wave jump. The pause test tilts before its
 * two taps so a pose exists to survive the pause and resume.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Bonus = GameLogic.BonusWaveType;
using State = GameLogic.GameState;

/// <summary>The wave rules GameLogic runs: checkpoints, bonus waves, the start-wave and level
/// steppers, extra life against game over, pause, and wave 100's weather.</summary>
public class WaveTests
{
    [Fact]
    public void CheckpointBannerShowsOnlyOnANewBestMultipleOfFive()
    {
        // With a stored best of wave 23, reaching wave 25 is a new best that is a multiple of
        // five, so the checkpoint banner becomes visible.
        Game game = Play.Launch(("maxWave1", 23));
        GameLogic logic = game.Logic;
        Play.StartRun(game);
        Play.Shield();
        logic.waveNumber = 24;
        Play.NextWave(game);
        game.Wait(0.5f);
        Assert.True(Play.Gui("checkpoint").color.a > 0);

        game = Play.Launch(("maxWave1", 33));
        logic = game.Logic;
        // With a best of 33, two left taps make the run start at wave 20.
        game.Run("tap selectWaveLeft");
        game.Run("tap selectWaveLeft");
        Play.StartRun(game);
        Assert.Equal(20, logic.waveNumber);
        Play.Shield();
        logic.waveNumber = 24;
        Play.NextWave(game);
        game.Wait(0.5f);
        Assert.Equal(25, logic.waveNumber);
        // Wave 25 does not beat the stored best of 33, so the banner's alpha stays 0.
        Assert.Equal(0, Play.Gui("checkpoint").color.a);
    }

    [Fact]
    public void BonusWavesFallOnTheirLevelAndWaveOnly()
    {
        Game game = Play.Launch();
        GameLogic logic = game.Logic;
        Play.StartRun(game);
        // The bonus waves are 29, 64 and 99, with a different type on each level. The entries for
        // wave 30 and wave 28 check that neighbouring waves get none.
        var table = new[] { (1, 29, Bonus.BridgeBlizzard), (1, 64, Bonus.BridgeRainStorm), (1, 99, Bonus.BridgeWindStorm),
            (2, 29, Bonus.SlushStorm), (2, 64, Bonus.Holes), (2, 99, Bonus.IcyWindStorm), (1, 30, Bonus.None), (2, 28, Bonus.None) };
        foreach (var (level, wave, bonus) in table)
        {
            logic.levelNumber = level;
            // Setting the wave one below the target and calling NextWave lands the run on the
            // target wave.
            logic.waveNumber = wave - 1;
            Play.NextWave(game);
            Assert.Equal(bonus, logic.bonusType);
        }
    }

    [Fact]
    public void StartWaveAndLevelSteppersWrapAround()
    {
        Game game = Play.Launch(("maxWave1", 23), ("maxLevel", 2));
        string Wave() => Play.Gui("selectWave0").texture.name + Play.Gui("selectWave1").texture.name;
        // The two digit textures spell the chosen start wave. With a best of 23 the offered starts
        // are 01, 05, 10, 15 and 20.
        Assert.Equal("20", Wave());
        var left = Enumerable.Range(0, 5).Select(i => { game.Run("tap selectWaveLeft"); return Wave(); }).ToArray();
        // Stepping left past 01 wraps to the highest start, 20, and stepping right from 20 wraps
        // to 01.
        Assert.Equal(new[] { "15", "10", "05", "01", "20" }, left);
        var right = Enumerable.Range(0, 3).Select(i => { game.Run("tap selectWaveRight"); return Wave(); }).ToArray();
        Assert.Equal(new[] { "01", "05", "10" }, right);

        // With maxLevel 2, two right taps end on level 1 and one left tap wraps back to level 2.
        game.Run("tap selectLevelRight");
        game.Run("tap selectLevelRight");
        Assert.Equal("1", Play.Gui("selectLevel1").texture.name);
        game.Run("tap selectLevelLeft");
        Assert.Equal("2", Play.Gui("selectLevel1").texture.name);
        // With level 2 chosen, the start-wave selector is disabled.
        Assert.False(Play.Gui("selectWave").enabled);
    }

    [Fact]
    public void AnExtraLifeRespawnsWithAnAirStrikeAtTheTopUpgradeAndIsUsedUp()
    {
        Game game = Play.Launch(("airStrikeUpgrade", 4));
        Play.StartRun(game);
        // Filling the life bar and then moving the runner to z -12 uses the extra life. At air
        // strike level 4 this fires three rockets and empties the bar to 0.
        Play.Script<LifeBarScript>("lifeBarFull").addLife(100);
        game.Wait(0.1f);
        Play.Runner.transform.position = new Vector3(0, 0.5f, -12);
        game.Wait(0.1f);
        Assert.Equal(3, Object.FindObjectsOfType(typeof(RocketScript)).Length);
        Assert.Equal(0, Play.Get<float>(Play.Script<LifeBarScript>("lifeBarFull"), "lifePercent"));
        // Moving the runner there again with the bar empty switches the game to Ending_Game.
        Play.Runner.transform.position = new Vector3(0, 0.5f, -12);
        game.Wait(0.1f);
        Assert.Equal(State.Ending_Game, game.Logic.currentState);
    }

    [Fact]
    public void ResumingKeepsTheCalibratedPoseOfTheRun()
    {
        Game game = Play.Launch();
        GameLogic logic = game.Logic;
        Play.StartRun(game);
        // The run is tilted to x 0.3, then paused and resumed by two taps. The calibrated
        // acceleration must still read x 0.3 and y 0 to two decimals.
        game.Run("tilt 0.3 0 -0.954");
        game.Run("tap 240 400");
        game.Run("tap 240 400");
        Assert.False(logic.paused);
        Assert.Equal(0.3f, logic.CalibratedAcceleration.x, 2);
        Assert.Equal(0, logic.CalibratedAcceleration.y, 2);
    }

    [Fact]
    public void OnWave100TheWeatherTurnsAfter84AtNight()
    {
        Game game = Play.Launch(("maxWave1", 100));
        GameLogic logic = game.Logic;
        var environment = Play.Script<EnvironmentScript>("Environment Group");
        Play.StartRun(game);
        // Night is queued with -1 and distance is set to 83. The test then waits until distance
        // falls below 83, and on wave 100 the preset must have become Sunrise.
        environment.queuePreset(EnvironmentScript.EnvironmentPreset.Night_Time, -1);
        logic.distance = 83;
        Play.WaitFor(game, () => logic.distance < 83, 3, true);
        game.Wait(0.1f);
        Assert.Equal(EnvironmentScript.EnvironmentPreset.Sunrise, environment.currentPreset);
    }
}
