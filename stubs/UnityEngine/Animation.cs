// Stand-in for the Unity engine (UnityEngine): Animator and its assets, ParticleSystem. No pose is computed:
// an Animator keeps its parameters and its current state (Play enters a state; a trigger enters the state of
// the trigger's name and goes back to the entry state when its clip ends), advances the state's time each
// frame and fires the events of the state's clip (from an AnimatorOverrideController) by SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public AnimationEvent() { stringParameter = ""; functionName = ""; messageOptions = SendMessageOptions.RequireReceiver; }

        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        // A blank clip (missing art) lasts one second.
        public AnimationClip() { length = 1f; frameRate = 30f; }

        public float length { get; set; }
        public float frameRate { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); }
        }

        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Always an empty array in this stub, whereas Unity lists the clips its controller uses.
        /// </summary>
        public virtual AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }

    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // The clip that replaces the named one (null when none is set).
        public AnimationClip this[string name]
        {
            // With no override set, this stub gives null, whereas Unity gives back the original
            // clip of that name.
            get { AnimationClip c; return name != null && overrides.TryGetValue(name, out c) ? c : null; }
            set { overrides[name] = value; }
        }

        public AnimationClip this[AnimationClip clip]
        {
            get { return this[clip.name]; }
            set { this[clip.name] = value; }
        }

        public override AnimationClip[] animationClips { get { return new List<AnimationClip>(overrides.Values).ToArray(); } }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;
        internal bool m_Loop;

        public bool IsName(string name) { return name == m_Name || (m_Name != null && name != null && name.EndsWith("." + m_Name)); }
        /// <summary>
        /// Always false in this stub, unlike Unity, which compares against the tag set on the
        /// current state.
        /// </summary>
        public bool IsTag(string tag) { return false; }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }
        public int shortNameHash { get { return Animator.StringToHash(m_Name ?? ""); } }
        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + (m_Name ?? "")); } }
        public int nameHash { get { return fullPathHash; } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        public AnimationClip clip { get { return m_Clip; } }
        /// <summary>
        /// Fixed at 1 in this stub, whereas Unity reports the clip's blend weight.
        /// </summary>
        public float weight { get { return 1f; } }
    }

    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public class Animator : Behaviour
    {
        static readonly List<Animator> animators = new List<Animator>();
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();
        string m_State = "";
        bool m_StateFromTrigger;
        float m_Elapsed;
        float m_Processed = -1f;
        AnimationClip m_BlankClip;

        public Animator() { speed = 1f; animators.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; }
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized { get { return true; } }
        public bool hasBoundPlayables { get { return runtimeAnimatorController != null; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                // The name is recorded so the int-id overloads can turn a hash back into a name.
                // An id this method never produced falls back to its decimal text, so it only
                // matches a state or parameter spelled as that number. Unity treats ids and names
                // alike.
                hashNames[h] = name;
                return h;
            }
        }

        static string NameOf(int id) { string n; return hashNames.TryGetValue(id, out n) ? n : id.ToString(); }

        /// <summary>
        /// This stub switches at once to the state named like the trigger, whereas in Unity a
        /// trigger only sets a parameter that the controller's transitions consume.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Enter(name, 0f, true);
        }
        public void SetTrigger(int id) { SetTrigger(NameOf(id)); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void ResetTrigger(int id) { ResetTrigger(NameOf(id)); }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetBool(int id, bool value) { SetBool(NameOf(id), value); }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public bool GetBool(int id) { return GetBool(NameOf(id)); }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetInteger(int id, int value) { SetInteger(NameOf(id), value); }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
        public int GetInteger(int id) { return GetInteger(NameOf(id)); }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(NameOf(id), value); }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public float GetFloat(int id) { return GetFloat(NameOf(id)); }

        // Without a time, a state that is already playing goes on (one whose clip has ended, which the controller
        // has left, starts again); otherwise it starts at normalizedTime.
        public void Play(string stateName) { if (m_State != stateName || m_Elapsed >= Length) Enter(stateName, 0f, false); }
        public void Play(string stateName, int layer) { Play(stateName); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime)) { Play(stateName); return; }
            Enter(stateName, normalizedTime, false);
        }
        public void Play(int stateNameHash) { Play(NameOf(stateNameHash)); }
        public void Play(int stateNameHash, int layer) { Play(NameOf(stateNameHash)); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Play(NameOf(stateNameHash), layer, normalizedTime); }
        /// <summary>
        /// The transition duration is ignored here, and the state starts at once from its
        /// beginning, whereas Unity blends over transitionDuration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, 0, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

        /// <summary>
        /// Always false in this stub, since nothing ever blends.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }

        // Back to the entry state, parameters cleared.
        public void Rebind()
        {
            parameters.Clear();
            triggers.Clear();
            Enter("", 0f, false);
        }

        public void Update(float deltaTime) { Tick(deltaTime); }

        AnimationClip CurrentClip
        {
            get
            {
                AnimatorOverrideController oc = runtimeAnimatorController as AnimatorOverrideController;
                AnimationClip clip = oc != null ? oc[m_State] : null;
                if (clip != null) return clip;
                if (m_BlankClip == null) m_BlankClip = new AnimationClip();
                return m_BlankClip;
            }
        }

        float Length { get { float l = CurrentClip.length; return l > 0f ? l : 1f; } }

        void Enter(string state, float normalizedTime, bool fromTrigger)
        {
            m_State = state ?? "";
            m_StateFromTrigger = fromTrigger;
            m_Elapsed = normalizedTime * Length;
            m_Processed = m_Elapsed > 0f ? m_Elapsed : -1f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = m_Elapsed / Length, m_Length = Length, m_Speed = speed, m_Loop = !m_StateFromTrigger };
        }

        /// <summary>
        /// Always a state with an empty name in this stub, whereas Unity describes the state being
        /// transitioned to.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = "" }; }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo { m_Clip = CurrentClip } };
        }

        // One frame of the state's time: fires the clip events passed, ends a triggered state when its clip ends.
        void Tick(float deltaTime)
        {
            m_Elapsed += deltaTime * speed;
            AnimationClip clip = CurrentClip;
            foreach (AnimationEvent e in clip.events)
            {
                if (e.time > m_Processed && e.time <= m_Elapsed)
                {
                    FireEvent(e);
                    if (m_Destroyed || (object)clip != CurrentClip) return;
                }
            }
            m_Processed = m_Elapsed;
            if (m_StateFromTrigger && m_Elapsed >= Length)
            {
                triggers.Remove(m_State);
                Enter("", 0f, false);
            }
        }

        void FireEvent(AnimationEvent e)
        {
            foreach (Component c in m_GameObject.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_Destroyed) continue;
                System.Reflection.MethodInfo m = Engine.FindMethod(mb.GetType(), e.functionName);
                if (m == null) continue;
                var ps = m.GetParameters();
                object arg = null;
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    if (pt == typeof(AnimationEvent)) arg = e;
                    else if (pt == typeof(string)) arg = e.stringParameter;
                    else if (pt == typeof(float)) arg = e.floatParameter;
                    else if (pt == typeof(int)) arg = e.intParameter;
                    else if (typeof(Object).IsAssignableFrom(pt)) arg = e.objectReferenceParameter;
                }
                Engine.Invoke(mb, m, ps.Length == 0 ? null : new[] { arg });
            }
        }

        // Called by the engine after Update each frame.
        internal static void TickAll(float deltaTime)
        {
            animators.RemoveAll(a => a.m_Destroyed);
            foreach (Animator a in animators.ToArray())
                if (!a.m_Destroyed && a.m_Enabled && (object)a.m_GameObject != null && a.m_GameObject.IsLive) a.Tick(deltaTime);
        }
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public ParticleSystem() { startSize = 1f; startSpeed = 5f; startLifetime = 5f; duration = 5f; startColor = Color.white; loop = true; playOnAwake = true; }

        public float startSize { get; set; }
        public float startSpeed { get; set; }
        public float startLifetime { get; set; }
        public Color startColor { get; set; }
        public float startDelay { get; set; }
        public float duration { get; private set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public float playbackSpeed { get; set; }
        public float time { get; set; }
        /// <summary>
        /// Always 0 in this stub, whereas Unity counts the live particles.
        /// </summary>
        public int particleCount { get { return 0; } }
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public bool isPaused { get; private set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; isPaused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { playing = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { isPaused = true; }
        /// <summary>
        /// Clear does nothing in this stub, whereas Unity removes all particles.
        /// </summary>
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { time += t; }
        /// <summary>
        /// In this stub this is true only while playing, whereas Unity also counts particles still
        /// alive after Stop.
        /// </summary>
        public bool IsAlive() { return playing; }
        public bool IsAlive(bool withChildren) { return playing; }
    }
}
