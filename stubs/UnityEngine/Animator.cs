// Stand-in for UnityEngine.Animator (Unity engine): trigger/bool/int parameters, speed, Update(float), and the clips' animation events, active-property keys and combo chains declared by the host (AddEvent, AddActiveKey, AddChain).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;

        // Animation events and chains as the host declares them: clip data, copied to clones by Instantiate.
        Dictionary<string, List<EventDecl>> m_Events = new Dictionary<string, List<EventDecl>>();
        Dictionary<string, string[]> m_Chains = new Dictionary<string, string[]>();

        // Runtime state (parameters, scheduled events): this instance's only; Instantiate does not copy it, as in Unity.
        static readonly ConditionalWeakTable<Animator, State> s_States = new ConditionalWeakTable<Animator, State>();

        sealed class EventDecl
        {
            public float delay;
            public string function;
            public object parameter;
            public bool? active;        // a key of the clip's curve on its GameObject's active property, not a function
        }

        sealed class Pending
        {
            public float remaining;
            public EventDecl decl;
        }

        sealed class State
        {
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public readonly Dictionary<string, int> ints = new Dictionary<string, int>();
            public List<Pending> pending = new List<Pending>();
            public readonly Dictionary<string, int> turns = new Dictionary<string, int>();
        }

        State RuntimeState { get { return s_States.GetValue(this, a => new State()); } }

        /// <summary>Host API: an animation event of this animator's clips. key = a trigger name (fires on SetTrigger),
        /// a bool name (fires when it turns true), or "Name=3" (fires when the int Name becomes 3), optionally with the
        /// int conditions of its transition: "Attack&amp;WeaponType=1" fires on Attack while WeaponType is 1. delay seconds of
        /// scaled time (times speed) later: gameObject.SendMessage(function[, parameter], DontRequireReceiver).</summary>
        public void AddEvent(string key, float delay, string function, object parameter = null)
        {
            Declare(key, new EventDecl { delay = delay, function = function, parameter = parameter });
        }

        /// <summary>Host API: a key of the clip's curve on its GameObject's active property (Unity's "Is Active"): time
        /// seconds after key (as in AddEvent) the object is set active or inactive, e.g. an effect whose clip ends it.</summary>
        public void AddActiveKey(string key, float time, bool active)
        {
            Declare(key, new EventDecl { delay = time, active = active });
        }

        /// <summary>Host API: states that key (as in AddEvent) plays in turn, as a combo in an animator graph: each time
        /// it fires, the next of states (after the last, the first again) plays and fires the events declared under its
        /// name. The turn starts over when the animator is reset.</summary>
        public void AddChain(string key, params string[] states)
        {
            m_Chains[key] = states;
        }

        void Declare(string key, EventDecl decl)
        {
            List<EventDecl> list;
            if (!m_Events.TryGetValue(key, out list)) m_Events[key] = list = new List<EventDecl>();
            list.Add(decl);
        }

        // ---- parameters

        public void SetTrigger(string name)
        {
            Fire(name);
        }

        public void SetBool(string name, bool value)
        {
            bool old;
            RuntimeState.bools.TryGetValue(name, out old);
            RuntimeState.bools[name] = value;
            if (value && !old) Fire(name);
        }

        public bool GetBool(string name)
        {
            bool v;
            RuntimeState.bools.TryGetValue(name, out v);
            return v;
        }

        public void SetInteger(string name, int value)
        {
            int old;
            RuntimeState.ints.TryGetValue(name, out old);
            RuntimeState.ints[name] = value;
            if (value != old) Fire(name + "=" + value);
        }

        public int GetInteger(string name)
        {
            int v;
            RuntimeState.ints.TryGetValue(name, out v);
            return v;
        }

        /// <summary>Advances the animator (its scheduled events) by deltaTime times speed.</summary>
        public void Update(float deltaTime)
        {
            Advance(deltaTime * speed);
        }

        // ---- engine messages (the core calls them on stand-in Behaviours too)

        void Update()
        {
            Advance(Time.deltaTime * speed);
        }

        /// <summary>Host API: the key of the default state's clip, which starts when the animator is enabled (its object
        /// activated or instantiated), e.g. AddEvent(Animator.EntryState, 0.5f, "Hit").</summary>
        public const string EntryState = "Entry";

        void OnEnable()
        {
            Fire(EntryState);
        }

        // Unity resets an Animator's state and parameters when it is disabled or its object deactivated
        // (keepAnimatorControllerStateOnDisable is false by default): scheduled events die with them.
        void OnDisable()
        {
            s_States.Remove(this);
        }

        // ---- events

        void Fire(string key)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;   // an animator that does not run plays no clip
            foreach (KeyValuePair<string, List<EventDecl>> e in m_Events)
                if (Matches(e.Key, key))
                    foreach (EventDecl d in e.Value)
                        RuntimeState.pending.Add(new Pending { remaining = d.delay, decl = d });
            foreach (KeyValuePair<string, string[]> c in m_Chains)
                if (Matches(c.Key, key))
                {
                    int turn;
                    RuntimeState.turns.TryGetValue(c.Key, out turn);
                    RuntimeState.turns[c.Key] = turn + 1;
                    Fire(c.Value[turn % c.Value.Length]);
                }
        }

        // "Attack" or "Attack&WeaponType=1": the key that fired, and each int condition holds
        bool Matches(string declared, string key)
        {
            string[] parts = declared.Split('&');
            if (parts[0] != key) return false;
            for (int i = 1; i < parts.Length; i++)
            {
                string[] condition = parts[i].Split('=');
                if (GetInteger(condition[0]) != int.Parse(condition[1])) return false;
            }
            return true;
        }

        void Advance(float dt)
        {
            State state;
            if (dt <= 0f || !s_States.TryGetValue(this, out state) || state.pending.Count == 0) return;
            var due = new List<Pending>();
            foreach (Pending p in state.pending)
            {
                p.remaining -= dt;
                if (p.remaining <= 0f) due.Add(p);
            }
            if (due.Count == 0) return;
            state.pending.RemoveAll(p => p.remaining <= 0f);
            due.Sort((a, b) => a.remaining.CompareTo(b.remaining));   // the earliest first
            foreach (Pending p in due)
            {
                State now;
                if (!enabled || !gameObject.activeInHierarchy || !s_States.TryGetValue(this, out now) || now != state) return;   // stopped by an earlier event
                if (p.decl.active.HasValue)
                    gameObject.SetActive(p.decl.active.Value);
                else if (p.decl.parameter == null)
                    gameObject.SendMessage(p.decl.function, SendMessageOptions.DontRequireReceiver);
                else
                    gameObject.SendMessage(p.decl.function, p.decl.parameter, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
