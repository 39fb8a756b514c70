/*
 * Represents one storage slot as a pickup type, a fixed-size key and a quantity, serialized field
 * by field for Netcode. A slot counts as empty when its type is Undefined or its key is "NULL",
 * and the key also finds the slot's pickup data in a shared map.
 */
using System;
using Unity.Collections;
using Unity.Netcode;

[Serializable]
public partial struct PickupStorageSlot : INetworkSerializable, IEquatable<PickupStorageSlot>
{
	public PickUpType type;
	public FixedString128Bytes key;
	public int quantity;

	public PickupStorageSlot(PickUpType type, FixedString128Bytes key, int quantity)
	{
		this.type = type;
		this.key = key;
		this.quantity = quantity;
	}

	/// <summary>
	/// The same method both reads and writes, so the order type, key, quantity must match on both
	/// ends; reordering it breaks decoding.
	/// </summary>
	public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
	{
		serializer.SerializeValue(ref type);
		serializer.SerializeValue(ref key);
		serializer.SerializeValue(ref quantity);
	}

	public override readonly bool Equals(object obj)
	{
		return (obj is PickupStorageSlot otherSlot) && Equals(otherSlot);
	}

	public override readonly int GetHashCode()
	{
		HashCode hash = new HashCode();
		hash.Add(type);
		hash.Add(key.GetHashCode());
		hash.Add(quantity);
		return hash.ToHashCode();
	}

	public static bool operator ==(PickupStorageSlot left, PickupStorageSlot right) => left.Equals(right);
	public static bool operator !=(PickupStorageSlot left, PickupStorageSlot right) => !left.Equals(right);

	public static PickupStorageSlot Null => new(PickUpType.Undefined, "NULL", 0);

	public readonly bool IsNull
	{
		get
		{
			// Either marker alone is enough, so an Undefined type with a real key still counts as
			// empty.
			return key.Equals("NULL") || type == PickUpType.Undefined;
		}
	}

	public readonly PickUpData PickupData
	{
		get
		{
			// Yields null when the key has no entry in the map.
			return AssetUtility.pickupDataMap.TryGetValue(key.ToString(), out var pickupData) ? pickupData : null;
		}
	}

	public override readonly string ToString()
	{
		return $"[StorageSlot] {type}:{key} x{quantity}";
	}

	public void CopyFrom(PickupStorageSlot other)
	{
		type = other.type;
		key = other.key;
		quantity = other.quantity;
	}
}
