/*
 * Stand-in for the Unity engine's Animator: a controller (built by the Player) lists layers of
 * named states with a clip length; a played state lasts its length, fires its animation events
 * (SendMessage) and its behaviours' OnStateExit, then goes on to its next state or the layer's
 * default. Nothing moves on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    /// <summary>One state of a layer: its clip's length, whether it loops, what follows it.</summary>
    public class AnimatorStateDef
    {
        public string name;
        public float length = 1f;
        public bool loop;
        public string next;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        /// <summary>Trigger name → state it leads to from this state.</summary>
        public Dictionary<string, string> triggers = new Dictionary<string, string>();
    }

    public class AnimatorLayerDef
    {
        public string name = "Base Layer";
        public string defaultState;
        public List<AnimatorStateDef> states = new List<AnimatorStateDef>();
    }

    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorLayerDef> layers = new List<AnimatorLayerDef>();
        /// <summary>
        /// Always an empty array in this stub, whereas Unity returns the clips the controller uses.
        /// </summary>
        public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }

    public sealed class AnimationClip : Object
    {
        public float length;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }
        /// <summary>
        /// Always 1 in this stub, whereas Unity gives the playing state's speed.
        /// </summary>
        public float speed { get { return 1f; } }
        public bool IsName(string name) { return name == m_Name || name.EndsWith("." + m_Name); }
        /// <summary>
        /// Always false in this stub, whereas Unity compares the tag set on the state.
        /// </summary>
        public bool IsTag(string tag) { return false; }
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] internal static readonly List<Animator> s_Active = new List<Animator>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public AnimatorCullingMode cullingMode;
        public AnimatorUpdateMode updateMode;
        public bool applyRootMotion;
        [NonSerialized] private AnimatorStateDef[] current;
        [NonSerialized] private float[] elapsed;
        [NonSerialized] private int[] firedEvents;
        [NonSerialized] private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        private List<AnimatorLayerDef> Layers { get { return runtimeAnimatorController != null ? runtimeAnimatorController.layers : new List<AnimatorLayerDef>(); } }

        public int layerCount { get { return Layers.Count; } }
        public bool isInitialized { get { return runtimeAnimatorController != null; } }
        public int GetLayerIndex(string layerName) { return Layers.FindIndex(l => l.name == layerName); }
        public string GetLayerName(int layerIndex) { return Layers[layerIndex].name; }
        /// <summary>
        /// The weight is ignored in this stub, whereas Unity stores it and blends the layer by it.
        /// </summary>
        public void SetLayerWeight(int layerIndex, float weight) { }
        /// <summary>
        /// Always 1 in this stub, whereas Unity returns the stored weight.
        /// </summary>
        public float GetLayerWeight(int layerIndex) { return 1f; }
        /// <summary>
        /// Always false in this stub, since states switch at once, whereas Unity reports true while
        /// a transition runs.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }

        private void Init()
        {
            if (current != null && current.Length == Layers.Count) return;
            current = new AnimatorStateDef[Layers.Count];
            elapsed = new float[Layers.Count];
            firedEvents = new int[Layers.Count];
            for (int i = 0; i < Layers.Count; i++) current[i] = Layers[i].states.FirstOrDefault(s => s.name == Layers[i].defaultState) ?? Layers[i].states.FirstOrDefault();
        }

        /// <summary>The state each layer is in, as "layer: state" (for the Player's show).</summary>
        public string Describe()
        {
            Init();
            return string.Join(", ", Enumerable.Range(0, current.Length).Where(i => current[i] != null).Select(i => (current.Length > 1 ? Layers[i].name + ":" : "") + current[i].name));
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Init();
            if (layerIndex < 0 || layerIndex >= current.Length || current[layerIndex] == null) return new AnimatorStateInfo();
            AnimatorStateDef s = current[layerIndex];
            return new AnimatorStateInfo
            {
                m_Name = s.name,
                shortNameHash = StringToHash(s.name),
                fullPathHash = StringToHash(Layers[layerIndex].name + "." + s.name),
                length = s.length,
                loop = s.loop,
                normalizedTime = s.length > 0f ? elapsed[layerIndex] / s.length : 1f
            };
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Init();
            for (int i = 0; i < Layers.Count; i++)
            {
                if (layer >= 0 && i != layer) continue;
                AnimatorStateDef s = Layers[i].states.FirstOrDefault(x => StringToHash(x.name) == stateNameHash);
                if (s == null) continue;
                // Without a time, a state that is already playing goes on rather than restarting.
                if (float.IsNegativeInfinity(normalizedTime) && current[i] == s) return;
                Enter(i, s, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length);
                return;
            }
            Debug.LogWarning("Animator.Play: state could not be found on " + name);
        }

        private void Enter(int layer, AnimatorStateDef s, float time)
        {
            current[layer] = s;
            elapsed[layer] = time;
            firedEvents[layer] = s.events.Count(e => e.time < time);
            foreach (StateMachineBehaviour b in s.behaviours) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(layer), layer);
        }

        public void SetTrigger(string name)
        {
            Init();
            for (int i = 0; i < current.Length; i++)
            {
                if (current[i] != null && current[i].triggers.TryGetValue(name, out string target))
                {
                    Exit(i);
                    Enter(i, Layers[i].states.First(s => s.name == target), 0f);
                    return;
                }
            }
            parameters[name] = true;
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity sets the trigger whose hash is given.
        /// </summary>
        public void SetTrigger(int id) { }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        /// <summary>
        /// Any name is stored here, whereas Unity warns that the parameter does not exist when the
        /// controller has no parameter of that name.
        /// </summary>
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void Rebind() { current = null; }
        public T GetBehaviour<T>() where T : StateMachineBehaviour { return Layers.SelectMany(l => l.states).SelectMany(s => s.behaviours).OfType<T>().FirstOrDefault(); }

        private void Exit(int layer)
        {
            AnimatorStateDef s = current[layer];
            foreach (StateMachineBehaviour b in s.behaviours) b.OnStateExit(this, GetCurrentAnimatorStateInfo(layer), layer);
        }

        internal override void OnEnableInternal() { s_Active.Add(this); }
        internal override void OnDisableInternal() { s_Active.Remove(this); }

        /// <summary>Advances every enabled animator by a frame.</summary>
        internal static void TickAll(float dt)
        {
            foreach (Animator a in s_Active.ToArray())
            {
                if (a != null && a.isActiveAndEnabled) a.Tick(dt * a.speed);
            }
        }

        private void Tick(float dt)
        {
            Init();
            for (int i = 0; i < current.Length; i++)
            {
                AnimatorStateDef s = current[i];
                if (s == null) continue;
                elapsed[i] += dt;
                while (firedEvents[i] < s.events.Count && s.events[firedEvents[i]].time <= elapsed[i])
                {
                    AnimationEvent e = s.events[firedEvents[i]++];
                    object arg = e.objectReferenceParameter ?? (object)e.stringParameter ?? (e.floatParameter != 0f ? (object)e.floatParameter : e.intParameter);
                    gameObject.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
                    if (current == null || current[i] != s) break;
                }
                if (current == null || current[i] != s || elapsed[i] < s.length) continue;
                if (s.loop)
                {
                    elapsed[i] -= s.length;
                    firedEvents[i] = 0;
                    continue;
                }
                Exit(i);
                if (current[i] != s) continue;
                string nextName = s.next ?? Layers[i].defaultState;
                AnimatorStateDef next = Layers[i].states.FirstOrDefault(x => x.name == nextName);
                if (next != null && next != s) Enter(i, next, 0f);
                else elapsed[i] = s.length;
            }
        }
    }
}
