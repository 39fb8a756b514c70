// Stand-in for Unity's Netcode for GameObjects package (NetworkVariable<T>, NetworkList<T>),
// not the real package. Written from the package's public documentation and from how the project
// calls it. The whole session runs in this process as host, so a variable is its own replica:
// setting Value changes it for every reader at once and raises OnValueChanged(previous, current)
// when the value differs; NetworkList raises OnListChanged for each change.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public enum NetworkVariableReadPermission
    {
        Everyone,
        Owner,
    }

    public enum NetworkVariableWritePermission
    {
        Server,
        Owner,
    }

    /// <summary>Common base of NetworkVariable and NetworkList: the read and write permissions.</summary>
    [Serializable]
    public abstract class NetworkVariableBase
    {
        public NetworkVariableReadPermission ReadPerm;
        public NetworkVariableWritePermission WritePerm;

        protected NetworkVariableBase(
            NetworkVariableReadPermission readPerm = NetworkVariableReadPermission.Everyone,
            NetworkVariableWritePermission writePerm = NetworkVariableWritePermission.Server)
        {
            ReadPerm = readPerm;
            WritePerm = writePerm;
        }
    }

    /// <summary>A value kept in step between server and clients (here: one process, one copy).</summary>
    [Serializable]
    public class NetworkVariable<T> : NetworkVariableBase
    {
        public delegate void OnValueChangedDelegate(T previousValue, T newValue);

        /// <summary>Called with the previous and the new value whenever Value changes.</summary>
        [NonSerialized]
        public OnValueChangedDelegate OnValueChanged;

        [SerializeField]
        private T m_InternalValue;

        /// <summary>Default value, everyone reads, the server writes (also used when Instantiate copies a variable).</summary>
        public NetworkVariable() : this(default)
        {
        }

        public NetworkVariable(T value = default,
            NetworkVariableReadPermission readPerm = NetworkVariableReadPermission.Everyone,
            NetworkVariableWritePermission writePerm = NetworkVariableWritePermission.Server)
            : base(readPerm, writePerm)
        {
            m_InternalValue = value;
        }

        /// <summary>The value; setting a different one raises OnValueChanged(previous, new).</summary>
        public virtual T Value
        {
            get => m_InternalValue;
            set
            {
                if (EqualityComparer<T>.Default.Equals(m_InternalValue, value))
                    return;
                T previous = m_InternalValue;
                m_InternalValue = value;
                OnValueChanged?.Invoke(previous, value);
            }
        }

        public override string ToString() => m_InternalValue?.ToString() ?? "null";
    }

    /// <summary>One change of a NetworkList, as OnListChanged reports it.</summary>
    public struct NetworkListEvent<T>
    {
        public enum EventType : byte
        {
            Add,
            Insert,
            Remove,
            RemoveAt,
            Value,
            Clear,
            Full,
        }

        public EventType Type;
        public T Value;
        public T PreviousValue;
        public int Index;
    }

    /// <summary>A list kept in step between server and clients (here: one process, one copy).</summary>
    public class NetworkList<T> : NetworkVariableBase, IEnumerable<T> where T : unmanaged, IEquatable<T>
    {
        public delegate void OnListChangedDelegate(NetworkListEvent<T> changeEvent);

        /// <summary>Raised after each change of the list.</summary>
        public event OnListChangedDelegate OnListChanged;

        private readonly List<T> m_List = new List<T>();

        /// <summary>An empty list, everyone reads, the server writes (also used when Instantiate copies a list).</summary>
        public NetworkList() : this(null)
        {
        }

        public NetworkList(IEnumerable<T> values = default,
            NetworkVariableReadPermission readPerm = NetworkVariableReadPermission.Everyone,
            NetworkVariableWritePermission writePerm = NetworkVariableWritePermission.Server)
            : base(readPerm, writePerm)
        {
            if (values != null) m_List.AddRange(values);
        }

        public int Count => m_List.Count;

        public T this[int index]
        {
            get => m_List[index];
            set
            {
                T previous = m_List[index];
                m_List[index] = value;
                Raise(NetworkListEvent<T>.EventType.Value, value, index, previous);
            }
        }

        public void Add(T item)
        {
            m_List.Add(item);
            Raise(NetworkListEvent<T>.EventType.Add, item, m_List.Count - 1);
        }

        /// <summary>Removes the first element equal to item; false when there is none.</summary>
        public bool Remove(T item)
        {
            int index = m_List.IndexOf(item);
            if (index < 0) return false;
            m_List.RemoveAt(index);
            Raise(NetworkListEvent<T>.EventType.Remove, item, index);
            return true;
        }

        public void RemoveAt(int index)
        {
            T removed = m_List[index];
            m_List.RemoveAt(index);
            Raise(NetworkListEvent<T>.EventType.RemoveAt, removed, index);
        }

        public bool Contains(T item) => m_List.Contains(item);

        public List<T>.Enumerator GetEnumerator() => m_List.GetEnumerator();

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => m_List.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => m_List.GetEnumerator();

        private void Raise(NetworkListEvent<T>.EventType type, T value, int index, T previous = default)
        {
            OnListChanged?.Invoke(new NetworkListEvent<T>
            {
                Type = type,
                Value = value,
                PreviousValue = previous,
                Index = index,
            });
        }
    }
}
