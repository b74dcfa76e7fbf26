/*
 * Drives each spawner directly through the Play helpers, and each test launches a fresh Game. Gem
 * rolls are sampled 300 times for a given level and wave. Animal rows are forced by zeroing
 * animalTimer before each spawnAnimal call. Power-ups are spawned with and without a chosen kind.
 * Results are read back from tagged scene objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What the spawners roll: gem colours, animal lanes and kinds, and power-up timing.</summary>
public class SpawnTests
{
    /// <summary>
    /// Writes level and wave onto the shared GameLogic before sampling, so each call reflects only
    /// its own arguments and not an earlier call's settings.
    /// </summary>
    private static int[] Rolls(Game game, int level, int wave)
    {
        game.Logic.levelNumber = level;
        game.Logic.waveNumber = wave;
        var gems = Play.Script<SpawnGems>("Gem Group");
        return Enumerable.Range(0, 300).Select(i => (int)Play.Call(gems, "rollValue")).ToArray();
    }

    [Fact]
    public void GemColoursFollowTheLevelAndWaveBands()
    {
        Game game = Play.Launch(("gemMultiplierUpgrade", 3));
        // On level 1, wave 4 yields only value 0 or value 4. The later checks filter out 4 before
        // comparing the colour bands.
        Assert.All(Rolls(game, 1, 4), roll => Assert.True(roll == 0 || roll == 4));
        Assert.Equal(new[] { 0, 1, 2 }, Rolls(game, 1, 30).Where(r => r != 4).Distinct().OrderBy(r => r));
        Assert.Equal(new[] { 2 }, Rolls(game, 1, 60).Where(r => r != 4).Distinct());
        Assert.Equal(new[] { 1, 3 }, Rolls(game, 1, 70).Where(r => r != 4).Distinct().OrderBy(r => r));
        Assert.Equal(new[] { 3 }, Rolls(game, 2, 85).Where(r => r != 4).Distinct());
        // On level 2 at wave 100, value 4 must appear in 3 to 30 of the 300 rolls, so about 1% to
        // 10%.
        Assert.InRange(Rolls(game, 2, 100).Count(r => r == 4), 3, 30);
    }

    [Fact]
    public void AnimalRowsTakeDistinctLanesAvoidingTheLastTwoUsed()
    {
        Game game = Play.Launch();
        var spawner = Play.Script<SpawnAnimals>("Animal Group");
        for (int row = 0; row < 12; row++)
        {
            // Zeroing the timer lets each spawnAnimal call produce a row without waiting.
            Play.Set(spawner, "animalTimer", 0f);
            spawner.spawnAnimal();
        }
        AnimalScript[] animals = GameObject.FindGameObjectsWithTag("Animal").Select(a => a.GetComponent<AnimalScript>()).ToArray();
        // At least 24 animals from 12 rows means the rows average two or more animals.
        Assert.True(animals.Length >= 24);
        Assert.All(animals, a => Assert.Equal("Pig", a.name));
        int[] lanes = animals.Select(a => a.lane).ToArray();
        // Starts at index 2 so that each animal's lane is compared with both of the two before it,
        // in the order the scene returns them.
        for (int i = 2; i < lanes.Length; i++)
        {
            Assert.NotEqual(lanes[i - 1], lanes[i]);
            Assert.NotEqual(lanes[i - 2], lanes[i]);
        }
    }

    [Fact]
    public void LevelTwoSendsPenguinsAndFromWave10Seals()
    {
        Game game = Play.Launch();
        var spawner = Play.Script<SpawnAnimals>("Animal Group");
        game.Logic.levelNumber = 2;
        game.Logic.waveNumber = 9;
        for (int row = 0; row < 30; row++)
        {
            Play.Set(spawner, "animalTimer", 0f);
            spawner.spawnAnimal();
        }
        // At wave 9 on level 2 every animal is a penguin. Raising the wave to 40 must bring at
        // least one seal within 30 more rows.
        Assert.All(GameObject.FindGameObjectsWithTag("Animal"), a => Assert.Equal("Penguin", a.name));
        game.Logic.waveNumber = 40;
        for (int row = 0; row < 30; row++)
        {
            Play.Set(spawner, "animalTimer", 0f);
            spawner.spawnAnimal();
        }
        Assert.Contains(GameObject.FindGameObjectsWithTag("Animal"), a => a.name == "Seal");
    }

    [Fact]
    public void RandomPowerUpsWaitForTheTimerButForcedOnesDoNot()
    {
        Game game = Play.Launch();
        var spawner = Play.Script<SpawnPowerUps>("Powerup Group");
        // Right after launch neither call produces a power-up. Passing kind 4 skips the timer and
        // yields Meat.
        spawner.spawnPowerUp();
        spawner.spawnTimedPowerUp(2);
        Assert.Empty(GameObject.FindGameObjectsWithTag("PowerUp"));
        spawner.spawnPowerUp(4);
        Assert.Equal("Meat", GameObject.FindWithTag("PowerUp").name.Replace("(Clone)", ""));
        Play.Set(spawner, "powerUpTimer", 0f);
        spawner.spawnPowerUp();
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("PowerUp").Length);
        // Once the timer is zeroed an untimed spawn succeeds, and the timer is then reset to a
        // value from 15 to 45.
        Assert.InRange(Play.Get<float>(spawner, "powerUpTimer"), 15f, 45f);
    }
}
