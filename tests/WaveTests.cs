using UnityEngine;
using Xunit;
using State = GameLogic.GameState;

/// <summary>The wave rules GameLogic runs: checkpoints, bonus waves, the start-wave and level
/// steppers, extra life against game over, and pause.</summary>
public class WaveTests
{
    [Fact]
    public void CheckpointBannerShowsOnlyOnANewBestMultipleOfFive()
    {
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
        game.Run("tap selectWaveLeft");
        game.Run("tap selectWaveLeft");
        Play.StartRun(game);
        Assert.Equal(20, logic.waveNumber);
        Play.Shield();
        logic.waveNumber = 24;
        Play.NextWave(game);
        game.Wait(0.5f);
        Assert.Equal(25, logic.waveNumber);
        Assert.Equal(0, Play.Gui("checkpoint").color.a);
    }
}
