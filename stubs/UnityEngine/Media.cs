// Stand-in for the Unity engine: Animator with clips and animation events, AudioSource (prints the
// clip it plays), AudioListener, ParticleSystem, Light, SpriteRenderer, Sprite and AudioClip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public AnimationClip(string name, float length, params AnimationEvent[] events)
        {
            this.name = name;
            this.length = length;
            this.events.AddRange(events);
        }
    }

    // Play(state), or a bool set true, runs the clip of that name; each of its events calls its
    // function on this object by SendMessage once the clip's time passes it. A state the host lists
    // in endStates has no way out in its controller (a death): once it runs, a bool starts no other
    // clip; Play and Rebind still leave it, as in Unity.
    public class Animator : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        public List<string> endStates = new List<string>();
        public bool applyRootMotion;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        AnimationClip playing;
        string state;
        float clipTime = -1f;

        public string currentClip => playing?.name;

        public void Play(string stateName)
        {
            AnimationClip clip = clips.Find(c => c.name == stateName);
            if (clip == null) return;
            playing = clip;
            state = stateName;
            clipTime = -1f;
        }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was && !endStates.Contains(state)) Play(name);
        }

        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;

        public void SetInteger(string name, int value) => parameters[name] = value;

        public void Rebind()
        {
            parameters = new Dictionary<string, object>();
            playing = null;
            state = null;
        }

        internal override Component CloneComponent()
        {
            var copy = (Animator)base.CloneComponent();
            copy.parameters = new Dictionary<string, object>(parameters);
            copy.playing = null;
            copy.state = null;
            return copy;
        }

        void Update()
        {
            if (playing == null) return;
            float from = clipTime, to = clipTime < 0 ? 0 : clipTime + Time.deltaTime;
            AnimationClip clip = playing;
            clipTime = to;
            foreach (AnimationEvent e in clip.events)
                if (e.time > from && e.time <= to || from < 0 && e.time <= 0) SendMessage(e.functionName);
            if (playing == clip && clipTime >= clip.length) playing = null;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float volume = 1f;

        public static event Action<AudioClip> played;

        public void Play()
        {
            Console.WriteLine("[sound] " + (clip != null ? clip.name : "(none)"));
            played?.Invoke(clip);
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    // Alive for its duration after it is enabled.
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        float enabledAt;

        void OnEnable() => enabledAt = Time.time;

        public bool IsAlive(bool withChildren = true) => Time.time < enabledAt + duration;
    }

    public class Light : Behaviour { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
