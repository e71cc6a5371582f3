// Stand-in for the Unity engine's UnityEvent and UnityAction (plain replacement written for this project; not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Persistent listeners (set like the inspector does, copied with the object) run first, then the
    /// runtime ones added with AddListener; RemoveAllListeners clears only the runtime ones.</summary>
    public class UnityEvent
    {
        List<UnityAction> persistent = new List<UnityAction>();
        [NonSerialized] List<UnityAction> runtime = new List<UnityAction>();

        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void RemoveAllListeners() => runtime.Clear();

        // host control: a listener that stays, like one set in the inspector.
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in persistent.ToArray()) call();
            foreach (UnityAction call in runtime.ToArray()) call();
        }
    }
}
