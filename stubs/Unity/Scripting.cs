// Stand-in for Unity's engine (UnityEngine.Scripting attributes), not the real engine.
// In Unity these attributes steer code stripping and the API updater; here they only mark code.
using System;

namespace UnityEngine.Scripting
{
    /// <summary>Marks code that code stripping must keep. Carries no behaviour in the stand-in.</summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum
        | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field
        | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, Inherited = false)]
    public class PreserveAttribute : Attribute
    {
    }
}

namespace UnityEngine.Scripting.APIUpdating
{
    /// <summary>Records where a type used to live (namespace, assembly, class name) so old data still binds to it.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface
        | AttributeTargets.Delegate, Inherited = false)]
    public class MovedFromAttribute : Attribute
    {
        public bool autoUpdateAPI { get; }
        public string sourceNamespace { get; }
        public string sourceAssembly { get; }
        public string sourceClassName { get; }

        public MovedFromAttribute(bool autoUpdateAPI, string sourceNamespace = null, string sourceAssembly = null, string sourceClassName = null)
        {
            this.autoUpdateAPI = autoUpdateAPI;
            this.sourceNamespace = sourceNamespace;
            this.sourceAssembly = sourceAssembly;
            this.sourceClassName = sourceClassName;
        }
    }
}
