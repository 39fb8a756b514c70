/*
 * Holds a bot's name, level, portrait and loadout presets; the list starts with room for four
 * presets but no entries.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Bot Data", menuName = "Scriptable/Bot Data")]
public class BotData : ScriptableObject
{
    [Header("Identity")]
    public string botName;
    public int botLevel;
    public Sprite profilePicture;
    
    [Header("Loadouts")]
    public List<LoadoutData> loadoutPresets = new List<LoadoutData>(4);
}
