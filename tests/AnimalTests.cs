using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>How the animals move, cry, collide and die.</summary>
public class AnimalTests
{
    private static GameObject Spawn(GameObject prefab, int lane, float z)
    {
        Play.Script<SpawnAnimals>("Animal Group").spawnAnimal(prefab, lane, z);
        return GameObject.FindGameObjectsWithTag("Animal").Last();
    }

    [Fact]
    public void WhitePigsCryWithThePigClips()
    {
        Game game = Play.Launch();
        Play.StartRun(game);
        var spawner = Play.Script<SpawnAnimals>("Animal Group");
        AudioSource cries = Spawn(spawner.whitePig, 2, 30).GetComponent<AudioSource>();
        var heard = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 40; i++)
        {
            game.Wait(0.1f);
            if (cries.clip != null) heard.Add(cries.clip.name);
        }
        Assert.Contains("White Pig grunt", heard);
    }
}
