// Stand-in for the Unity engine: UnityEvent and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // The listeners are not serialized, so a copy made by Instantiate starts with none.
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> calls;
        public void AddListener(UnityAction call) => (calls ??= new()).Add(call);
        public void RemoveAllListeners() => calls?.Clear();
        public void Invoke() { if (calls != null) foreach (var c in calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> calls;
        public void AddListener(UnityAction<T0> call) => (calls ??= new()).Add(call);
        public void Invoke(T0 arg0) { if (calls != null) foreach (var c in calls.ToArray()) c(arg0); }
    }
}
