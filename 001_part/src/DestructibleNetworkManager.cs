using System.Collections;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Keeps the active state of pooled and destructible network objects the same on every peer, and
/// decides what happens to a destructible when it dies: a plane drops out and respawns at its team
/// after a delay (while its team still has a lifeline standing), a lifeline goes down for good,
/// an emplacement is despawned.
/// </summary>
public class DestructibleNetworkManager : NetworkBehaviour
{
    public static DestructibleNetworkManager Instance { get; private set; }

    [Header("Events")]
    [Tooltip("Raised for every health modification of any HealthComponent")]
    public GameEvent HealthModificationEvent;

    [Header("Respawn")]
    [SerializeField] private float respawnDelay = 5f;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    public override void OnDestroy()
    {
        if (Instance == this) Instance = null;
        base.OnDestroy();
    }

    #region Object State
    /// <summary>
    /// Asks the server to activate or deactivate an object on every peer.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void RequestGameObjectStateChangeAtServerRpc(NetworkObjectReference target, bool isActive)
        => SetGameObjectStateClientRpc(target, isActive);

    [ClientRpc]
    private void SetGameObjectStateClientRpc(NetworkObjectReference target, bool isActive)
    {
        if (target.TryGet(out NetworkObject networkObject))
            networkObject.gameObject.SetActive(isActive);
    }
    #endregion

    #region Deaths
    /// <summary>
    /// Called by a HealthComponent on the server when it dies.
    /// </summary>
    public void HandleDestructibleDeath(HealthComponent health)
    {
        if (!IsServer || !health) return;

        if (health.TryGetComponent(out Controller controller))
        {
            RequestGameObjectStateChangeAtServerRpc(controller.NetworkObject, false);
            StartCoroutine(RespawnRoutine(controller));
        }
        else if (health.TryGetComponent(out Lifeline lifeline))
        {
            if (TeamManager.Instance)
            {
                TeamData teamData = TeamManager.Instance.teamDataList.Find(t => t.team == lifeline.EntityTeam);
                teamData?.teamLifelines.Remove(lifeline.NetworkObjectId);
            }
            RequestGameObjectStateChangeAtServerRpc(lifeline.NetworkObject, false);
        }
        else if (health.TryGetComponent(out Emplacement emplacement))
        {
            emplacement.NetworkObject.Despawn();
        }
    }

    private IEnumerator RespawnRoutine(Controller controller)
    {
        yield return new WaitForSeconds(respawnDelay);

        if (!controller || !CanRespawn(controller.EntityTeam))
            yield break;

        RequestGameObjectStateChangeAtServerRpc(controller.NetworkObject, true);
        RespawnControllerClientRpc(controller.NetworkObject);
    }

    /// <summary>
    /// A team respawns while it has a lifeline standing, or always in a match without lifelines.
    /// </summary>
    private static bool CanRespawn(Team team)
    {
        if (!SpawnManager.Instance || SpawnManager.Instance.activeLifelines.Count == 0)
            return true;

        foreach (Lifeline lifeline in SpawnManager.Instance.activeLifelines)
            if (lifeline && lifeline.EntityTeam == team && !lifeline.HealthComponent.IsDead.Value)
                return true;

        return false;
    }

    // Only the owner moves its plane, so the owner runs the respawn.
    [ClientRpc]
    private void RespawnControllerClientRpc(NetworkObjectReference target)
    {
        if (target.TryGet(out NetworkObject networkObject) &&
            networkObject.TryGetComponent(out Controller controller) && controller.IsOwner)
            controller.Respawn();
    }
    #endregion
}
