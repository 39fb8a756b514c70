/*
 * Keeps an offline team base in step with its health. The shield child is shown only while the
 * health component is alive and has shield points above zero, and this is checked again on every
 * current-shield, max-shield, death and spawn event. Start caches references, calls Initialise on
 * a health component that reports dead, tints the base and shield with the team colour, sets the
 * first shield state and registers with whichever demo flight and arcade scene managers exist.
 * OnEnable registers again only after Start has run, and OnDisable and OnDestroy deregister.
 * AssignTeam can later change the team and colour of both base and shield.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offline lifeline: a team's base with its own health and a team shield that stays up while the
/// lifeline has shield points. Registers itself with the demo flight and arcade scene managers.
/// </summary>
[DisallowMultipleComponent]
public class TestLifeline : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TestHealthComponent healthComponent;
    [SerializeField] private Collider lifelineCollider;
    [SerializeField] private Renderer lifelineRenderer;
    public Shield shield;

    [Header("Team")]
    [Tooltip("Team used until a scene manager assigns one.")]
    [SerializeField] private Team initialTeam = Team.Undefined;

    [Header("Navigation")]
    [Tooltip("Lowest nav nodes around this lifeline, baked in the editor. Spawns pick their start node from these.")]
    [SerializeField] private List<TestLifelineLowestNodeMetadata> lowestNodeMetadata = new List<TestLifelineLowestNodeMetadata>();

    private DemoFlightSceneManager demoFlightSceneManager;
    private ArcadeSceneManager arcadeSceneManager;
    private bool hasStarted;
    private bool isSubscribed;

    public TestHealthComponent HealthComponent => healthComponent;
    public Team Team { get; private set; } = Team.Undefined;
    public bool ShieldIsActive { get; private set; }
    public Collider LifelineCollider => lifelineCollider;
    public IReadOnlyList<TestLifelineLowestNodeMetadata> LowestNodeMetadata => lowestNodeMetadata;

    private void Awake()
    {
        CacheReferences();
        Team = initialTeam;

        // The lifeline holds its place; physics must not move it.
        if (TryGetComponent(out Rigidbody body))
            body.isKinematic = true;
    }

    private void OnEnable()
    {
        // Start does the first registration itself, so this path only covers an enable that
        // follows a disable.
        if (!hasStarted)
            return;

        RegisterWithSceneManagers();
    }

    private void Start()
    {
        CacheReferences();
        SubscribeToHealth();

        if (healthComponent && healthComponent.IsDead)
            healthComponent.Initialise();

        Color color = TeamUtility.GetTeamColor(Team);
        ApplyColor(color);
        if (shield)
            shield.Initialize(Team, color);
        // The shield is toggled here whether or not the state changed, so its visual and collider
        // match health from the start; Shield begins active, so passing false raises its
        // OnShieldDeactivated once.
        ShieldIsActive = IsShieldUp;
        if (shield)
            shield.ToggleShieldState(ShieldIsActive);

        hasStarted = true;
        RegisterWithSceneManagers();
    }

    private void OnDisable()
    {
        DeregisterFromSceneManagers();
    }

    private void OnDestroy()
    {
        UnsubscribeFromHealth();
        DeregisterFromSceneManagers();
    }

    public void AssignTeam(Team team, Color color)
    {
        CacheReferences();
        Team = team;
        ApplyColor(color);

        if (shield)
            shield.Initialize(team, color);

        // Only a change in shield state reaches the shield, so a shield that is already up stays
        // up and is just re-tinted by Initialize.
        EvaluateShieldState();
    }

    public void PlayShieldImpact(Vector3 hitPosition)
    {
        // Impacts show only while the shield is up, and Shield.PlayImpactEffect also checks its
        // own active flag.
        if (!ShieldIsActive || !shield)
            return;

        shield.PlayImpactEffect(hitPosition);
    }

    // -------------------------------------------------------
    // SHIELD STATE
    // -------------------------------------------------------
    private void EvaluateShieldState()
    {
        bool active = IsShieldUp;
        // Changes that don't cross zero are skipped, so the shield toggles only on real
        // transitions: shield 50 to 30 makes no call, while 10 to 0 switches it off once.
        if (active == ShieldIsActive)
            return;

        ShieldIsActive = active;
        if (shield)
            shield.ToggleShieldState(active);
    }

    private bool IsShieldUp => healthComponent && !healthComponent.IsDead && healthComponent.CurrentShield > 0;

    /// <summary>
    /// Both shield values are ignored because IsShieldUp reads the health component directly.
    /// </summary>
    private void HandleShieldValueChanged(int previous, int current) => EvaluateShieldState();

    private void SubscribeToHealth()
    {
        // The flag stops handlers from being added twice and lets the unsubscribe step run only
        // after a subscribe.
        if (isSubscribed || !healthComponent)
            return;

        healthComponent.CurrentShieldChanged += HandleShieldValueChanged;
        healthComponent.MaxShieldChanged += HandleShieldValueChanged;
        healthComponent.OnDeath += EvaluateShieldState;
        healthComponent.OnSpawn += EvaluateShieldState;
        isSubscribed = true;
    }

    private void UnsubscribeFromHealth()
    {
        if (!isSubscribed || !healthComponent)
            return;

        healthComponent.CurrentShieldChanged -= HandleShieldValueChanged;
        healthComponent.MaxShieldChanged -= HandleShieldValueChanged;
        healthComponent.OnDeath -= EvaluateShieldState;
        healthComponent.OnSpawn -= EvaluateShieldState;
        isSubscribed = false;
    }

    // -------------------------------------------------------
    // SCENE MANAGERS
    // -------------------------------------------------------
    private void RegisterWithSceneManagers()
    {
        // Managers are looked up once and cached, and either may be missing, in which case its
        // registration is skipped.
        if (!demoFlightSceneManager) demoFlightSceneManager = FindAnyObjectByType<DemoFlightSceneManager>();
        if (!arcadeSceneManager) arcadeSceneManager = FindAnyObjectByType<ArcadeSceneManager>();

        if (demoFlightSceneManager) demoFlightSceneManager.RegisterLifeline(this);
        if (arcadeSceneManager) arcadeSceneManager.RegisterLifeline(this);
    }

    private void DeregisterFromSceneManagers()
    {
        // Only cached managers are used, so teardown does no scene search.
        if (demoFlightSceneManager) demoFlightSceneManager.DeregisterLifeline(this);
        if (arcadeSceneManager) arcadeSceneManager.DeregisterLifeline(this);
    }

    private void ApplyColor(Color color)
    {
        if (lifelineRenderer)
            lifelineRenderer.material.color = color;
    }

    private void CacheReferences()
    {
        if (!healthComponent) healthComponent = GetComponent<TestHealthComponent>();
        if (!lifelineCollider) lifelineCollider = GetComponent<Collider>();
        if (!lifelineRenderer) lifelineRenderer = GetComponent<Renderer>();
        // Passing true finds the shield even when its object is inactive.
        if (!shield) shield = GetComponentInChildren<Shield>(true);
    }
}
