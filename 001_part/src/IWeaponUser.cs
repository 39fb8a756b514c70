/*
 * Contract for whatever wields a weapon. It gives an aim point, network identity, transform, team,
 * the scene managers, and a target lookup that also yields a fallback position.
 */
using UnityEngine;
using Unity.Netcode;

public interface IWeaponUser
{
	Vector3 GetTargetWorldPosition();
	bool IsServerControlled { get; }
	NetworkObject NetworkObjectReference { get; }
	Transform Transform { get; }
	Team Team { get; }
	DemoFlightSceneManager DemoFlightManager { get; }
	ArcadeSceneManager ArcadeSceneManager { get; }

	bool TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent targetHealth);
}
