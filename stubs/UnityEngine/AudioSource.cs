// Stand-in for UnityEngine.AudioSource (Unity engine): plays a silent clip for its length (scaled by pitch), looped or once, plus one-shots.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Silent: unlike Unity, no audio is decoded or heard. Only the time left on the clip and on
    /// each one-shot is tracked, and volume changes nothing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> All = new List<AudioSource>();

        private List<float> _oneShots = new List<float>();
        private AudioClip _clip;
        private bool _playing;
        private bool _paused;
        private float _position;
        private float _volume = 1f;
        private float _pitch = 1f;

        public AudioSource()
        {
            All.Add(this);
        }

        // A new clip stops the one playing, as in Unity.
        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                if (ReferenceEquals(_clip, value))
                    return;
                _clip = value;
                _playing = false;
                _paused = false;
                _position = 0f;
            }
        }

        public bool loop { get; set; }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return _pitch; }
            set { _pitch = value; }
        }

        public bool isPlaying
        {
            get { return (_playing || _oneShots.Count > 0) && !_paused; }
        }

        // Starts the clip from its beginning, or goes on after Pause.
        public void Play()
        {
            if (!CanPlay())
                return;
            if (_paused)
            {
                _paused = false;
                if (_playing)
                    return;
            }
            _position = 0f;
            _playing = clip != null;
        }

        /// <summary>
        /// Unity also takes an optional volumeScale here, but this stub takes only the clip. The
        /// one-shot lasts clip.length seconds of time scaled by the absolute pitch.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null || !CanPlay())
                return;
            _paused = false;
            _oneShots.Add(clip.length);
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _position = 0f;
            _oneShots.Clear();
        }

        public void Pause()
        {
            if (_playing || _oneShots.Count > 0)
                _paused = true;
        }

        private bool CanPlay()
        {
            return !IsDestroyed && EnabledFlag && gameObject.activeInHierarchy;
        }

        // Plays every source on; nothing moves while AudioListener.pause is set; a source that goes inactive stops.
        internal static void AdvanceAll(float deltaTime)
        {
            All.RemoveAll(s => s.IsDestroyed);
            if (AudioListener.pause)
                return;
            foreach (var source in All.ToArray())
            {
                if (!source._playing && source._oneShots.Count == 0)
                    continue;
                if (!source.CanPlay())
                {
                    source.Stop();
                    continue;
                }
                if (!source._paused)
                    source.Advance(deltaTime * Math.Abs(source._pitch));
            }
        }

        private void Advance(float seconds)
        {
            for (var i = _oneShots.Count - 1; i >= 0; i--)
            {
                _oneShots[i] -= seconds;
                if (_oneShots[i] <= 0f)
                    _oneShots.RemoveAt(i);
            }
            if (!_playing)
                return;
            if (clip == null)
            {
                _playing = false;
                return;
            }
            _position += seconds;
            if (_position < clip.length)
                return;
            if (loop && clip.length > 0f)
                _position %= clip.length;
            else
            {
                _playing = false;
                _position = 0f;
            }
        }

        // Instantiate: the copy has the same settings but plays its own sounds.
        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            base.CopyFrom(source, remap);
            _oneShots = new List<float>(((AudioSource)source)._oneShots);
        }

        internal override void OnEngineDestroy()
        {
            All.Remove(this);
        }
    }
}
