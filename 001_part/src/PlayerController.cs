using UnityEngine;

/// <summary>
/// PlayerController.cs
/// Controller for player-driven planes. The owning client flies the plane from the InputManager's
/// axes and boosts on the boost action; firing is wired by the WeaponHandler itself.
/// </summary>
public class PlayerController : Controller
{
    #region Input
    /// <summary>
    /// Provides primary input (pitch/yaw) from the local player's stick.
    /// </summary>
    protected override Vector2 GetPrimaryInput()
        => IsOwner && InputManager.Instance ? InputManager.Instance.GetCurrentPrimaryAxis : Vector2.zero;

    /// <summary>
    /// Provides secondary input (roll/throttle) from the local player's stick.
    /// </summary>
    protected override Vector2 GetSecondaryInput()
        => IsOwner && InputManager.Instance ? InputManager.Instance.GetCurrentSecondaryAxis : Vector2.zero;

    private void HandleStartBoost() => TryActivateBoost();
    private void HandleEndBoost() => DeactivateBoost();
    #endregion

    #region Unity Lifecycle
    /// <summary>
    /// Initializes the plane's components and, on the owning client, hooks the game input.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        ResonanceHandler.Initialize();
        AbilityHandler.Initialize(IsServerControlled);

        hasInitialized = true;
        if (!IsOwner || !InputManager.Instance)
            return;

        InputManager.Instance.EnableGameMaps();
        InputManager.Instance.OnStartBoost += HandleStartBoost;
        InputManager.Instance.OnEndBoost += HandleEndBoost;
    }

    public override void OnNetworkDespawn()
    {
        if (hasInitialized && IsOwner && InputManager.Instance)
        {
            InputManager.Instance.OnStartBoost -= HandleStartBoost;
            InputManager.Instance.OnEndBoost -= HandleEndBoost;
        }

        base.OnNetworkDespawn();
    }

    /// <summary>
    /// The owner flies the plane once the round has started.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (!hasInitialized)
            return;

        if (IsOwner && roundStarted)
            ProcessMovement();

        base.FixedUpdate();
    }
    #endregion

    #region Registration
    protected override void OnEnable()
    {
        if (!hasInitialized) return;
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        if (!hasInitialized) return;
        base.OnDisable();
    }
    #endregion
}
