// Stand-in for the Unity engine, not Unity itself: animation states with their clips' events,
// audio sources that keep time, and particle systems and renderers that keep what is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A state started by Play runs once; otherwise the state is the first true bool (in the order the
    /// bools were first set), else "Idle", and it loops. Each time a clip ends its events are sent to
    /// the object.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, KeyValuePair<float, string[]>> clips = new Dictionary<string, KeyValuePair<float, string[]>>();
        [NonSerialized] List<string> boolOrder = new List<string>();
        [NonSerialized] HashSet<string> trueBools = new HashSet<string>();
        [NonSerialized] string state = "Idle";
        [NonSerialized] bool played;
        [NonSerialized] float time;

        /// <summary>Host: the clip of a state, as the editor would set it; one second where none is set.</summary>
        public void SetClip(string stateName, float length, params string[] events)
        {
            clips[stateName] = new KeyValuePair<float, string[]>(length, events);
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            played = true;
            time = normalizedTime * Clip(stateName).Key;
        }

        public void SetBool(string name, bool value)
        {
            if (!boolOrder.Contains(name)) boolOrder.Add(name);
            if (value) trueBools.Add(name); else trueBools.Remove(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = state }; }

        KeyValuePair<float, string[]> Clip(string stateName)
        {
            KeyValuePair<float, string[]> clip;
            return clips.TryGetValue(stateName, out clip) ? clip : new KeyValuePair<float, string[]>(1f, new string[0]);
        }

        string BoolState() { return boolOrder.Find(trueBools.Contains) ?? "Idle"; }

        internal void Step(float dt)
        {
            if (!played && BoolState() != state) { state = BoolState(); time = 0; }
            time += dt;
            var clip = Clip(state);
            if (time < clip.Key) return;
            string ended = state;
            time -= clip.Key;
            foreach (string e in clip.Value) gameObject.SendMessage(e);
            if (played && state == ended) { played = false; state = BoolState(); time = 0; }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string name) { return this.name == name; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>A playing source's time runs with real seconds; at the end of a clip that does not loop it stops at time 0.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play() { time = 0; isPlaying = clip != null; }
        public void Stop() { time = 0; isPlaying = false; }

        internal void Step(float realSeconds)
        {
            if (!isPlaying) return;
            time += realSeconds;
            if (time < clip.length) return;
            if (loop) time -= clip.length; else Stop();
        }
    }

    public class ParticleSystem : Component
    {
        public float startRotation;
        public bool loop = true;
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop(bool withChildren) { isPlaying = false; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }
}
