// Stand-in for the Unity engine's Animator and RuntimeAnimatorController (plain replacement written for this project; not Unity's code).
// A controller is a list of states (name, length in seconds, loop, clip events). The Animator plays one state at a
// time; each frame it moves the state's clock by the scaled frame time and sends the events passed as messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal List<AnimState> states = new List<AnimState>();

        internal AnimState Find(string stateName) => states.FirstOrDefault(s => s.name == stateName);
    }

#pragma warning disable CS0649 // filled from JSON
    internal class AnimState
    {
        public string name;
        public float length;
        public bool loop;
        public List<AnimEvent> events = new List<AnimEvent>();
    }

    internal class AnimEvent
    {
        public float time;
        public string function;
        public string stringParameter;
    }

#pragma warning restore CS0649

    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_Controller;
        [NonSerialized] AnimState state;
        [NonSerialized] float stateTime;
        [NonSerialized] bool finished;
        [NonSerialized] int plays;

        /// <summary>Setting a controller starts its default state (the first one listed).</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            set
            {
                m_Controller = value;
                Enter(value != null ? value.states.FirstOrDefault() : null);
            }
        }

        // host control: the name of the state playing now (null without a controller).
        public string currentState => Current?.name;

        AnimState Current
        {
            get
            {
                if (m_Controller == null) return null;
                if (state == null || !m_Controller.states.Contains(state)) Enter(m_Controller.states.FirstOrDefault());
                return state;
            }
        }

        /// <summary>Switches to that state and starts its clip from the beginning.</summary>
        public void Play(string stateName)
        {
            AnimState s = m_Controller?.Find(stateName);
            if (s == null)
            {
                Debug.LogWarning($"Animator on {name}: state '{stateName}' could not be found.");
                return;
            }
            Enter(s);
        }

        void Enter(AnimState s)
        {
            state = s;
            stateTime = 0;
            finished = false;
            plays++;
        }

        internal void Advance(float dt)
        {
            AnimState s = Current;
            if (s == null || finished) return;
            int playsBefore = plays;
            float from = stateTime;
            stateTime += dt;
            if (s.loop && s.length > 0)
            {
                while (true)
                {
                    if (!Fire(s, from, Math.Min(stateTime, s.length), false, playsBefore)) return;
                    if (stateTime < s.length) return;
                    stateTime -= s.length;
                    from = 0;
                }
            }
            bool atEnd = stateTime >= s.length;
            if (!Fire(s, from, atEnd ? s.length : stateTime, atEnd, playsBefore)) return;
            if (atEnd) { stateTime = s.length; finished = true; }
        }

        /// <summary>Sends the events with from &lt;= time &lt; to (or &lt;= to); false once an event has changed the state.</summary>
        bool Fire(AnimState s, float from, float to, bool includeEnd, int playsBefore)
        {
            foreach (AnimEvent e in (s.events ?? new List<AnimEvent>()).OrderBy(e => e.time))
            {
                if (e.time < from || e.time > to || e.time == to && !includeEnd) continue;
                gameObject.SendMessageCore(e.function, e.stringParameter, true);
                if (plays != playsBefore || destroyed) return false;
            }
            return true;
        }
    }
}
