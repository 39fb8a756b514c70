using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// The match's message feed: joins, leaves, kills and crashes are sent to the server, which
/// broadcasts them to every peer; each peer shows them from its own pool of feed messages.
/// </summary>
public class MessageFeedManager : NetworkBehaviour
{
    public static MessageFeedManager Instance { get; private set; }

    [Header("Feed Settings")]
    [SerializeField] private List<FeedMessage> messagePool = new List<FeedMessage>();
    [SerializeField] private int maxMessagesCount = 6;
    [SerializeField] private float baseLifetime = 5f;
    [SerializeField] private float minLifetime = 1.5f;
    [SerializeField] private float killStreakResetTime = 10f;
    [SerializeField] private float messageSpawnDelay = 0.15f;
    [SerializeField] private Sprite crashIcon;

    [Header("Animation Settings")]
    [SerializeField] private float fadeInDuration = 0.25f;
    [SerializeField] private float fadeOutDuration = 0.25f;
    [SerializeField] private float popScale = 1.2f;

    [Header("Audio Settings")]
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip defaultClip;

    private readonly Queue<System.Action<FeedMessage>> pendingMessages = new();
    private readonly Queue<FeedMessage> messageQueue = new();
    private readonly Dictionary<string, int> killStreaks = new();
    private readonly Dictionary<string, float> lastKillTime = new();
    private bool isProcessingQueue;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    private void Start()
    {
        foreach (var message in messagePool)
            message.gameObject.SetActive(false);
    }

    public override void OnDestroy()
    {
        if (Instance == this) Instance = null;
        base.OnDestroy();
    }

    #region Server Requests
    [ServerRpc(RequireOwnership = false)]
    public void RequestJoinFeedBroadcastAtServerRpc(string playerName, Team team)
        => ShowEventMessageClientRpc($"{playerName} joined the match", team);

    [ServerRpc(RequireOwnership = false)]
    public void RequestLeaveFeedBroadcastAtServerRpc(string playerName, Team team)
        => ShowEventMessageClientRpc($"{playerName} left the match", team);

    [ServerRpc(RequireOwnership = false)]
    public void RequestKillFeedBroadcastAtServerRpc(string killer, Team killerTeam, string victim, Team victimTeam, string weaponName)
        => ShowKillMessageClientRpc(killer, killerTeam, victim, victimTeam, weaponName);

    [ServerRpc(RequireOwnership = false)]
    public void RequestEnvironmentDeathFeedBroadcastAtServerRpc(string victim, Team victimTeam)
        => ShowEnvironmentDeathMessageClientRpc(victim, victimTeam);
    #endregion

    #region Client Display
    [ClientRpc]
    private void ShowEventMessageClientRpc(string message, Team team)
    {
        Debug.Log($"[Feed] {message}");
        PlaySound(defaultClip);
        EnqueueMessage(msg => msg.DisplayEventMessage(message, TeamUtility.GetTeamColor(team), baseLifetime));
    }

    [ClientRpc]
    private void ShowKillMessageClientRpc(string killer, Team killerTeam, string victim, Team victimTeam, string weaponName)
    {
        Debug.Log($"[Feed] {killer} destroyed {victim} ({weaponName})");
        PlaySound(defaultClip);

        WeaponData weaponData = AssetUtility.GetWeaponData(weaponName);
        Sprite weaponIcon = weaponData ? weaponData.icon : null;
        EnqueueMessage(msg => msg.DisplayKillMessage(killer, TeamUtility.GetTeamColor(killerTeam), victim, TeamUtility.GetTeamColor(victimTeam), weaponIcon, baseLifetime));

        float now = Time.time;
        if (lastKillTime.TryGetValue(killer, out float lastTime) && now - lastTime <= killStreakResetTime)
            killStreaks[killer] = killStreaks.GetValueOrDefault(killer, 1) + 1;
        else
            killStreaks[killer] = 1;
        lastKillTime[killer] = now;

        int streak = killStreaks[killer];
        if (streak < 2) return;

        string streakMessage = streak switch
        {
            2 => $"{killer} scored a DOUBLE KILL!",
            3 => $"{killer} scored a TRIPLE KILL!",
            _ => $"{killer} is on a {streak}-kill streak!"
        };
        EnqueueMessage(msg => msg.DisplayStyledEventMessage(streakMessage, TeamUtility.GetTeamColor(killerTeam), baseLifetime, 15f));
    }

    [ClientRpc]
    private void ShowEnvironmentDeathMessageClientRpc(string victim, Team victimTeam)
    {
        Debug.Log($"[Feed] {victim} crashed");
        PlaySound(defaultClip);
        EnqueueMessage(msg => msg.DisplayEnvironmentDeathMessage(victim, TeamUtility.GetTeamColor(victimTeam), crashIcon, baseLifetime));
    }

    private void PlaySound(AudioClip clip)
    {
        if (audioSource && clip)
            audioSource.PlayOneShot(clip);
    }
    #endregion

    #region Queue / Pool
    private void EnqueueMessage(System.Action<FeedMessage> initializer)
    {
        pendingMessages.Enqueue(initializer);
        if (!isProcessingQueue && isActiveAndEnabled)
            StartCoroutine(ProcessQueue());
    }

    private IEnumerator ProcessQueue()
    {
        isProcessingQueue = true;
        while (pendingMessages.Count > 0)
        {
            if (SpawnMessage(pendingMessages.Peek()))
            {
                pendingMessages.Dequeue();
                yield return new WaitForSeconds(messageSpawnDelay);
            }

            yield return null;
        }
        isProcessingQueue = false;
    }

    private bool SpawnMessage(System.Action<FeedMessage> initializer)
    {
        FeedMessage feedMessage = messagePool.Find(msg => msg && !msg.gameObject.activeInHierarchy);
        if (!feedMessage)
        {
            // Every message is showing: hurry the oldest one along to make room.
            ShortenOldestMessage();
            return false;
        }

        initializer(feedMessage);
        feedMessage.ApplyEntryAnimation(fadeInDuration, popScale);
        feedMessage.ApplyExitAnimation(baseLifetime, fadeOutDuration);
        feedMessage.gameObject.SetActive(true);

        messageQueue.Enqueue(feedMessage);
        if (messageQueue.Count > maxMessagesCount)
            ShortenOldestMessage();

        return true;
    }

    private void ShortenOldestMessage()
    {
        while (messageQueue.TryDequeue(out var oldest))
        {
            if (!oldest.gameObject.activeInHierarchy) continue;
            oldest.ReduceLifetimeTo(minLifetime);
            return;
        }
    }
    #endregion
}
