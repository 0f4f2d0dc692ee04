// Stand-in for the Unity engine: Animator, its states, clips and state machine behaviours.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    // Shared by an animator and its Instantiate copies, as the engine's controller asset is.
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        internal readonly Dictionary<string, List<StateMachineBehaviour>> behaviours = new();
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float speed => 1f;
        public bool IsName(string name) => this.name == name;
    }

    // The current state is the last one played or named by a trigger; its time runs by Time.time
    // times speed. Parameters and state start over each time the animator is enabled.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        float m_Speed = 1;
        [NonSerialized] Dictionary<string, object> parameters;
        [NonSerialized] internal HashSet<string> triggered;
        [NonSerialized] string state;
        [NonSerialized] float clipTime, mark;

        public float speed { get => m_Speed; set { Advance(); m_Speed = value; } }

        void OnEnable() { parameters = null; state = null; }

        Dictionary<string, object> Parameters => parameters ??= new();
        public void SetBool(string name, bool value) => Parameters[name] = value;
        public void SetInteger(string name, int value) => Parameters[name] = value;
        public void SetFloat(string name, float value) => Parameters[name] = value;
        public bool GetBool(string name) => Parameters.TryGetValue(name, out var v) && v is true;

        public void SetTrigger(string name)
        {
            (triggered ??= new()).Add(name);
            Play(name);
        }

        public void Play(string stateName)
        {
            if (state != null) Notify(false);
            state = stateName;
            clipTime = 0;
            mark = Time.time;
            Notify(true);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            float length = 1;
            if (runtimeAnimatorController != null)
                foreach (var clip in runtimeAnimatorController.animationClips)
                    if (clip.name == state) { length = clip.length; break; }
            return new AnimatorStateInfo { name = state, normalizedTime = clipTime / length };
        }

        void Advance()
        {
            clipTime += (Time.time - mark) * m_Speed;
            mark = Time.time;
        }

        void Notify(bool enter)
        {
            if (runtimeAnimatorController == null || !runtimeAnimatorController.behaviours.TryGetValue(state, out var list)) return;
            var info = GetCurrentAnimatorStateInfo(0);
            foreach (var b in list.ToArray())
                if (enter) b.OnStateEnter(this, info, 0);
                else b.OnStateExit(this, info, 0);
        }
    }

    public static partial class UnityHost
    {
        // The clips of the animator's controller (one is made where it has none).
        public static void SetClips(Animator a, params (string name, float length)[] clips) =>
            Controller(a).animationClips = Array.ConvertAll(clips, c => new AnimationClip { name = c.name, length = c.length });

        // b gets OnStateEnter and OnStateExit of that state.
        public static void AddStateBehaviour(Animator a, string state, StateMachineBehaviour b)
        {
            var all = Controller(a).behaviours;
            if (!all.TryGetValue(state, out var list)) all[state] = list = new();
            list.Add(b);
        }

        // Whether the trigger was set since the host last asked.
        public static bool Triggered(Animator a, string name) => a.triggered?.Remove(name) == true;

        static RuntimeAnimatorController Controller(Animator a) => a.runtimeAnimatorController ??= new RuntimeAnimatorController();
    }
}
