// Stand-in for the engine's Animator (UnityEngine). The host gives each animator the clips of its
// controller as plain data: what starts a clip (a state given to Play, or a bool parameter taking a
// value), its layer, its length, its events (a function at a time, sent to the animator's object),
// the objects it switches on at its start or off at its end, and the state played on enable. One
// clip runs per layer; clips advance at the animator's speed while its object is active.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1;

        internal List<Clip> clips = new List<Clip>();
        internal string enableState;
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<int, string> states = new Dictionary<int, string>();
        Dictionary<int, (Clip clip, float time)> running = new Dictionary<int, (Clip, float)>();

        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        internal override void Cloned()
        {
            bools = new Dictionary<string, bool>();
            states = new Dictionary<int, string>();
            running = new Dictionary<int, (Clip, float)>();
        }

        /// <summary>A hash that is the same in every run.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                names[hash] = name;
                return hash;
            }
        }

        static string Name(int hash) => names.TryGetValue(hash, out string name) ? name : hash.ToString();

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            Clip clip = clips.FirstOrDefault(c => c.state == stateName);
            states[layer >= 0 ? layer : clip?.layer ?? 0] = stateName;
            if (clip != null)
            {
                Start(clip, normalizedTime * clip.length);
            }
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0) => Play(Name(stateNameHash), layer, normalizedTime);

        public void SetBool(string name, bool value)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            if (bools.TryGetValue(name, out bool old) && old == value || !bools.ContainsKey(name) && !value)
            {
                bools[name] = value;
                return;
            }
            bools[name] = value;
            foreach (Clip clip in clips.Where(c => c.parameter == name && c.value == value).ToList())
            {
                states[clip.layer] = clip.state;
                Start(clip, 0);
            }
        }

        public void SetBool(int id, bool value) => SetBool(Name(id), value);

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        public void SetFloat(string name, float value) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = states.TryGetValue(layerIndex, out string state) ? state : null };

        void Start(Clip clip, float time)
        {
            running[clip.layer] = (clip, time);
            foreach (GameObject go in clip.switchOn)
            {
                go.SetActive(true);
            }
        }

        /// <summary>A clip started by Play with the given state.</summary>
        internal Clip AddClip(string state, float length, int layer = 0)
        {
            var clip = new Clip { state = state, length = length, layer = layer };
            clips.Add(clip);
            return clip;
        }

        /// <summary>A clip started when a bool parameter takes the given value.</summary>
        internal Clip AddClip(string parameter, bool value, float length, int layer = 0)
        {
            Clip clip = AddClip(parameter + "=" + value, length, layer);
            clip.parameter = parameter;
            clip.value = value;
            return clip;
        }

        internal void Enabled()
        {
            if (enableState != null)
            {
                Play(enableState);
            }
        }

        /// <summary>An inactive animator forgets its parameters and clips, as the engine's does.</summary>
        internal void Disabled()
        {
            bools.Clear();
            running.Clear();
        }

        internal void Advance(float deltaTime)
        {
            foreach (int layer in running.Keys.ToList())
            {
                if (!running.TryGetValue(layer, out var run) || !gameObject.live)
                {
                    continue;
                }
                float from = run.time, to = run.time + deltaTime * speed;
                running[layer] = (run.clip, to);
                foreach ((float at, string function) in run.clip.events.OrderBy(e => e.time))
                {
                    bool due = at <= to && (at > from || at == 0 && from == 0);
                    if (due && gameObject.live && running.TryGetValue(layer, out var now) && now.clip == run.clip)
                    {
                        gameObject.SendMessage(function);
                    }
                }
                if (to >= run.clip.length && running.TryGetValue(layer, out var still) && still.clip == run.clip)
                {
                    running.Remove(layer);
                    foreach (GameObject go in run.clip.switchOff)
                    {
                        go.SetActive(false);
                    }
                }
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => state == name;
    }

    internal class Clip
    {
        internal string state, parameter;
        internal bool value;
        internal int layer;
        internal float length;
        internal readonly List<(float time, string function)> events = new List<(float, string)>();
        internal readonly List<GameObject> switchOn = new List<GameObject>(), switchOff = new List<GameObject>();

        /// <summary>An event at the given time, or at the clip's end.</summary>
        internal Clip Event(string function, float time = -1)
        {
            events.Add((time < 0 ? length : time, function));
            return this;
        }

        internal Clip On(GameObject go) { switchOn.Add(go); return this; }

        internal Clip Off(GameObject go) { switchOff.Add(go); return this; }
    }
}
