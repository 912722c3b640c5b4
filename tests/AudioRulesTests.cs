/*
 * Builds an AudioManager whose private AudioSource fields each get their own child source, then
 * drives its soundtrack layers step by step with Engine.Step. It checks which source is playing as
 * layers are included, outranked, and left to lapse.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using static StarlaneHost.SceneKit;

/// <summary>The rules J20 rests on: the highest layer plays, an included layer lapses unless renewed.</summary>
public class AudioRulesTests : GameTest
{
    [Fact]
    public void The_highest_priority_layer_plays_and_a_lapsed_layer_gives_way_to_the_base()
    {
        SettingsDataStore.Load();
        var audio = Engine.Build(() =>
        {
            var manager = Add<AudioManager>("AudioManager");
            // Fills each non-public instance field of type AudioSource with a new source named
            // after the field, so Get can fetch it by that name.
            foreach (var f in typeof(AudioManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (f.FieldType == typeof(AudioSource)) f.SetValue(manager, Add<AudioSource>(f.Name, manager.transform));
            return manager;
        });
        AudioSource space = Get<AudioSource>(audio, "space1Music"), taranis = Get<AudioSource>(audio, "taranisMusic"), warp = Get<AudioSource>(audio, "warpMusic");
        audio.SetBaseSoundtrackLayers(Music.Space1);
        Assert.True(space.isPlaying);

        // The Taranis layer is renewed on every one of 45 steps, which gives it time to replace
        // the base layer and reach full volume.
        for (int i = 0; i < 45; i++) { audio.IncludeSoundtrackLayer(Music.Taranis, 1, 0, 1f); Engine.Step(); }
        Assert.True(taranis.isPlaying && taranis.volume == 1f && !space.isPlaying);

        for (int i = 0; i < 45; i++)
        {
            audio.IncludeSoundtrackLayer(Music.Taranis, 1, 0, 1f);
            audio.IncludeSoundtrackLayer(Music.Warp, 2, 0, 1f);
            Engine.Step();
        }
        Assert.True(warp.isPlaying && !taranis.isPlaying && !space.isPlaying);

        // Once renewals stop, the warp layer still holds for these 12 steps, so the base has not
        // come back; after 240 more steps it has lapsed and only the base plays.
        for (int i = 0; i < 12; i++) Engine.Step();
        Assert.False(space.isPlaying);
        for (int i = 0; i < 240; i++) Engine.Step();
        Assert.True(space.isPlaying && !warp.isPlaying && !taranis.isPlaying);
    }
}
