// Stand-in for Unity's animation (Animation, AnimationState, AnimationClip, AnimationEvent, Animator, AnimationCurve,
// Keyframe): nothing is posed or drawn. Animation keeps its clips and a play state that ends after the clip's length
// (unless it loops); AnimationCurve evaluates for real, since callers use it for numbers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
        public AnimationState animationState { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
        public AnimationClip() { name = "AnimationClip"; }
        /// <summary>
        /// Length is settable and 1 s by default here, whereas Unity's length is read-only and
        /// follows the clip's curves, so a new clip there has length 0.
        /// </summary>
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public Bounds localBounds { get; set; }
        /// <summary>
        /// This is always false here, whereas Unity reports true for a clip with no curves.
        /// </summary>
        public bool empty => false;
        public AnimationEvent[] events { get { return m_events.ToArray(); } set { m_events.Clear(); if (value != null) m_events.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) { if (evt != null) m_events.Add(evt); }
        public void SampleAnimation(GameObject go, float time) { }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
        public void ClearCurves() { }
    }

    public sealed class AnimationState
    {
        internal float m_start = -1f;
        internal Animation m_owner;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; } = 1f;
        public float length => clip != null ? clip.length : 0f;
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float time
        {
            // Time is Time.time elapsed since the start, multiplied by the current speed. Changing
            // speed mid-play therefore rescales all time already played, whereas Unity advances
            // time frame by frame.
            get { return m_start < 0f ? 0f : (Time.time - m_start) * speed; }
            set { m_start = Time.time - (speed != 0f ? value / speed : 0f); }
        }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }
        internal bool Playing
        {
            get
            {
                if (!enabled || m_start < 0f) return false;
                WrapMode w = wrapMode != WrapMode.Default ? wrapMode : m_owner != null ? m_owner.wrapMode : WrapMode.Once;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
                return time < length;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }

        public AnimationState this[string name] => m_states.Find(s => s.name == name);
        /// <summary>The clips the component holds, by name (in a prefab: "clips": ["Idle", "Run"]; each a 1 s clip).</summary>
        public string[] clips
        {
            get { return m_states.ConvertAll(s => s.name).ToArray(); }
            set { foreach (string n in value ?? new string[0]) AddClip(new AnimationClip { name = n }, n); }
        }
        public int GetClipCount() => m_states.Count;
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            RemoveClip(newName);
            m_states.Add(new AnimationState { clip = clip, name = newName, m_owner = this, wrapMode = clip.wrapMode });
        }
        /// <summary>
        /// The frame range is ignored and the whole clip is added, whereas Unity cuts the clip to
        /// those frames.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) => AddClip(clip, newName);
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) => AddClip(clip, newName);
        public void RemoveClip(AnimationClip clip) => m_states.RemoveAll(s => s.clip == clip);
        public void RemoveClip(string clipName) => m_states.RemoveAll(s => s.name == clipName);
        public IEnumerator GetEnumerator() => new List<AnimationState>(m_states).GetEnumerator();

        AnimationState Find(string name)
        {
            if (name == null) { if (clip == null) return null; name = clip.name; if (this[name] == null) AddClip(clip, name); }
            return this[name];
        }
        public bool isPlaying => m_states.Exists(s => s.Playing);
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Playing; }
        public bool Play() => Play(null, PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => Play(null, mode);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        /// <summary>
        /// The mode is ignored and every other state is disabled whatever its layer, whereas
        /// StopSameLayer in Unity stops only states on the same layer.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = Find(animation);
            if (s == null) return false;
            foreach (AnimationState o in m_states) if (o != s) o.enabled = false;
            s.enabled = true; s.time = 0f;
            return true;
        }
        /// <summary>
        /// Nothing fades: the state switches at once and weights stay as they are, unlike Unity's
        /// blend over fadeLength.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        /// <summary>
        /// This plays at once rather than after the playing states end, and returns the named state
        /// itself rather than Unity's queued copy.
        /// </summary>
        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
        public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return this[animation]; }
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { Play(animation); return this[animation]; }
        public AnimationState CrossFadeQueued(string animation) { Play(animation); return this[animation]; }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { Play(animation); return this[animation]; }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { Play(animation); return this[animation]; }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { Play(animation); return this[animation]; }
        public void Blend(string animation) { }
        public void Blend(string animation, float targetWeight) { }
        public void Blend(string animation, float targetWeight, float fadeLength) { }
        public void Stop() { foreach (AnimationState s in m_states) { s.enabled = false; s.m_start = -1f; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.m_start = -1f; } }
        public void Rewind() { foreach (AnimationState s in m_states) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
        public void Sample() { }
        public void SyncLayer(int layer) { }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// This is always empty here, whereas Unity lists the clips the controller uses.
        /// </summary>
        public AnimationClip[] animationClips => new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal int m_name;
        internal float m_normalizedTime, m_length;
        /// <summary>
        /// All three hashes are the same value here, whereas Unity's fullPathHash hashes the
        /// layer-qualified path.
        /// </summary>
        public int fullPathHash => m_name;
        public int shortNameHash => m_name;
        public int nameHash => m_name;
        /// <summary>
        /// This holds seconds since the last Animator.Play, with the state counted as 1 s long and
        /// speed ignored. Unity gives the fraction of the real state length instead.
        /// </summary>
        public float normalizedTime => m_normalizedTime;
        public float length => m_length;
        public float speed => 1f;
        public float speedMultiplier => 1f;
        public int tagHash => 0;
        public bool loop => false;
        public bool IsName(string name) => Animator.StringToHash(name) == m_name;
        public bool IsTag(string tag) => false;
    }
    public struct AnimatorClipInfo { public AnimationClip clip { get; set; } public float weight { get; set; } }

    /// <summary>An animator keeps its parameters and the last state asked for; no state machine runs.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
        int m_state;
        float m_stateStart;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized => true;
        public bool hasBoundPlayables => false;
        public int layerCount => 1;
        /// <summary>
        /// This uses string.GetHashCode, whose values differ from Unity's fixed hashes and, on .NET
        /// Core, between process runs, so a hash holds only within one run.
        /// </summary>
        public static int StringToHash(string name) => name == null ? 0 : name.GetHashCode();
        public void SetBool(string name, bool value) => m_params[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => m_params[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_params.TryGetValue(id, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => m_params[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => m_params[id] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_params.TryGetValue(id, out object v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => m_params[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => m_params[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_params.TryGetValue(id, out object v) && v is int i ? i : 0;
        /// <summary>
        /// A trigger stays set until ResetTrigger, since nothing here consumes it, whereas Unity
        /// clears it when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => m_params[StringToHash(name)] = true;
        public void SetTrigger(int id) => m_params[id] = true;
        public void ResetTrigger(string name) => m_params.Remove(StringToHash(name));
        public void ResetTrigger(int id) => m_params.Remove(id);
        public void Play(string stateName) => Play(StringToHash(stateName), -1, 0f);
        public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, 0f);
        /// <summary>
        /// Layer and normalizedTime are ignored, so the state always starts at 0, unlike Unity.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { m_state = stateNameHash; m_stateStart = Time.time; }
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) => Play(stateName);
        public void CrossFade(int stateNameHash, float transitionDuration) => Play(stateNameHash);
        public void CrossFadeInFixedTime(string stateName, float transitionDuration) => Play(stateName);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = m_state, m_length = 1f, m_normalizedTime = Time.time - m_stateStart };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        public bool IsInTransition(int layerIndex) => false;
        public void Rebind() { }
        public void Update(float deltaTime) { }
        public float GetLayerWeight(int layerIndex) => 1f;
        /// <summary>
        /// The weight is ignored, and GetLayerWeight always gives 1, whereas Unity keeps and
        /// reports each layer's weight.
        /// </summary>
        public void SetLayerWeight(int layerIndex, float weight) { }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public int tangentMode { get; set; }
        public Keyframe(float time, float value) : this() { this.time = time; this.value = value; }
        public Keyframe(float time, float value, float inTangent, float outTangent) : this() { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>A real Hermite curve, as Unity evaluates it.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] List<Keyframe> m_keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { if (keys != null) { m_keys.AddRange(keys); Sort(); } }
        public Keyframe[] keys { get { return m_keys.ToArray(); } set { m_keys = new List<Keyframe>(value ?? new Keyframe[0]); Sort(); } }
        public int length => m_keys.Count;
        public Keyframe this[int index] => m_keys[index];
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        void Sort() => m_keys.Sort((a, b) => a.time.CompareTo(b.time));
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        /// <summary>
        /// A key at a time that is already taken is added as a second key here, whereas Unity
        /// refuses it and returns -1.
        /// </summary>
        public int AddKey(Keyframe key) { m_keys.Add(key); Sort(); return m_keys.IndexOf(key); }
        public int MoveKey(int index, Keyframe key) { m_keys[index] = key; Sort(); return m_keys.IndexOf(key); }
        public void RemoveKey(int index) => m_keys.RemoveAt(index);
        public void SmoothTangents(int index, float weight) { }
        public float Evaluate(float time)
        {
            int n = m_keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_keys[0].value;
            Keyframe first = m_keys[0], last = m_keys[n - 1];
            float span = last.time - first.time;
            if (span > 0f && (time < first.time || time > last.time))
            {
                WrapMode w = time < first.time ? preWrapMode : postWrapMode;
                if (w == WrapMode.Loop) time = first.time + Mathf.Repeat(time - first.time, span);
                else if (w == WrapMode.PingPong) time = first.time + Mathf.PingPong(time - first.time, span);
            }
            if (time <= first.time) return first.value;
            if (time >= last.time) return last.value;
            for (int i = 0; i < n - 1; i++)
            {
                Keyframe a = m_keys[i], b = m_keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                float h00 = 2 * t3 - 3 * t2 + 1, h10 = t3 - 2 * t2 + t, h01 = -2 * t3 + 3 * t2, h11 = t3 - t2;
                return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
            }
            return last.value;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float s = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
            => new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
    }
}
