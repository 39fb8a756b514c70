using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Represents a deployed emplacement — a construct physically placed into the level by a player.
/// 
/// <para>This script handles network ownership, team assignment, and initial synchronization. Additional
/// behavior such as movement, turret control, or environmental effects can be layered via derived classes or
/// composition with other components.</para>
/// 
/// <para>Typical usage:</para>
/// <list type="bullet">
/// <item>Instantiate the emplacement prefab on the server.</item>
/// <item>Call <see cref="Initialize(Controller)"/> to assign the owner.</item>
/// <item>Set optional authored stats on the emplacement or inspect derived runtime state from subclasses.</item>
/// </list>
/// </summary>
public class Emplacement : NetworkBehaviour, IStatModSource, ITeamEntity
{
    [Header("Runtime State")]
	public NetworkVariable<Team> Team = new(global::Team.Undefined);
	public NetworkVariable<ulong> OwnerId = new(0);
	private Controller controller;

    [Header("Emplacement Config")]
    [SerializeField] protected EmplacementData emplacementData;
    public string SourceId => emplacementData.emplacementName;
    public Team EntityTeam => this.Team.Value;
    public Controller Owner => controller;

    public float CurrentSyncCharge { get; private set; }
    public float MaxSyncCharge => emplacementData ? Mathf.Max(0f, emplacementData.maxCharge) : 0f;
    public float StartSyncCharge => emplacementData ? Mathf.Max(0f, emplacementData.startCharge) : 0f;
    public float PassiveSyncChargeGain => emplacementData ? Mathf.Max(0f, emplacementData.passiveChargeGain) : 0f;
    public bool DestroyOnChargeDepletion => emplacementData && emplacementData.destroyOnChargeDepletion;
    public bool UsesSyncCharge => MaxSyncCharge > 0f;

    private void Start()
    {
        ResetSyncCharge();
        ApplyVisuals();
    }

    public void Initialize(Controller owner)
    {
		if (!IsServer) return;

		Team.Value = owner.EntityTeam;
		controller = owner;
		OwnerId.Value = owner.OwnerClientId;
		ResetSyncCharge();
    }

    public void TickPassiveSyncCharge(float deltaTime)
    {
        if (!UsesSyncCharge || PassiveSyncChargeGain <= 0f || deltaTime <= 0f)
        {
            return;
        }

        GainSyncCharge(PassiveSyncChargeGain * deltaTime);
    }

    public bool HasEnoughSyncCharge(float amount)
    {
        if (!UsesSyncCharge)
        {
            return true;
        }

        return CurrentSyncCharge >= Mathf.Max(0f, amount);
    }

    public bool TryConsumeSyncCharge(float amount)
    {
        if (!UsesSyncCharge)
        {
            return true;
        }

        float safeAmount = Mathf.Max(0f, amount);
        if (safeAmount <= 0f)
        {
            return true;
        }

        if (CurrentSyncCharge < safeAmount)
        {
            return false;
        }

        CurrentSyncCharge -= safeAmount;
        if (CurrentSyncCharge <= 0f)
        {
            CurrentSyncCharge = 0f;
            HandleSyncChargeDepleted();
        }

        return true;
    }

    public void GainSyncCharge(float amount)
    {
        if (!UsesSyncCharge || amount <= 0f)
        {
            return;
        }

        CurrentSyncCharge = Mathf.Min(MaxSyncCharge, CurrentSyncCharge + amount);
    }

    protected virtual void HandleSyncChargeDepleted()
    {
        if (!DestroyOnChargeDepletion)
        {
            return;
        }

        if (TryGetComponent<HealthComponent>(out HealthComponent health) && !health.IsDead.Value)
        {
            health.ForceKill();
        }
    }

    private void ApplyVisuals()
    {
    }

    private void ResetSyncCharge()
    {
        if (!UsesSyncCharge)
        {
            CurrentSyncCharge = 0f;
            return;
        }

        float maxCharge = MaxSyncCharge;
        float startCharge = StartSyncCharge;
        CurrentSyncCharge = Mathf.Clamp(startCharge > 0f ? startCharge : maxCharge, 0f, maxCharge);
    }
}
