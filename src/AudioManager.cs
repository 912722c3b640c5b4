using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music comes from layers: the highest-priority layer is played, and non-base layers lapse unless
/// they are re-included.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance {get; private set;}


    /// <summary>
    /// Only Lifetime is mutable, because IncludeSoundtrackLayer refreshes it; base layers never
    /// decay.
    /// </summary>
    class TrackPriorityWrapper
    {
        public readonly Music Track;
        public readonly int Priority;
        public float Lifetime; // Note that this is seconds
        public readonly float Delay; // Note that this is seconds
        public readonly float CrossfadeDuration; // Note that this is seconds
        public readonly bool BaseLayer;

        public TrackPriorityWrapper(Music track, int priority, float lifetime, float delay,
            float crossfadeDuration, bool baseLayer = false)
        {
            Track = track;
            Priority = priority;
            Lifetime = lifetime;
            Delay = delay;
            CrossfadeDuration = crossfadeDuration;
            BaseLayer = baseLayer;
        }
    }

    /// <summary>
    /// Captures the inspector pitch and volume so per-call overrides can be undone.
    /// </summary>
    struct AudioSourceWrapper
    {
        public readonly AudioSource Source;
        public readonly float OriginalPitch;
        public readonly float OriginalVolume;

        public AudioSourceWrapper(AudioSource source)
        {
            Source = source;

            OriginalPitch = Source.pitch;
            OriginalVolume = Source.volume;
        }
    }
    [SerializeField, Header("SFX")]
    private AudioSource buttonClick;

    [SerializeField]
    private AudioSource discovery;

    [SerializeField]
    private AudioSource jingle;

    [SerializeField]
    private AudioSource achievementJingle;

    [SerializeField]
    private AudioSource levelUp;

    [SerializeField]
    private AudioSource money;

    [SerializeField]
    private AudioSource thrustLoop;

    [SerializeField]
    private AudioSource enchant;

    [SerializeField, Header("Music")]
    private AudioSource oceanisMusic;

    [SerializeField]
    private AudioSource abandonedMusic;

    [SerializeField]
    private AudioSource proximusMusic;

    [SerializeField]
    private AudioSource warpMusic;

    [SerializeField]
    private AudioSource taranisMusic;

    [SerializeField]
    private AudioSource space1Music;

    [SerializeField]
    private AudioSource space2Music;

    [SerializeField]
    private AudioSource titaniaMusic;

    [SerializeField]
    private AudioSource oriMusic;

    [SerializeField]
    private AudioSource kerberosMusic;

    [SerializeField]
    private AudioSource jojuraMusic;


    private Dictionary<SFX, AudioSourceWrapper> sfxDict;
    private Dictionary<Music, AudioSourceWrapper> musicDict;

    private Music currentlyPlayingTrack;
    
    private Coroutine pendingTrackChange;
    private List<TrackPriorityWrapper> trackLayers;
    private Dictionary<Music, int> crossfadeTweens;

    private const float DEFAULT_CROSSFADE_DURATION = 7f; // Seconds
    /// <summary>
    /// A non-base layer lapses if it is not re-included within half a second.
    /// </summary>
    private const float SOUNDTRACK_SOURCE_LIFETIME = 0.5f; // Seconds


    /// <summary>
    /// Set the base layers of a soundtrack to be played permanently until further notice.
    /// Intended to be the "intro" or "first part" of a soundtrack.
    /// </summary>
    /// <param name="tracks"> The sources that will be played in tandem. </param>
    public void SetBaseSoundtrackLayers(params Music[] tracks)
    {
        // This replaces every layer, including included ones that have not lapsed yet.
        trackLayers = new List<TrackPriorityWrapper>();

        foreach (Music track in tracks)
        {
            // Base layers use priority 0, so an included layer needs a priority above 0 to take
            // over.
            trackLayers.Add(new TrackPriorityWrapper(track, 0, 0, 0, DEFAULT_CROSSFADE_DURATION, true));
        }

        OnTrackLayersUpdate();
    }

    /// <summary>
    /// Included a new track source which can overwrite the base layer.
    /// The higher the priority number, the more precedence it has.
    /// New layers are said to have a lifetime that's cleared with SOUNDTRACK_SOURCE_LIFETIME.
    /// Because lifetime is being cleared all the time, it is expected this method is being called
    /// very often.
    /// </summary>
    /// <param name="track"> The track to be added as a layer. </param>
    /// <param name="priority"> The track's priority. </param>
    /// <param name="delay"> The track's delay if played. </param>
    /// <param name="crossfadeDuration"> The track's crossfade duration if played. </param>
    public void IncludeSoundtrackLayer(Music track, int priority, float delay = 0, float crossfadeDuration = DEFAULT_CROSSFADE_DURATION)
    {
        for (int i = 0; i < trackLayers.Count; i++)
        {
            // All four values must match exactly; a different delay or crossfade makes a separate
            // layer.
            if (trackLayers[i].Track == track && trackLayers[i].Priority == priority && trackLayers[i].Delay == delay && trackLayers[i].CrossfadeDuration == crossfadeDuration)
            {
                // A refresh skips OnTrackLayersUpdate, so calling this every frame does not
                // reselect the track.
                trackLayers[i].Lifetime = SOUNDTRACK_SOURCE_LIFETIME;
                return;
            }
        }

        trackLayers.Add(new TrackPriorityWrapper(track, priority, SOUNDTRACK_SOURCE_LIFETIME, delay, crossfadeDuration));
        OnTrackLayersUpdate();
    }

    public void StopSoundtrack()
    {
        // Stops immediately with no fade.
        musicDict[currentlyPlayingTrack].Source.Stop();
    }

    public void ResumeSoundtrackIfStopped()
    {
        if (musicDict[currentlyPlayingTrack].Source.isPlaying)
        {
            return;
        }

        // This only reruns selection; nothing plays while music is disabled.
        OnTrackLayersUpdate();
    }

    /// <summary>
    /// Play an SFX.
    /// </summary>
    /// <param name="sfxType"> The type of SFX to play. </param>
    /// <param name="stack"> If false, if a given SFX is being played, it won't be played again. By default, multiple of the same SFX can stack. </param>
    /// <param name="pitch"> Specify a pitch. Will use the SFX's base pitch value. </param>
    public void PlaySFX(SFX sfxType, bool stack = true, float? pitch = null, float? volume = null)
    {
        // Checked per call; sounds already playing keep playing.
        if (!SettingsDataStore.EnableSFX)
        {
            return;
        }

        AudioSourceWrapper sfxInfo = sfxDict[sfxType];

        if (!stack && sfxInfo.Source.isPlaying)
        {
            return;
        }

        // Without an override the original pitch is restored, so an earlier override doesn't
        // linger.
        sfxInfo.Source.pitch = pitch == null ? sfxInfo.OriginalPitch : (float)pitch;

        // Volume is a multiplier: original 0.8 with volume 0.5 gives 0.4.
        sfxInfo.Source.volume = volume == null ? sfxInfo.OriginalVolume : (float)volume * sfxInfo.OriginalVolume;

        sfxInfo.Source.Play();
    }


    public void InterruptSFX(SFX sfxType)
    {
        AudioSourceWrapper sfxInfo = sfxDict[sfxType];

        if (!sfxInfo.Source.isPlaying)
        {
            return;
        }

        sfxInfo.Source.Stop();
    }





    void MaintainTrackLayers()
    {
        // Lets the removal pass be skipped when only base layers exist.
        bool isLayerDecaying = false;

        for (int i = 0; i < trackLayers.Count; i++)
        {
            if (trackLayers[i].BaseLayer)
            {
                continue;
            }

            isLayerDecaying = true;

            // Example: at 60 fps a fresh 0.5 s layer lapses after about 30 frames without a
            // refresh.
            trackLayers[i].Lifetime -= Time.deltaTime;
        }

        if (!isLayerDecaying)
        {
            return;
        }

        bool trackRemoved = false;

        // Removal works on trackLayers while this loop walks the returned list, so that list must
        // not be trackLayers itself.
        foreach (TrackPriorityWrapper layer in trackLayers.GetListCopy())
        {
            if (layer.BaseLayer)
            {
                continue;
            }

            if (layer.Lifetime <= 0)
            {
                trackLayers.Remove(layer);

                trackRemoved = true;
            }
        }

        if (trackRemoved)
        {
            // The track is reselected only when a layer actually lapsed.
            OnTrackLayersUpdate();
        }
    }

    /// <summary>
    /// When track layers change, this method is called to update the currently playing soundtrack
    /// based on the current layer recency and layer priority.
    /// </summary>
    void OnTrackLayersUpdate()
    {
        if (trackLayers.Count == 0)
        {
            // Should never be true since we always have at least the base layer
            // That being said, this was useful during development 

            StopSoundtrack();
            return;
        }

        // Starting at int.MinValue lets negative priorities still be chosen.
        int highestPriority = int.MinValue;

        foreach (TrackPriorityWrapper layer in trackLayers)
        {
            if (layer.Priority > highestPriority)
            {
                highestPriority = layer.Priority;
            }
        }

        // Never empty, because the list holds at least one layer here.
        List<TrackPriorityWrapper> layersWithHighestPriority = trackLayers.Where(layer => layer.Priority == highestPriority);

        TrackPriorityWrapper trackToPlay = layersWithHighestPriority.PickOne();

        PlayTrack(trackToPlay.Track, trackToPlay.Delay, trackToPlay.CrossfadeDuration);
    }


    void PlayTrack(Music track, float delay = 0, float crossfadeDuration = DEFAULT_CROSSFADE_DURATION)
    {
        if (!SettingsDataStore.EnableMusic)
        {
            return;
        }

        // No-op only when this track is current and still playing; a stopped current track gets
        // restarted.
        if (currentlyPlayingTrack == track)
        {
            if (musicDict[track].Source.isPlaying)
            {
                return;
            }
        }

        if (pendingTrackChange != null)
        {
            // The newest decision wins, so an older delayed change can't fire later.
            StopCoroutine(pendingTrackChange);
        }

        // Only an exact 0 switches immediately.
        if (delay == 0)
        {
            CrossfadeToTrack(track, crossfadeDuration);
            return;
        }

        pendingTrackChange = StartCoroutine(DelayedTrackChange(track, delay, crossfadeDuration));
    }


    IEnumerator DelayedTrackChange(Music toPlay, float delay, float crossfadeDuration)
    {
        yield return new WaitForSeconds(delay);

        CrossfadeToTrack(toPlay, crossfadeDuration);

        pendingTrackChange = null;
    }

    void CrossfadeToTrack(Music toPlay, float crossfadeDuration)
    {
        // Checked again because state may change during a delay.
        if (currentlyPlayingTrack == toPlay)
        {
            if (musicDict[toPlay].Source.isPlaying)
            {
                return;
            }
        }

        // Check to see if track is in layers
        if (trackLayers.Find(track => track.Track == toPlay) == null)
        {
            // The layer may have lapsed or been replaced during the delay; the current track is
            // then kept.
            return;
        }

        // Fading out before fading in matters when restarting the same track: FadeInTrack cancels
        // this fade-out, which would otherwise stop the source.
        FadeOutTrack(currentlyPlayingTrack, crossfadeDuration);
        FadeInTrack(toPlay, crossfadeDuration);

        currentlyPlayingTrack = toPlay;
    }

    void FadeOutTrack(Music track, float duration)
    {
        // Keeps two tweens from fighting over the same source's volume.
        CancelExistingCrossfadeTrackTweens(track);

        crossfadeTweens[track] = LeanTween.value(gameObject, (float volume) =>
          {
              musicDict[track].Source.volume = volume;
          }, musicDict[track].Source.volume, 0, duration).setOnComplete(() =>
          {
              musicDict[track].Source.Stop();
              crossfadeTweens.Remove(track);
          }).id;
    }

    void FadeInTrack(Music track, float duration)
    {
        CancelExistingCrossfadeTrackTweens(track);

        musicDict[track].Source.Play();

        crossfadeTweens[track] = LeanTween.value(gameObject, (float volume) =>
        {
            musicDict[track].Source.volume = volume;
        }, 0, musicDict[track].OriginalVolume, duration).setOnComplete(() =>
        {
            crossfadeTweens.Remove(track);
        }).id;
    }

    void CancelExistingCrossfadeTrackTweens(Music track)
    {
        if (crossfadeTweens.ContainsKey(track))
        {
            LeanTween.cancel(crossfadeTweens[track]);
            crossfadeTweens.Remove(track);
        }
    }


    void Update()
    {
        // Lifetimes decay once per frame.
        MaintainTrackLayers();
    }

    void OnDestroy()
    {
        foreach (var sfxSource in sfxDict)
        {
            if (sfxSource.Value.Source.isPlaying)
            {
                sfxSource.Value.Source.Stop();
            }
        }

        foreach (var musicSource in musicDict)
        {
            if (musicSource.Value.Source.isPlaying)
            {
                musicSource.Value.Source.Stop();
            }
        }
    }


    void Awake()
    {
        // Instance points to the most recently awakened manager.
        Instance = this;

        // Built in Awake so the original pitch and volume are read before any override.
        SetUpSfxDict();
        SetUpMusicDict();
        // Both collections must exist before Update or any public call uses them.
        trackLayers = new List<TrackPriorityWrapper>();
        crossfadeTweens = new Dictionary<Music, int>();
    }

    void SetUpSfxDict()
    {
        sfxDict = new Dictionary<SFX, AudioSourceWrapper>
        {
            {SFX.ButtonClick, new AudioSourceWrapper(buttonClick)},
            {SFX.Discovery, new AudioSourceWrapper(discovery)},
            {SFX.Jingle, new AudioSourceWrapper(jingle)},
            {SFX.AchievementJingle, new AudioSourceWrapper(achievementJingle)},
            {SFX.LevelUp, new AudioSourceWrapper(levelUp)},
            {SFX.Money, new AudioSourceWrapper(money)},
            {SFX.ThrustLoop, new AudioSourceWrapper(thrustLoop)},
            {SFX.Enchant, new AudioSourceWrapper(enchant)}
        };
    }

    void SetUpMusicDict()
    {
        musicDict = new Dictionary<Music, AudioSourceWrapper>
        {
            {Music.Oceanis, new AudioSourceWrapper(oceanisMusic)},
            {Music.Abandoned, new AudioSourceWrapper(abandonedMusic)},
            {Music.Proximus, new AudioSourceWrapper(proximusMusic)},
            {Music.Warp, new AudioSourceWrapper(warpMusic)},
            {Music.Taranis, new AudioSourceWrapper(taranisMusic)},
            {Music.Space1, new AudioSourceWrapper(space1Music)},
            {Music.Space2, new AudioSourceWrapper(space2Music)},
            {Music.Titania, new AudioSourceWrapper(titaniaMusic)},
            {Music.Ori, new AudioSourceWrapper(oriMusic)},
            {Music.Kerberos, new AudioSourceWrapper(kerberosMusic)},
            {Music.Jojura, new AudioSourceWrapper(jojuraMusic)}
        };
    }
}
