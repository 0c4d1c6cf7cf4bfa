// Stand-in for the Unity engine's Animator and legacy Animation: a controller is a list of clips
// (length, events that call a method by name at a time, children set active or inactive when the
// clip starts) and of trigger transitions. Animators run on unscaled time, as the game's UI
// animators do. Only what the project and the example call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();
        /// <summary>
        /// Child path (from the animator's object) to the active state the clip gives it.
        /// </summary>
        public readonly Dictionary<string, bool> activations = new Dictionary<string, bool>();

        public void AddEvent(AnimationEvent e) => events.Add(e);
    }

    public class RuntimeAnimatorController : Object
    {
        public readonly List<AnimationClip> animationClips = new List<AnimationClip>();
        /// <summary>
        /// Trigger name to the state it leads to, from any state.
        /// </summary>
        public readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string state) => name == state;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        AnimationClip current;
        float time, last;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Starts the state's clip at once; an inactive animator ignores it, as the engine does.
        /// </summary>
        public void Play(string stateName)
        {
            if (!gameObject.activeInHierarchy) return;
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);
            if (clip == null)
            {
                Debug.Log($"Animator.Play: state '{stateName}' not found on {name}");
                return;
            }
            current = clip;
            time = 0;
            last = -1;
            foreach (var a in clip.activations) transform.Find(a.Key)?.gameObject.SetActive(a.Value);
        }

        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.transitions.TryGetValue(name, out var state)) Play(state);
        }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = current?.name };

        internal void Tick(float dt)
        {
            if (current == null) return;
            var clip = current;
            time += dt;
            foreach (var e in clip.events.Where(e => e.time > last && e.time <= time).ToList())
            {
                foreach (var mb in GetComponents<MonoBehaviour>()) Engine.Send(mb, e.functionName);
            }
            if (current == clip) last = time;
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        string playing;

        public bool IsPlaying(string name) => playing == name;
        public bool Play() => Play(clip?.name ?? "");

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public void Stop() => playing = null;
    }
}
