/*
 * Launch parameters for a missile: target transform or point, owner, weapon key and icon.
 */
using UnityEngine;

public struct MissileLaunchData
{
	public Transform Target;
	public Vector3 TargetPoint;
	public TestController Owner;
	public string WeaponKey;
	public Sprite WeaponIcon;
}
