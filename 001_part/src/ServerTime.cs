/*
 * Runs a networked match timer with two phases: a loadout selection window, then a round that
 * starts after a countdown and lasts for the match time limit. The server writes absolute
 * server-clock times and phase flags into network variables. Each instance reacts to their change
 * callbacks to swap panels, and its Update works out the remaining time from the shared server
 * clock, so every peer shows the same countdown without extra messages. BeginLoadoutPhase and
 * StartRound only act on the server. As thresholds pass, the timer flashes, shakes and plays
 * clips, and at zero the server ends the round and triggers game over.
 */
using System.Collections;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class ServerTime : NetworkBehaviour
{
    [Header("Network State")]
    public NetworkVariable<float> RoundStartTime = new NetworkVariable<float>(0f,
    NetworkVariableReadPermission.Everyone,
    NetworkVariableWritePermission.Server);

    /// <summary>
    /// Absolute server time when loadout selection closes; any change to it also tells each peer
    /// that the loadout phase has opened.
    /// </summary>
    public NetworkVariable<float> LoadoutPhaseEndTime = new NetworkVariable<float>(0f,
    NetworkVariableReadPermission.Everyone,
    NetworkVariableWritePermission.Server);

    public NetworkVariable<bool> IsRoundStarted = new NetworkVariable<bool>(false,
    NetworkVariableReadPermission.Everyone,
    NetworkVariableWritePermission.Server);

    public NetworkVariable<bool> IsLoadoutPhaseOver = new NetworkVariable<bool>(false,
    NetworkVariableReadPermission.Everyone,
    NetworkVariableWritePermission.Server);

    public GameEvent RoundStateEvent;
    public LoadoutItemSelectionManager LoadoutSelectionManager;
    public TeamLoadoutPanelManager TeamLoadoutPanelManager;

    [Header("UI References")]
    public TMP_Text serverTimeText;
    public TMP_Text startCDText;
    public GameObject timerVisual;
    public GameObject loadingPanel;

    [Header("Loadout Phase UI")]
    public TMP_Text loadoutTimerText;
    public Image loadoutTimerImage;
    public GameObject loadoutPanel;

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip genericTickClip;
    public AudioClip fiveMinuteClip;
    public AudioClip twoMinuteClip;
    public AudioClip oneMinuteClip;
    public AudioClip thirtySecondClip;
    public AudioClip tenSecondClip;

    /// <summary>
    /// Set from the match time limit in minutes, so a limit of 10 gives 600.
    /// </summary>
    private float roundDurationInSeconds;
    private float timeRemainingInSeconds;

    private Color defaultColor = Color.white;
    private Color flashColor = Color.white;
    private float flashTimer = 0f;

    private TimerVisualState currentState = TimerVisualState.Idle;

    /// <summary>
    /// Seeded with the time limit so the starting minute raises no warning; with a 10-minute limit,
    /// 600 s left floors to 10 and nothing fires, while 540 s left floors to 9 and fires.
    /// </summary>
    private int lastWholeMinute = -1;

    /// <summary>
    /// These hold the last text written, so TMP text is only reassigned when the shown string
    /// changes.
    /// </summary>
    private string lastServerTimeText = "";
    private string lastStartCDText = "";
    private string lastLoadoutTimerText = "";

    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a disabled object gets no callbacks.
        IsRoundStarted.OnValueChanged += OnRoundStartChanged;
        LoadoutPhaseEndTime.OnValueChanged += OnLoadoutPhaseStartChanged;
        IsLoadoutPhaseOver.OnValueChanged += OnLoadoutStartedValueChanged;
    }

    private void OnDisable()
    {
        IsRoundStarted.OnValueChanged -= OnRoundStartChanged;
        LoadoutPhaseEndTime.OnValueChanged -= OnLoadoutPhaseStartChanged;
        IsLoadoutPhaseOver.OnValueChanged -= OnLoadoutStartedValueChanged;
    }

    public void BeginLoadoutPhase(float duration = 30f)
    {
        if (!IsServer) return;
        // With a server time of 100 and the default duration, selection ends at 130.
        LoadoutPhaseEndTime.Value = NetworkManager.ServerTime.TimeAsFloat + duration;
        StartCoroutine(WaitForLoadoutPhaseEnd());
    }

    private IEnumerator WaitForLoadoutPhaseEnd()
    {
        // Checked once per frame; the phase ends when the end time passes or every player is
        // ready, whichever happens first.
        while (NetworkManager.ServerTime.TimeAsFloat < LoadoutPhaseEndTime.Value)
        {
            if (AllPlayersReady())
            {
                break; // exit early if all are ready
            }
            yield return null;
        }

        // Loadout phase is finished proceed to fill out loadouts
        // Then spawn
        // Disable loadout panel

        IsLoadoutPhaseOver.Value = true;

        // Loadouts are filled only after the flag is set, and spawning runs as its own coroutine
        // rather than being awaited.
        LoadoutSelectionManager.FillMissingLoadoutsForAllPlayers();
        StartCoroutine(SpawnManager.Instance.SpawnLifelinesForAllTeams());

        // These panel changes run only in this server-side coroutine; other peers switch panels in
        // OnRoundStartChanged.
        yield return new WaitForSeconds(5);

        loadoutPanel.SetActive(false);
        loadingPanel.SetActive(true);
    }

    private bool AllPlayersReady()
    {
        // Clients whose player object has no PlayerNetworkData are skipped and do not block
        // readiness; an empty client list counts as ready.
        foreach (var client in NetworkManager.Singleton.ConnectedClientsList)
        {
            if (!client.PlayerObject.TryGetComponent(out PlayerNetworkData data))
                continue;

            if (!data.IsReady.Value)
                return false;
        }
        return true;
    }

    public void StartRound(float delay = 15f)
    {
        if (!IsServer) return;

        // With a server time of 200 and the default delay, peers show "Starting in" until 215.
        RoundStartTime.Value = NetworkManager.ServerTime.TimeAsFloat + delay;

        IsRoundStarted.Value = true;
    }

    private void OnRoundStartChanged(bool _, bool current)
    {
        // Ignores the change back to false that happens at game over.
        if (!current) return;

        // Start Round - Client Side
        flashTimer = 0f;
        currentState = TimerVisualState.Idle;

        roundDurationInSeconds = TeamManager.Instance.CurrentMatchSettings.Value.timeLimit * 60;
        lastWholeMinute = TeamManager.Instance.CurrentMatchSettings.Value.timeLimit;

        // Disable Loadout Panel
        // Enable Loading Panel
        loadoutPanel.SetActive(false);
        loadingPanel.SetActive(true);

        Debug.Log("Round started! Loading panel activated.");
    }

    private void OnLoadoutStartedValueChanged(bool _, bool current)
    {
        if (!current) return;

        loadoutTimerText.text = "Loadouts confirmed! Waiting for Server...";
    }

    /// <summary>
    /// Fires on every change of the end time on every peer, resetting the loadout UI.
    /// </summary>
    private void OnLoadoutPhaseStartChanged(float _, float __)
    {
        loadingPanel.SetActive(false);
        loadoutTimerText.text = ""; // reset

        // The image takes the color of the team that owns this object's owner client.
        loadoutTimerImage.color = TeamUtility.GetTeamColor(TeamManager.Instance.GetTeamByOwnerID(OwnerClientId));
        this.TeamLoadoutPanelManager.Initialize();
    }

    private void Update()
    {
        float serverNow = NetworkManager.ServerTime.TimeAsFloat;

        // Update Loadout Timer UI
        if (!IsLoadoutPhaseOver.Value && loadoutPanel.activeInHierarchy)
        {
            // Clamped at zero; CeilToInt makes 0.2 s show as "1s".
            float loadoutTimeLeft = Mathf.Max(0, LoadoutPhaseEndTime.Value - serverNow);

            // Format to just show seconds
            string timerString = $"Select Your Loadouts: {Mathf.CeilToInt(loadoutTimeLeft)}s";

            if (timerString != lastLoadoutTimerText)
            {
                loadoutTimerText.text = timerString;
                lastLoadoutTimerText = timerString;
            }
        }

        // Update Round Timer / Start Countdown
        if (!IsRoundStarted.Value) return;

        // This value goes negative once the start time has passed, and that switches the display
        // from the countdown to the match clock.
        float countdownTimeLeft = RoundStartTime.Value - serverNow;

        if (countdownTimeLeft > 0)
        {
            // Logic for "Starting in X..."
            string cdString = $"Starting in {Mathf.CeilToInt(countdownTimeLeft)}...";
            if (cdString != lastStartCDText)
            {
                startCDText.text = cdString;
                lastStartCDText = cdString;
            }
        }
        else
        {
            // Start the actual match clock
            if (loadingPanel.activeInHierarchy)
            {
                // The loading panel being active works as a one-shot flag, so the round event is
                // raised once per instance.
                loadingPanel.SetActive(false);
                RoundStateEvent.RaiseEvent(true);
            }

            // Logic for Round Time Remaining
            timeRemainingInSeconds = Mathf.Max(0, roundDurationInSeconds - (serverNow - RoundStartTime.Value));

            UpdateTimerText();
            HandleVisualWarnings();

            // Check for Game Over
            if (timeRemainingInSeconds <= 0 && IsServer)
            {
                // Only the server writes this. Clearing it stops further timer processing, so game
                // over is triggered once, and it also ends the intensified shake loop.
                IsRoundStarted.Value = false;
                GetComponent<GameOverManager>().TriggerGameOver();
            }
        }
    }

    private void UpdateTimerText()
    {
        // Formatted as minutes and seconds, so 75.4 s shows as "1:15".
        System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(timeRemainingInSeconds);
        string formattedTimer = $"{timeSpan:m\\:ss}";

        // "OnValueChanged" Pattern: Compare current formatted string to last known string
        if (formattedTimer != lastServerTimeText)
        {
            serverTimeText.text = formattedTimer;
            lastServerTimeText = formattedTimer;
        }

        // Handle the color fading logic
        if (currentState == TimerVisualState.FlashingYellow || currentState == TimerVisualState.FlashingRed)
        {
            flashTimer += Time.deltaTime;
            // PingPong on time multiplied by 4 goes from default to flash color and back every
            // half second.
            float t = Mathf.PingPong(Time.time * 4f, 1f);
            serverTimeText.color = Color.Lerp(defaultColor, flashColor, t);

            // Yellow flashing stops after 5 s; red flashing goes on until the 10 s branch sets
            // SolidRed.
            if (flashTimer >= 5f && currentState == TimerVisualState.FlashingYellow)
            {
                serverTimeText.color = defaultColor;
                currentState = TimerVisualState.Idle;
                StopShake();
            }
        }
    }

    private void HandleVisualWarnings()
    {
        // With 240.05 s left, this floors to 4 and the remainder is 0.05.
        int wholeMinutesRemaining = Mathf.FloorToInt(timeRemainingInSeconds / 60f);

        // 1. Minute Warnings
        if (wholeMinutesRemaining != lastWholeMinute && timeRemainingInSeconds % 60f <= 0.1f && wholeMinutesRemaining > 0)
        {
            lastWholeMinute = wholeMinutesRemaining;
            HandleMinuteWarning(wholeMinutesRemaining);
        }
        // 2. 30s Warning
        else if (currentState != TimerVisualState.FlashingRed && timeRemainingInSeconds <= 30f && timeRemainingInSeconds > 10f)
        {
            Flash(Color.red, TimerVisualState.FlashingRed);
            PlayClip(thirtySecondClip);
        }
        // 3. 10s Warning
        else if (currentState != TimerVisualState.SolidRed && timeRemainingInSeconds <= 10f)
        {
            serverTimeText.color = Color.red;
            currentState = TimerVisualState.SolidRed;
            PlayClip(tenSecondClip);
            StartCoroutine(ShakeRoutine(true));
        }
    }

    private void HandleMinuteWarning(int minute)
    {
        Flash(Color.yellow, TimerVisualState.FlashingYellow);

        // Only 5, 2 and 1 minutes have their own clips; every other minute mark plays the generic
        // tick.
        AudioClip clip = minute switch
        {
            5 => fiveMinuteClip,
            2 => twoMinuteClip,
            1 => oneMinuteClip,
            _ => genericTickClip
        };
        PlayClip(clip);
    }

    private void Flash(Color color, TimerVisualState state)
    {
        flashTimer = 0f;
        flashColor = color;
        currentState = state;
        // Each flash starts a new shake coroutine, which runs while either flashing state holds.
        StartCoroutine(ShakeRoutine());
    }

    private IEnumerator ShakeRoutine(bool intensified = false)
    {
        if (timerVisual == null) yield break;

        // The intensified shake is faster and wider: 25 and 10 degrees, against 10 and 5.
        float speed = intensified ? 25f : 10f;
        float magnitude = intensified ? 10f : 5f;

        while (currentState == TimerVisualState.FlashingYellow || currentState == TimerVisualState.FlashingRed || (intensified && currentState == TimerVisualState.SolidRed && IsRoundStarted.Value))
        {
            float angle = Mathf.Sin(Time.time * speed) * magnitude;
            timerVisual.transform.localRotation = Quaternion.Euler(0, 0, angle);
            yield return null;

            // A normal shake ends and resets the rotation once a yellow flash has returned to
            // Idle.
            if (currentState == TimerVisualState.Idle && !intensified)
            {
                StopShake();
                yield break;
            }
        }

        // An intensified shake resets the rotation when its loop ends, for example after the round
        // stops.
        if (intensified) StopShake();
    }

    private void StopShake()
    {
        if (timerVisual != null)
            timerVisual.transform.localRotation = Quaternion.identity;
    }

    private void PlayClip(AudioClip clip)
    {
        // Does nothing when either the source or the clip is unassigned.
        if (audioSource && clip) audioSource.PlayOneShot(clip);
    }
}
