// Stand-in for Unity's engine (animation), not the real engine.
// Written from Unity's public documentation and from how the project calls it. No animation is
// played: an Animator holds the parameters set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>Stand-in only: triggers set and not yet reset or consumed.</summary>
        [NonSerialized] internal HashSet<string> m_Triggers = new HashSet<string>();
        /// <summary>Stand-in only: every trigger ever set, in order.</summary>
        [NonSerialized] internal List<string> m_TriggerLog = new List<string>();

        public void SetTrigger(string name)
        {
            if (name == null) return;
            m_Triggers.Add(name);
            m_TriggerLog.Add(name);
        }

        public void ResetTrigger(string name)
        {
            if (name != null) m_Triggers.Remove(name);
        }
    }
}
