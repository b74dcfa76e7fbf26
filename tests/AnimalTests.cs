/*
 * Checks animal behaviour by launching a game and spawning animals through the scene's
 * SpawnAnimals script. It then advances time with game.Wait and asserts on positions, lanes,
 * clips, fading, score and gems. Each test starts its own game with Play.Launch, and some also
 * start a run before placing an animal next to the runner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>How the animals move, cry, collide and die.</summary>
public class AnimalTests
{
    /// <summary>
    /// Looks up the prefab by reading the SpawnAnimals field named kind through reflection, so kind
    /// must match a public field name exactly. It then takes the last object tagged Animal as the
    /// one just spawned.
    /// </summary>
    private static GameObject Spawn(string kind, int lane, float z)
    {
        var spawner = Play.Script<SpawnAnimals>("Animal Group");
        spawner.spawnAnimal((GameObject)typeof(SpawnAnimals).GetField(kind).GetValue(spawner), lane, z);
        return GameObject.FindGameObjectsWithTag("Animal").Last();
    }

    [Fact]
    public void WhitePigsCryWithThePigClips()
    {
        Game game = Play.Launch();
        AudioSource cries = Spawn("whitePig", 2, 40).GetComponent<AudioSource>();
        var heard = new HashSet<string>();
        // The clip can change over time, so it is sampled every 0.1 s for 4 s, 40 samples in all,
        // and every name heard is collected.
        for (int i = 0; i < 40; i++)
        {
            game.Wait(0.1f);
            if (cries.clip != null) heard.Add(cries.clip.name);
        }
        Assert.Contains("White Pig grunt", heard);
    }

    [Fact]
    public void WhitePigBumpedByAPigSidestepsOneLaneInwardFromTheEdge()
    {
        Game game = Play.Launch();
        GameObject whitePig = Spawn("whitePig", 0, 30);
        // The pig starts half a unit beyond the white pig in z and in the same lane 0, an edge
        // lane, so the only way to sidestep is inward to lane 1.
        Spawn("pig", 0, 30.5f);
        game.Wait(6);
        Assert.Equal(1, whitePig.GetComponent<AnimalScript>().lane);
        Assert.Equal(-1.15f, whitePig.transform.position.x, 3);
    }

    [Fact]
    public void WarthogChasesTheRunnerDropsMudAndKillsThePigsItHits()
    {
        Game game = Play.Launch();
        Transform runner = Play.StartRun(game).transform;
        Play.Shield();
        game.Run("tilt 0.5 0 -0.87");
        game.Wait(1);
        GameObject warthog = Spawn("warthog", 0, 30);
        game.Wait(1);
        // After one second the warthog, spawned in lane 0, must be right of x = -0.5, and mud must
        // lie further along z than the warthog.
        Assert.True(warthog.transform.position.x > -0.5f);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Mud"), mud => mud.transform.position.z > warthog.transform.position.z);

        int score = game.Logic.currentScore;
        GameObject pig = Spawn("pig", 3, warthog.transform.position.z);
        // The pig is moved exactly onto the warthog. The pig must start fading while the warthog
        // does not, and the score must not change, since the warthog killed it.
        pig.transform.position = warthog.transform.position;
        game.Wait(0.1f);
        Assert.True(pig.GetComponent<AnimalScript>().getFade());
        Assert.False(warthog.GetComponent<AnimalScript>().getFade());
        Assert.Equal(score, game.Logic.currentScore);
    }

    [Fact]
    public void PenguinsHopOverHolesAndPigsHopOverRocks()
    {
        Game game = Play.Launch();
        GroundScript tile = GameObject.FindGameObjectsWithTag("Ground").OrderBy(g => g.transform.position.z).ElementAt(8).GetComponent<GroundScript>();
        tile.changeGround(tile.iceCPrefab, 1);
        Transform hole = GameObject.FindWithTag("Hole").transform;
        GameObject penguin = Spawn("penguin", 2, 40);
        // The penguin is set 0.2 past the hole in z at y 0.55; within 0.4 s it must rise above
        // 0.7.
        penguin.transform.position = new Vector3(hole.position.x, 0.55f, hole.position.z + 0.2f);
        game.Wait(0.4f);
        Assert.True(penguin.transform.position.y > 0.7f);

        GameObject pig = Spawn("pig", 2, 40);
        var rock = (GameObject)Object.Instantiate(Play.Script<EnvironmentScript>("Environment Group").rock, pig.transform.position, Quaternion.identity);
        rock.name = "Rock";
        game.Wait(0.4f);
        Assert.True(pig.transform.position.y > 0.9f);
    }

    [Fact]
    public void SealsPeekFromTheIceEdgeThenSwimAcross()
    {
        Game game = Play.Launch();
        GameObject seal = Spawn("seal", 2, 30);
        float side = seal.transform.position.x;
        // Mathf.Max(side, -side) is the absolute value, so the seal may start on either side at
        // 2.55.
        Assert.Equal(2.55f, Mathf.Max(side, -side), 3);
        Assert.Equal(-1.5f, seal.transform.position.y, 3);
        game.Wait(2);
        Assert.Equal(0.5f, seal.transform.position.y, 2);
        // The seal keeps its side's sign while moving to 2.25: a start at -2.55 must end near
        // -2.25.
        Assert.Equal(2.25f * side / 2.55f, seal.transform.position.x, 2);
        game.Wait(1);
        Assert.True(Mathf.Max(seal.transform.position.x, -seal.transform.position.x) < 1);
    }

    [Fact]
    public void AnimalsOnlyPushTheRunnerWhenTheyHitItFromTheFront()
    {
        Game game = Play.Launch();
        Transform runner = Play.StartRun(game).transform;
        game.Wait(5);
        GameObject pig = Spawn("pig", 2, 40);
        // The pig is placed 0.3 lower in z than the runner, not ahead of it, and the runner's z
        // must stay the same to 2 decimals.
        pig.transform.position = runner.position + new Vector3(0, 0.25f, -0.3f);
        float z = runner.position.z;
        game.Wait(0.3f);
        Assert.Equal(z, runner.position.z, 2);
    }

    [Fact]
    public void RampageKillsAnimalsOnContactForScore()
    {
        Game game = Play.Launch();
        Transform runner = Play.StartRun(game).transform;
        game.Wait(5);
        game.Logic.startSuperSpeed();
        int score = game.Logic.currentScore;
        GameObject pig = Spawn("pig", 2, 40);
        // The pig is placed 0.8 ahead of the runner in z during super speed. Contact must start it
        // fading and add exactly one point.
        pig.transform.position = runner.position + new Vector3(0, 0.25f, 0.8f);
        game.Wait(0.1f);
        Assert.True(pig.GetComponent<AnimalScript>().getFade());
        Assert.Equal(score + 1, game.Logic.currentScore);
        Assert.Equal(-7f, runner.position.z, 1);
    }

    [Fact]
    public void GoldenAnimalsDropGemsAndTheTopGemMultiplierAddsGoldenOnes()
    {
        Game game = Play.Launch(("gemMultiplierUpgrade", 4));
        game.Logic.waveNumber = 100;
        GameObject pig = Spawn("pig", 2, 40);
        pig.GetComponent<AnimalScript>().golden = true;
        pig.GetComponent<AnimalScript>().Die(pig.transform.position + new Vector3(0, 0, 1));
        GemScript[] gems = GameObject.FindGameObjectsWithTag("Gem").Select(g => g.GetComponent<GemScript>()).ToArray();
        Assert.All(gems, gem => Assert.True(gem.bonusGem));
        // This counts every gem except Golden Gems that have no parent.
        Assert.InRange(gems.Count(g => g.name != "Golden Gem" || g.transform.parent != null), 8, 11);
        // Exactly three gems have no parent.
        Assert.Equal(3, gems.Count(g => g.transform.parent == null));
        game.Wait(0.5f);
        Assert.True(gems[0].transform.position.y > 2);
    }
}
