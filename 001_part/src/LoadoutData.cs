/*
 * Describes an aircraft setup as fixed-size strings that Netcode can send: a plane model, four mod
 * slots and a weapon list. NetworkSerialize handles the five mod fields in a set order and then
 * the count-prefixed weapon list, so reader and writer must keep that order. Equality, hashing and
 * ToString cover every field.
 */
using System;
using Unity.Collections;
using Unity.Netcode;

[Serializable]
public struct LoadoutData : INetworkSerializable, IEquatable<LoadoutData>
{
    public FixedString32Bytes planeModel;
    public FixedString32Bytes engineMod;
    public FixedString32Bytes frameMod;
    public FixedString32Bytes storageMod;
    public FixedString32Bytes systemMod;
    public FixedList128Bytes<FixedString32Bytes> equippedWeapons;
    /// <summary>
    /// An empty plane model is the only test for an unset loadout; mods and weapons are ignored, so
    /// the Null value below reports true.
    /// </summary>
    public readonly bool IsNull => planeModel.Length == 0;

    public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
    {
        serializer.SerializeValue(ref planeModel);
        serializer.SerializeValue(ref engineMod);
        serializer.SerializeValue(ref frameMod);
        serializer.SerializeValue(ref storageMod);
        serializer.SerializeValue(ref systemMod);
        SerializeFixedList(serializer);
    }

    /// <summary>
    /// The list goes out as an int count followed by each entry as a managed string, and comes back
    /// in the same shape, rebuilt from scratch rather than appended.
    /// </summary>
    void SerializeFixedList<T>(BufferSerializer<T> serializer) where T : IReaderWriter
    {
        if (serializer.IsWriter)
        {
            int count = equippedWeapons.Length;
            serializer.SerializeValue(ref count);

            for (int i = 0; i < count; i++)
            {
                FixedString32Bytes item = equippedWeapons[i];
                string itemStr = item.ToString();
                serializer.SerializeValue(ref itemStr);
            }
        }
        else
        {
            int count = 0;
            serializer.SerializeValue(ref count);

            // The count is checked before Clear, so a value such as -1 or one above Capacity
            // throws and leaves the existing list untouched.
            if (count < 0 || count > equippedWeapons.Capacity)
                throw new InvalidOperationException($"Weapon count {count} is outside the range 0-{equippedWeapons.Capacity}.");

            equippedWeapons.Clear();
            for (int i = 0; i < count; i++)
            {
                string itemStr = "";
                serializer.SerializeValue(ref itemStr);
                FixedString32Bytes item = new(itemStr);
                equippedWeapons.Add(item);
            }
        }
    }

    public bool Equals(LoadoutData other)
    {
        // Lengths are compared before the loop so indexing other.equippedWeapons stays in range;
        // order matters, so [A, B] and [B, A] are unequal.
        if (!planeModel.Equals(other.planeModel) ||
            !engineMod.Equals(other.engineMod) ||
            !frameMod.Equals(other.frameMod) ||
            !storageMod.Equals(other.storageMod) ||
            !systemMod.Equals(other.systemMod) ||
            equippedWeapons.Length != other.equippedWeapons.Length)
            return false;

        for (int i = 0; i < equippedWeapons.Length; i++)
        {
            if (!equippedWeapons[i].Equals(other.equippedWeapons[i]))
                return false;
        }
        return true;
    }

    public override bool Equals(object obj) => obj is LoadoutData other && Equals(other);
    public static bool operator ==(LoadoutData left, LoadoutData right) => left.Equals(right);
    public static bool operator !=(LoadoutData left, LoadoutData right) => !(left == right);

    public override int GetHashCode()
    {
        int commonCode = HashCode.Combine(
            planeModel.GetHashCode(),
            engineMod.GetHashCode(),
            frameMod.GetHashCode(),
            storageMod.GetHashCode(),
            systemMod.GetHashCode()
        );

        int weaponCode = 0;
        for (int i = 0; i < equippedWeapons.Length; i++)
        {
            // XOR ignores order, yet equal loadouts still hash alike because Equals needs the same
            // entries in the same order.
            weaponCode ^= equippedWeapons[i].GetHashCode();
        }

        return HashCode.Combine(commonCode, weaponCode);
    }

    public void CopyFrom(LoadoutData other) => this = other;

    public override readonly string ToString()
    {
        string baseStr = $"[Loadout] Plane: {planeModel}, Mods: [{engineMod}, {frameMod}, {storageMod}, {systemMod}], ";
        string weaponsStr = $"Weapons: [{string.Join(", ", equippedWeapons)}]";

        return baseStr + weaponsStr;
    }

    public static readonly LoadoutData Null = new()
    {
        planeModel = default
    };
}
