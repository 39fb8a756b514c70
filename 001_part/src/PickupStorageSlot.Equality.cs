using System;

public partial struct PickupStorageSlot : IEquatable<PickupStorageSlot>
{
	// Two slots are equal when type, key and quantity all match.
	public readonly bool Equals(PickupStorageSlot other)
	{
		return type == other.type && key.Equals(other.key) && quantity == other.quantity;
	}
}
