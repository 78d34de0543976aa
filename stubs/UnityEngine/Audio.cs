// Stand-in for Unity's sound (AudioSource, AudioClip, AudioListener): no sound is played. A source keeps its settings
// and a play state that ends after its clip's length.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public bool isReadyToPlay => true;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool preloadAudioData => true;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        public bool GetData(float[] data, int offsetSamples) => true;
        public bool SetData(float[] data, int offsetSamples) => true;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) => Create(name, lengthSamples, channels, frequency, stream);
    }

    public class AudioSource : Behaviour
    {
        float m_endTime = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public int timeSamples { get; set; }
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying => m_endTime >= 0f && (loop || Time.time < m_endTime);
        public void Play() { m_endTime = Time.time + (clip != null ? clip.length : 0f); }
        /// <summary>
        /// The delay is ignored and playback counts as starting at once, unlike Unity, which waits.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayScheduled(double time) => Play();
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_endTime = -1f; }
        /// <summary>
        /// Pause ends playback outright, and UnPause does nothing, so a paused source never
        /// resumes, unlike Unity.
        /// </summary>
        public void Pause() { m_endTime = -1f; }
        public void UnPause() { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
