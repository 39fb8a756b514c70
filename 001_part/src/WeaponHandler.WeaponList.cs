/*
 * Keeps the locally spawned weapon models in step with a networked list of model names. Add and
 * Insert spawn a model, Remove and RemoveAt drop the named one, and Clear empties the local list.
 * Any other event type passes through the switch with no effect.
 */
using Unity.Collections;
using Unity.Netcode;

public partial class WeaponHandler
{
    // Keeps the spawned weapon models in step with the synced list of model names on every peer.
    private void HandleWeaponListChanged(NetworkListEvent<FixedString32Bytes> changeEvent)
    {
        switch (changeEvent.Type)
        {
            case NetworkListEvent<FixedString32Bytes>.EventType.Add:
            case NetworkListEvent<FixedString32Bytes>.EventType.Insert:
                string modelName = changeEvent.Value.ToString();
                // Only spawns when no entry in weaponDataList already has this model name, so a
                // name that is present already never gets a second model.
                if (weaponDataList.FindIndex(w => w != null && w.modelName == modelName) == -1)
                    SpawnWeaponVisual(modelName);
                break;

            case NetworkListEvent<FixedString32Bytes>.EventType.Remove:
            case NetworkListEvent<FixedString32Bytes>.EventType.RemoveAt:
                RemoveWeaponVisual(changeEvent.Value.ToString());
                break;

            case NetworkListEvent<FixedString32Bytes>.EventType.Clear:
                // This loop ends only if each RemoveWeaponVisual call takes weaponDataList[0] out
                // of the list.
                while (weaponDataList.Count > 0)
                    RemoveWeaponVisual(weaponDataList[0].modelName);
                break;
        }
    }
}
