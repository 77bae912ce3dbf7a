/*
 * Plays sound effects from a pool of reusable child objects and fades background music on the
 * AudioSource of one persistent Audio instance. The first Audio to wake becomes the static
 * instance that the static methods use for delays, coroutines and the music source, so one must
 * have woken before those are called. Effects enter through PlaySoundAudioClip, which checks the
 * sound options and an optional delay. PlayAudioClip then takes a pooled object or builds one,
 * records its source in SoundSources, and for a non-looping clip schedules the object's return to
 * the pool with the clip's length as the delay. IsPlaying, StopAudioClip and the bulk pause, play
 * and stop calls all work from SoundSources and match clips by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class Audio : MonoBehaviour
{
    /// <summary>
    /// Sources started by PlayAudioClip and not yet released, looked up by clip name, so different
    /// clips that share a name count as one sound; stopped or paused sources stay listed until they
    /// are removed.
    /// </summary>
    private static readonly List<AudioSource> SoundSources = new List<AudioSource>();
    private static Audio _instance;
    private GameObject _audioPoolContainer;
    private static List<GameObject> _audioPool;

    public static bool IsPaused
    {
        set { AudioListener.pause = value; }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            Debug.LogWarning("Audio has been destroyed!");
        }
        else
        {
            _instance = this;
            _audioPoolContainer = new GameObject("AudioPoolContainer");
            SoundSources.Clear();
            _audioPool = new List<GameObject>();
            DontDestroyOnLoad(gameObject);
            DontDestroyOnLoad(_audioPoolContainer);
        }
    }

    private void OnEnable()
    {
        foreach (var go in _audioPool)
        {
            Destroy(go);
        }
        
        _audioPool.Clear();
    }

    public static bool IsPlaying(AudioClip clip)
    {
        return SoundSources.Find(c => c.clip.name == clip.name) != null;
    }

    private void PlayAudioClip(AudioClip clip, bool isLoop = false, float volume = 1.0f, float pitch = 1f)
    {
        // A looping clip that is already tracked gets no second source and is only restarted if it
        // has stopped. Non-looping clips always get a new source, so quick repeats overlap.
        var play = SoundSources.Find(r => r.clip.name == clip.name);
        if (play == null || !isLoop)
        {
            AudioSource source;

            var go = _audioPool.FirstOrDefault();
            if (go == null)
            {
                go = new GameObject("OneShotAudio");
                go.transform.parent = _audioPoolContainer.transform;
                source = go.AddComponent<AudioSource>();
            }
            else
            {
                _audioPool.Remove(go);
                source = go.GetComponent<AudioSource>();
            }

            source.volume = volume;
            source.loop = isLoop;
            source.pitch = pitch;
            source.clip = clip;
            source.Play();
            DontDestroyOnLoad(go);

            SoundSources.Add(source);
            
            if (!isLoop)
            {
                this.DelayedStart(() =>
                {
                    SoundSources.Remove(source);
                    // StopAudioClip may already have destroyed go; Unity's == null then holds, so
                    // the dead object is not put back in the pool.
                    if (go != null) _audioPool.Add(go);
                }, clip.length);
            }
        }
        else if (!play.isPlaying)
        {
            play.Play();
        }
    }

    public static void StopAudioClip(AudioClip clip)
    {
        // Only the first tracked source with this clip name is stopped, and RemoveSound destroys
        // its object instead of pooling it.
        var play = SoundSources.Find(r => r.clip.name == clip.name);
        if (play == null)
        {
            return;
        }

        play.Stop();

        _instance.StartCoroutine(_instance.RemoveSound(play.gameObject));
    }

    public static void PlayRandomAmmoPickup()
    {
        // Random.Range with int bounds excludes the maximum, so a list of 4 gives an index from 0
        // to 3; an empty list gives Range(0, 0) = 0, which is not a valid index.
        PlaySoundAudioClip(AudioContainer.Instance.AmmoPickup[UnityEngine.Random.Range(0, AudioContainer.Instance.AmmoPickup.Count)]);
    }

    public static void PlayRandomDie()
    {
        PlaySoundAudioClip(AudioContainer.Instance.Die[UnityEngine.Random.Range(0, AudioContainer.Instance.Die.Count)]);
    }

    public static void PlayRandomPain()
    {
        PlaySoundAudioClip(AudioContainer.Instance.Pain[UnityEngine.Random.Range(0, AudioContainer.Instance.Pain.Count)]);
    }

    public static void PlayRandomStep()
    {
        PlaySoundAudioClip(AudioContainer.Instance.Steps[UnityEngine.Random.Range(0, AudioContainer.Instance.Steps.Count)]);
    }

    public static void PlayButtonClick()
    {
        PlaySoundAudioClip(AudioContainer.Instance.ButtonClick);
    }

    public static void PlayPainSound()
    {
        if (Player.Instance.Health > 0)
        {
            PlayRandomPain();
        }
        else
        {
            PlayRandomDie();
        }
    }

    public static void PlayMusic(float fadeTime = 1f)
    {
        // A stored music volume of 0 means nothing plays. Otherwise playback starts at volume 0
        // and HOTween raises it to the stored level over fadeTime seconds, independent of
        // Time.timeScale, so the fade also runs when that is 0.
        if (OptionsStorage.MusicVolume > 0.0f)
        {
            _instance.audio.Play();

            _instance.audio.volume = 0f;

            HOTween.To(_instance.audio, fadeTime,
                new TweenParms().Prop("volume", OptionsStorage.MusicVolume)
                    .UpdateType(UpdateType.TimeScaleIndependentUpdate));
        }
    }

    public static void PlayMusicAudioClip(AudioClip clip)
    {
        var audioSource = _instance.audio;

        if ((audioSource.clip == null) || (audioSource.clip.name != clip.name))
        {
            audioSource.clip = clip;
            audioSource.loop = true;
        }

        if (OptionsStorage.IsMusicEnabled && !audioSource.isPlaying)
        {
            PlayMusic();
        }
    }

    public static void StopMusic(float fadeTime = 1f)
    {
        if (OptionsStorage.MusicVolume > 0.0f)
        {
            // The fade starts from the stored level, and Stop is called only when the tween
            // finishes; with a stored volume of 0 the music is not stopped here.
            _instance.audio.volume = OptionsStorage.MusicVolume;

            HOTween.To(_instance.audio, fadeTime,
                new TweenParms().Prop("volume", 0)
                    .UpdateType(UpdateType.TimeScaleIndependentUpdate)
                    .OnComplete(() => _instance.audio.Stop()));
        }
    }

    public static float MusicVolume
    {
        get { return _instance.audio.volume; }

        set
        {
            // Raising the volume from about 0 to anything positive calls Play, e.g. going from 0
            // to 0.5 starts the music at 0.5; the value is clamped, so 1.7 is stored as 1.
            if (Mathf.Approximately(_instance.audio.volume, 0f) && value > 0f)
            {
                _instance.audio.Play();
            }

            _instance.audio.volume = Mathf.Clamp01(value);
        }
    }

    public static void PauseSounds()
    {
        foreach (AudioSource sa in SoundSources)
        {
            sa.Pause();
        }
    }

    /// <summary>
    /// Returns clip.length whether the clip plays now or after delay, and 0 when sound is off or
    /// the clip is null; a delayed play reads SoundVolume when it fires, not at this call.
    /// </summary>
    public static float PlaySoundAudioClip(AudioClip clip, bool isLoop = false, float delay = 0, float pitch = 1f)
    {
        if (OptionsStorage.IsSoundEnabled && clip != null)
        {
            if (delay > 0f)
            {
                _instance.DelayedStart(
                    () => _instance.PlayAudioClip(clip, isLoop, OptionsStorage.SoundVolume, pitch), delay);
            }
            else
            {
                _instance.PlayAudioClip(clip, isLoop, OptionsStorage.SoundVolume, pitch);
            }

            return clip.length;
        }
        return 0;
    }

    public static void PlaySounds()
    {
        foreach (AudioSource sa in SoundSources)
        {
            sa.Play();
        }
    }

    private IEnumerator RemoveSound(GameObject obj, float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        if (obj != null)
        {
            if (obj.audio != null)
            {
                SoundSources.Remove(obj.audio);
            }

            Destroy(obj);
        }
    }

    public static void StopSounds()
    {
        foreach (AudioSource sa in SoundSources)
        {
            sa.Stop();
        }
    }

    public static float SoundVolume
    {
        get { return OptionsStorage.SoundVolume; }

        set { OptionsStorage.SoundVolume = value; }
    }
}
