/*
 * Checks saved progress on launch. The stored high score changes only when a higher score is
 * saved, the gem count is replaced outright, and a stored maxWave value is moved to the key
 * maxWave1.
 */
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class SavedProgressTests
{
    [Fact]
    public void HighScoreOnlyRisesGemsAreOverwrittenAndTheOldMaxWaveKeyMoves()
    {
        GameLogic logic = Play.Launch(("highscore", 500), ("gemCount", 300), ("maxWave", 12)).Logic;

        logic.SaveHighscore(200);
        Assert.Equal(500, logic.GetHighScore());
        logic.SaveHighscore(800);
        Assert.Equal(800, logic.GetHighScore());
        logic.SaveGemCount(50);
        Assert.Equal(50, logic.GetGemCount());
        Assert.False(PlayerPrefs.HasKey("maxWave"));
        Assert.Equal(12, PlayerPrefs.GetInt("maxWave1"));
    }
}
