/*
 * Serializable pairing of pickup data with a weight the Inspector limits to the range 0 to 1.
 */
using System;
using UnityEngine;

[Serializable]
public struct WeightedPickupEntry
{
	public PickUpData pickupData;

	[Range(0f, 1f)]
	public float normalizedWeight;
}
