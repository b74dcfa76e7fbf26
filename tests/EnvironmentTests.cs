/*
 * Drives EnvironmentScript's preset queue directly and checks what it holds and what is current
 * after simulated time passes. Each test launches a fresh game.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using Preset = EnvironmentScript.EnvironmentPreset;

/// <summary>The weather queue: day-cycle steps, jumps, and what each preset brings.</summary>
public class EnvironmentTests
{
    /// <summary>
    /// Reads the private queuedPresets list through Play.Get and pulls each entry's preset field by
    /// reflection. The order of the result is the queue's order.
    /// </summary>
    private static Preset[] Queued(EnvironmentScript environment)
    {
        return Play.Get<IList>(environment, "queuedPresets").Cast<object>().Select(t => (Preset)t.GetType().GetField("preset").GetValue(t)).ToArray();
    }

    [Fact]
    public void TheDayCycleStepsThroughEachPresetInTurn()
    {
        Game game = Play.Launch();
        var environment = Play.Script<EnvironmentScript>("Environment Group");
        environment.queuePreset(Preset.Night_Time, 1);
        Assert.Equal(new[] { Preset.Sunset, Preset.Night_Time }, Queued(environment));
        // Queuing the same target again leaves the queue at two entries.
        environment.queuePreset(Preset.Night_Time, 1);
        Assert.Equal(2, Queued(environment).Length);
        game.Wait(0.5f);
        Assert.Equal(Preset.Sunset, environment.currentPreset);
        game.Wait(2);
        Assert.Equal(Preset.Night_Time, environment.currentPreset);
        Assert.True(GameObject.Find("Stars").GetComponent<Renderer>().enabled);

        environment.queuePreset(Preset.Sunset, 1);
        // From night, asking for Sunset queues the steps in between first: Sunrise, then
        // Sunny_Day, then Sunset.
        Assert.Equal(new[] { Preset.Sunrise, Preset.Sunny_Day, Preset.Sunset }, Queued(environment));
        environment.queuePreset(Preset.Night_Time, 1);
        Assert.Equal(new[] { Preset.Sunrise, Preset.Sunny_Day, Preset.Sunset, Preset.Night_Time }, Queued(environment));
    }

    [Fact]
    public void ANegativeDurationDropsTheQueueAndJumpsAtOnce()
    {
        Game game = Play.Launch();
        var environment = Play.Script<EnvironmentScript>("Environment Group");
        environment.queuePreset(Preset.Sunrise, 10);
        // A negative duration replaces the ten-second Sunrise request at once and empties the
        // queue.
        environment.queuePreset(Preset.Icy_Night, -1);
        Assert.Equal(Preset.Icy_Night, environment.currentPreset);
        Assert.Empty(Queued(environment));
        game.Wait(0.1f);
        Assert.Equal(0.03f, RenderSettings.fogDensity, 4);
    }

    [Fact]
    public void ARainStormBringsRainAndItsSoundFadesIn()
    {
        Game game = Play.Launch();
        var environment = Play.Script<EnvironmentScript>("Environment Group");
        environment.queuePreset(Preset.Rain_Storm, 1);
        game.Wait(0.5f);
        AudioSource sound = environment.GetComponent<AudioSource>();
        Assert.Equal("Rain_Storm", sound.clip.name);
        // Halfway through, the rain sound is audible but not yet at full volume. By 1.5 s it must
        // be at exactly 1.
        Assert.InRange(sound.volume, 0.01f, 0.9f);
        game.Wait(1);
        Assert.Equal(1, sound.volume);
        Assert.True(sound.isPlaying);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Environmental"), g => g.name == "Rain");
    }
}
