/*
 * Serializable record pairing an area key with the highest stage unlocked in it.
 */
using System;

[Serializable]
public struct AreaUnlockProgress
{
	public string areaKey;
	public int maxUnlockedStage;
}
