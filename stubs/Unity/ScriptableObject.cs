// Stand-in for Unity's engine (ScriptableObject), not the real engine.
// Written from Unity's public documentation and from how the project calls it.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        [NonSerialized] internal bool m_Enabled;

        public ScriptableObject() { }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created.");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.InitializeDefaults(so);
            Lifecycle.ScriptableObjectCreated(so);
            return so;
        }
    }
}
