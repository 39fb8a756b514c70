using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// The loadout phase picker: plane cards (owned planes) and weapon cards build the local player's
/// loadout for the match, which is sent to the server as it changes; Ready locks it in. When the
/// phase ends, the server gives every player still without a loadout the default one.
/// </summary>
public class LoadoutItemSelectionManager : MonoBehaviour
{
    [Header("Cards")]
    [SerializeField] private Transform planeCardParent;
    [SerializeField] private GameObject planeCardPrefab;
    [SerializeField] private Transform weaponCardParent;
    [SerializeField] private GameObject weaponCardPrefab;

    [Header("UI References")]
    [SerializeField] private TMP_Text selectionText;

    private readonly List<LoadoutItemScrollImage> planeCards = new List<LoadoutItemScrollImage>();
    private readonly List<LoadoutItemScrollImage> weaponCards = new List<LoadoutItemScrollImage>();
    private LoadoutData currentLoadout;

    private void OnEnable()
    {
        if (planeCards.Count == 0 && weaponCards.Count == 0)
            BuildCards();
    }

    private void BuildCards()
    {
        List<string> ownedPlanes = ProfileManager.Instance ? ProfileManager.Instance.OwnedPlanes : new List<string>();

        if (planeCardParent && planeCardPrefab)
            foreach (string codename in AssetUtility.loadedPlanes.Keys.OrderBy(k => k))
            {
                var card = Instantiate(planeCardPrefab, planeCardParent).GetComponent<LoadoutItemScrollImage>();
                card.SetData(codename, ownedPlanes.Contains(codename), this);
                planeCards.Add(card);
            }

        if (weaponCardParent && weaponCardPrefab)
            foreach (WeaponData weapon in AssetUtility.weaponDataMap.Values.Where(w => w.isPlaneCompatible).OrderBy(w => w.modelName))
            {
                var card = Instantiate(weaponCardPrefab, weaponCardParent).GetComponent<LoadoutItemScrollImage>();
                card.SetData(weapon.modelName, true, this);
                weaponCards.Add(card);
            }

        UpdateSelectionText();
    }

    #region Selection
    /// <summary>
    /// Called by a plane or weapon card when clicked. A plane must be owned; picking one starts
    /// from the player's saved loadout for it, or its default mods.
    /// </summary>
    public void SelectItem(LoadoutItemScrollImage item)
    {
        if (!item) return;

        string codename = item.GetCodename();
        if (string.IsNullOrEmpty(codename)) return;

        if (planeCards.Contains(item))
        {
            if (ProfileManager.Instance && !ProfileManager.Instance.OwnedPlanes.Contains(codename)) return;
            SelectPlane(codename);
        }
        else if (weaponCards.Contains(item))
        {
            SelectWeapon(codename);
        }
        else return;

        foreach (var card in planeCards) card.SetHighlight(card.GetCodename() == currentLoadout.planeModel.ToString());
        foreach (var card in weaponCards) card.SetHighlight(currentLoadout.equippedWeapons.Length > 0 && card.GetCodename() == currentLoadout.equippedWeapons[0].ToString());
    }

    public void SelectPlane(string codename)
    {
        LoadoutData saved = ProfileManager.Instance
            ? ProfileManager.Instance.Loadouts.Find(l => l.planeModel.ToString() == codename)
            : default;

        LoadoutData next = saved.IsNull ? CreateDefaultLoadout(codename) : saved;
        if (saved.IsNull && currentLoadout.equippedWeapons.Length > 0)
            next.equippedWeapons = currentLoadout.equippedWeapons;

        currentLoadout = next;
        SubmitLoadout();
    }

    public void SelectWeapon(string modelName)
    {
        if (currentLoadout.IsNull) return;

        currentLoadout.equippedWeapons.Clear();
        currentLoadout.equippedWeapons.Add(new FixedString32Bytes(modelName));
        SubmitLoadout();
    }

    /// <summary>
    /// Locks the local player's loadout in for the match.
    /// </summary>
    public void OnReadyButtonClicked()
    {
        PlayerNetworkData localPlayer = PlayerDataUtility.GetLocalPlayerNetworkData();
        if (localPlayer == null || currentLoadout.IsNull) return;

        localPlayer.SetReadyServerRpc(true);
    }

    private void SubmitLoadout()
    {
        UpdateSelectionText();

        PlayerNetworkData localPlayer = PlayerDataUtility.GetLocalPlayerNetworkData();
        if (localPlayer != null) localPlayer.SetLoadoutServerRpc(currentLoadout);
    }

    private void UpdateSelectionText()
    {
        if (!selectionText) return;

        selectionText.text = currentLoadout.IsNull
            ? "Select a plane"
            : $"{currentLoadout.planeModel}  {(currentLoadout.equippedWeapons.Length > 0 ? currentLoadout.equippedWeapons[0].ToString() : "no weapon")}";
    }
    #endregion

    #region Server
    /// <summary>
    /// Server only: every player who has not picked a loadout gets the default one.
    /// </summary>
    public void FillMissingLoadoutsForAllPlayers()
    {
        if (!NetworkManager.Singleton || !NetworkManager.Singleton.IsServer) return;

        foreach (PlayerNetworkData player in PlayerDataUtility.GetAllPlayerNetworkData())
            if (player.SelectedLoadout.Value.IsNull)
                player.SelectedLoadout.Value = CreateDefaultLoadout();
    }

    /// <summary>
    /// A plane (the given one, or the first loaded plane by codename that the player owns) with its
    /// default mods and the first plane-compatible weapon.
    /// </summary>
    public static LoadoutData CreateDefaultLoadout(string planeCodename = null)
    {
        planeCodename ??= AssetUtility.loadedPlanes.Keys.OrderBy(k => k).FirstOrDefault(k => !ProfileManager.Instance || ProfileManager.Instance.OwnedPlanes.Contains(k));

        var loadout = new LoadoutData();
        if (string.IsNullOrEmpty(planeCodename)) return loadout;

        loadout.planeModel = new FixedString32Bytes(planeCodename);
        if (AssetUtility.TryGetDefaultModsForPlane(planeCodename, out var mods))
        {
            loadout.frameMod = new FixedString32Bytes(mods.frame ?? string.Empty);
            loadout.engineMod = new FixedString32Bytes(mods.engine ?? string.Empty);
            loadout.storageMod = new FixedString32Bytes(mods.storage ?? string.Empty);
            loadout.systemMod = new FixedString32Bytes(mods.system ?? string.Empty);
        }

        WeaponData weapon = AssetUtility.weaponDataMap.Values.Where(w => w.isPlaneCompatible).OrderBy(w => w.modelName).FirstOrDefault();
        if (weapon) loadout.equippedWeapons.Add(new FixedString32Bytes(weapon.modelName));

        return loadout;
    }
    #endregion
}
