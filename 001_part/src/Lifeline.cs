using System.Collections;
using UnityEngine;
using Unity.Netcode;

public class Lifeline : NetworkBehaviour, ITeamEntity
{
    #region Fields
    private readonly NetworkVariable<bool> shieldIsActive = new NetworkVariable<bool>(
        true, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server
    );
    #endregion

    #region Properties
    public NetworkVariable<Team> team = new NetworkVariable<Team>(
        Team.Undefined, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server
    );
    public Shield shield;
    public HealthComponent HealthComponent;
    public bool ShieldIsActive => shieldIsActive.Value;

    // --- Interface method(s) ---
    public Team EntityTeam => team.Value;
    public Controller Owner => null;
    #endregion

    #region Network Behaviour
    void OnDisable()
    {
        shieldIsActive.OnValueChanged -= OnShieldStateChanged;

        if (!IsServer) return;

        HealthComponent.CurrentShield.OnValueChanged -= EvaluateShieldState;
        HealthComponent.MaxShield.OnValueChanged -= EvaluateShieldState;
    }

    #region RPCs
    // Note that we need to set the lifelines' names here as only the server can change the name,
    // which is synced on the clients
    [ClientRpc]
    public void InitializeLifelineClientRpc(string name)
    {
        StartCoroutine(Initialize(name));
    }
    #endregion

    IEnumerator Initialize(string name)
    {
        // Wait until we receive our team information from the server before moving on
        yield return new WaitUntil(() => team.Value != Team.Undefined);

        // Disable rigidbody physics in favor of lifeline constraint updating
        GetComponent<Rigidbody>().isKinematic = true;

        SpawnManager.Instance.activeLifelines.Add(this);
        gameObject.name = name;

        // Initialize shield visual and colour assigning
        shield = GetComponentInChildren<Shield>();
        var color = TeamUtility.GetTeamColor(team.Value);
        GetComponent<Renderer>().material.color = color;
        shield.Initialize(team.Value, color);

        // Subscribe to the shield state change for toggling its visuals
        shieldIsActive.OnValueChanged += OnShieldStateChanged;

        // Initialize health
        HealthComponent = GetComponent<HealthComponent>();
        HealthComponent.RegisterTeamUIToggles(true);

        // Only the server needs to set health and keep track of whether or not the shield is depleted
        if (!IsServer) yield break;

        HealthComponent.InitializeHealthServerRpc();
        HealthComponent.CurrentShield.OnValueChanged += EvaluateShieldState;
        HealthComponent.MaxShield.OnValueChanged += EvaluateShieldState;
        OnShieldStateChanged(false, shieldIsActive.Value);
    }

    #region RPCs
    [Rpc(SendTo.Server, InvokePermission = RpcInvokePermission.Everyone)]
    // Used by Players to keep track of whether or not the shield should be damaged, since the
    // state can only be changed by the server
    public void SetShieldActiveServerRpc(bool state)
    {
        // The requested state must agree with the server's own shield value
        if (HealthComponent == null) return;
        if (state != HealthComponent.CurrentShield.Value > 0) return;

        // Update the shield state across all clients
        shieldIsActive.Value = state;
    }

    private void OnShieldStateChanged(bool _, bool nowActive)
    {
        if (shield != null)
            shield.ToggleShieldState(nowActive);
    }

    [Rpc(SendTo.Server, InvokePermission = RpcInvokePermission.Everyone)]
    // Called by clients to relay shield impact location across the network
    public void PlayShieldImpactServerRpc(Vector3 hitPosition)
    {
        // Play the shield impact visual on all clients
        PlayShieldImpactClientRpc(hitPosition);
    }

    [ClientRpc]
    private void PlayShieldImpactClientRpc(Vector3 hitPosition)
    {
        if (shield != null)
            shield.PlayImpactEffect(hitPosition);
    }
    #endregion
    #endregion

    #region Server Methods
    private void EvaluateShieldState(int _, int __)
    {
        if (!IsServer) return;

        // Check if the shield should be active every time the current shield or max shield values are modified
        shieldIsActive.Value = HealthComponent.CurrentShield.Value > 0;
    }
    #endregion
}
