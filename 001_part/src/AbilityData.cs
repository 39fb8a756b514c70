/*
 * Serializable data record for one ability: aether cost, charge time, texts, icon and prefabs
 * listed in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AbilityData
{
    public string name;
    public int aetherCost;
    public int chargeTime;
    [TextArea] public string description;
    [TextArea] public string flavorText;
    public Sprite icon;

    [Header("Associated Prefabs")]
    public List<GameObject> associatedObjects;
}
