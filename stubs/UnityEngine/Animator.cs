// Stand-in of the Unity engine (not rebuilt): Animator and the animation assets. It holds its parameters
// and the state it was told to play. With no clips here a played state lasts no time: it is the current
// state in the frame it is played and the next one, then the animator is in no state. A controller (an editor
// asset, here a placeholder .asset) holds only its transitions: a trigger set on an animator whose controller
// has a transition for it plays that transition's state, which then stays current until another is played.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        int? state; // the full path hash of the state played
        int stateFrame;

        public float speed { get; set; } = 1f;
        public AnimatorCullingMode cullingMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash("Base Layer." + stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { state = stateNameHash; stateFrame = Time.frameCount; }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }

        public void Rebind() { state = null; parameters.Clear(); }
        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            bool playing = Time.frameCount <= stateFrame + 1, held = runtimeAnimatorController != null && runtimeAnimatorController.transitions.Length > 0;
            return new AnimatorStateInfo(state != null && (playing || held) ? state : null, playing ? 0f : 1f);
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }

        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public void SetTrigger(string name)
        {
            AnimatorTransition transition = runtimeAnimatorController == null ? null : runtimeAnimatorController.transitions.FirstOrDefault(t => t.trigger == name);
            if (transition != null) Play(transition.state);
            else parameters[StringToHash(name)] = true;
        }
        public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(StringToHash(name), out v) && v is bool && (bool)v; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(StringToHash(name), out v) && v is float ? (float)v : 0f; }

        // CRC-32 of the name, as Unity hashes state and parameter names.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly int? hash;
        readonly float time;

        internal AnimatorStateInfo(int? hash, float normalizedTime) { this.hash = hash; time = normalizedTime; }

        public bool IsName(string name) { return hash != null && (hash == Animator.StringToHash(name) || hash == Animator.StringToHash("Base Layer." + name)); }
        public int fullPathHash { get { return hash ?? 0; } }
        public float normalizedTime { get { return time; } }
        public float length { get { return 0f; } }
    }

    public struct AnimatorTransitionInfo
    {
        public int nameHash { get { return 0; } }
    }

    // A controller's transitions, each from any state: the trigger that takes it and the state it leads to.
    public class RuntimeAnimatorController : ScriptableObject
    {
        public AnimatorTransition[] transitions = new AnimatorTransition[0];
    }

    [System.Serializable]
    public class AnimatorTransition
    {
        public string trigger;
        public string state;
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimationClipPair[] clips { get; set; } = new AnimationClipPair[0];

        // The clip played for the clip named name: its override if one is set. With no controller asset here, the pairs are the names set.
        public AnimationClip this[string name]
        {
            get { AnimationClipPair pair = Pair(name); return pair == null ? null : pair.overrideClip ?? pair.originalClip; }
            set
            {
                AnimationClipPair pair = Pair(name);
                if (pair == null)
                {
                    pair = new AnimationClipPair { originalClip = new AnimationClip { name = name } };
                    clips = clips.Concat(new[] { pair }).ToArray();
                }
                pair.overrideClip = value;
            }
        }

        AnimationClipPair Pair(string name) { return clips.FirstOrDefault(p => p.originalClip != null && p.originalClip.name == name); }
    }

    public class AnimationClipPair
    {
        public AnimationClip originalClip;
        public AnimationClip overrideClip;
    }

    public sealed class AnimationClip : Object { }

    public sealed class AnimationEvent
    {
        public int intParameter { get; set; }
        public string stringParameter { get; set; }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        // The value at time: a cubic Hermite between the two keys around it, with their tangents; outside the keys, the end key's value.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time > keys[i].time) continue;
                Keyframe a = keys[i - 1], b = keys[i];
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
                    + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
            }
            return keys[keys.Length - 1].value;
        }
    }

    [System.Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }
}
