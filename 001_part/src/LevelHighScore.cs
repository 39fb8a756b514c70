/*
 * Serializable best score for one level id.
 */
using System;
using UnityEngine.Serialization;

[Serializable]
public struct LevelHighScore
{
	/// <summary>
	/// Loads data that was saved under the field name levelID.
	/// </summary>
	[FormerlySerializedAs("levelID")]
	public string levelId;
	public int highScore;
}
