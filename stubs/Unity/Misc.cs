// Stand-in for Unity's engine (small leftovers of UnityEngine), not the real engine.
using System;

namespace UnityEngine
{
    /// <summary>Thrown when a component that the code needs is missing.</summary>
    public class MissingComponentException : SystemException
    {
        public MissingComponentException(string message) : base(message) { }
    }
}
