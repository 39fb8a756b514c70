/*
 * Shows a capped, pooled feed of kill, crash, join and leave notices, with sounds and kill-streak
 * callouts. Each Show method plays a clip and queues a closure that fills in a FeedMessage. A
 * single ProcessQueue coroutine drains that queue in order, with at least messageSpawnDelay
 * between spawns. When the pool runs out, or the visible count passes maxMessagesCount, older
 * visible messages get shorter lifetimes so slots free up sooner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfflineMessageFeedManager : MonoBehaviour
{
    [SerializeField]

    [Header("Scene References")]
    private DemoFlightSceneManager sceneManager;

    [Header("Feed Settings")]
    [SerializeField] private Transform messageContainer;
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
    [SerializeField] private AudioClip[] killStreakClips;

    /// <summary>
    /// Closures waiting for a free pool slot, in request order; the head stays queued until it
    /// actually spawns.
    /// </summary>
    private readonly Queue<System.Action<FeedMessage>> pendingMessages = new();
    /// <summary>
    /// Spawned messages, oldest first; entries may go inactive while still here, and
    /// PruneInactiveMessages drops them.
    /// </summary>
    private readonly Queue<FeedMessage> messageQueue = new();
    /// <summary>
    /// Both streak dictionaries are keyed by the killer's name string, so two players with the same
    /// name share one streak.
    /// </summary>
    private readonly Dictionary<string, int> killStreaks = new();
    private readonly Dictionary<string, float> lastKillTime = new();
    private bool isProcessingQueue;

    private void Start()
    {
        foreach (var message in messagePool)
            message.gameObject.SetActive(false);
    }

    public void ShowKillMessage(string killer, Team killerTeam, string victim, Team victimTeam, Sprite weaponIcon)
    {
        PlaySound(defaultClip);
        EnqueueMessage(msg => msg.DisplayKillMessage(killer, TeamUtility.GetTeamColor(killerTeam), victim, TeamUtility.GetTeamColor(victimTeam), weaponIcon, baseLifetime));

        float now = Time.time;
        // A kill within killStreakResetTime of the same killer's previous kill extends the streak;
        // otherwise it restarts at 1. With the default 10s, kills at 0s, 4s and 12s give streaks
        // 1, 2 and 3, since each gap is at most 10s.
        if (lastKillTime.TryGetValue(killer, out float lastTime) && now - lastTime <= killStreakResetTime)
            killStreaks[killer] = killStreaks.GetValueOrDefault(killer, 1) + 1;
        else
            killStreaks[killer] = 1;
        lastKillTime[killer] = now;

        int streak = killStreaks[killer];
        if (streak < 2)
        {
            return; // No streak message for single kills
        }

        // A streak of 2 uses the first streak clip; streaks past the array's length play no extra
        // sound.
        int clipIndex = streak - 2;
        if (clipIndex < killStreakClips.Length)
            PlaySound(killStreakClips[clipIndex]);

        string streakMessage = streak switch
        {
            2 => $"{killer} scored a DOUBLE KILL!",
            3 => $"{killer} scored a TRIPLE KILL!",
            4 => $"{killer} is on a RAMPAGE!",
            5 => $"{killer} is UNSTOPPABLE!",
            6 => $"{killer} is GODLIKE!",
            _ => $"{killer} is on a {streak}-kill streak!"
        };
        // Queued after the kill line, so the callout spawns after it.
        EnqueueMessage(msg => msg.DisplayStyledEventMessage(streakMessage, TeamUtility.GetTeamColor(killerTeam), baseLifetime, 15f));
    }

    public void ShowEnvironmentDeathMessage(string victim, Team victimTeam)
    {
        PlaySound(defaultClip);
        EnqueueMessage(msg => msg.DisplayEnvironmentDeathMessage(victim, TeamUtility.GetTeamColor(victimTeam), crashIcon, baseLifetime));
    }

    public void ShowJoinMessage(string playerName, Team team)
    {
        PlaySound(defaultClip);
        EnqueueMessage(msg => msg.DisplayEventMessage($"{playerName} joined the match", TeamUtility.GetTeamColor(team), baseLifetime));
    }

    public void ShowLeaveMessage(string playerName, Team team)
    {
        PlaySound(defaultClip);
        EnqueueMessage(msg => msg.DisplayEventMessage($"{playerName} left the match", TeamUtility.GetTeamColor(team), baseLifetime));
    }

    private void PlaySound(AudioClip clip)
    {
        if (audioSource && clip)
            audioSource.PlayOneShot(clip);
    }

    /* ------------------------------------------------------------------ */
    /*  Queue / pool helpers                                              */
    /* ------------------------------------------------------------------ */
    private void EnqueueMessage(System.Action<FeedMessage> initializer)
    {
        pendingMessages.Enqueue(initializer);
        // The flag keeps one coroutine draining the queue; later requests only join the queue.
        if (!isProcessingQueue)
            StartCoroutine(ProcessQueue());
    }

    private IEnumerator ProcessQueue()
    {
        isProcessingQueue = true;
        while (pendingMessages.Count > 0)
        {
            // Peek rather than Dequeue: if no pool slot is free, the same message is retried next
            // frame and order is kept.
            if (SpawnMessage(pendingMessages.Peek()))
            {
                pendingMessages.Dequeue();
                yield return new WaitForSeconds(messageSpawnDelay);
            }

            // A failed spawn waits one frame before retrying; a successful one also yields a frame
            // after the delay.
            yield return null;
        }
        isProcessingQueue = false;
    }

    private bool SpawnMessage(System.Action<FeedMessage> initializer)
    {
        var feedMessage = GetMessageFromPool();
        if (!feedMessage)
        {
            ReducePendingMessagesLifetime();
            return false;
        }

        initializer(feedMessage);
        feedMessage.ApplyEntryAnimation(fadeInDuration, popScale);
        feedMessage.ApplyExitAnimation(baseLifetime, fadeOutDuration);
        feedMessage.gameObject.SetActive(true);

        messageQueue.Enqueue(feedMessage);
        // Over the cap, the oldest visible message is cut to minLifetime and leaves tracking, so
        // each over-cap spawn shortens one more.
        if (messageQueue.Count > maxMessagesCount)
            ShortenOldestMessage();

        return true;
    }

    private void ShortenOldestMessage()
    {
        // Pruning first makes the dequeued entry the oldest still-visible message rather than one
        // that has already expired.
        PruneInactiveMessages();
        if (messageQueue.TryDequeue(out var oldest))
            oldest.ReduceLifetimeTo(minLifetime);
    }

    private FeedMessage GetMessageFromPool()
    {
        foreach (var msg in messagePool)
            if (!msg.gameObject.activeInHierarchy)
                return msg;

        return null;
    }

    private void ReducePendingMessagesLifetime()
    {
        if (pendingMessages.Count == 0)
            return;

        PruneInactiveMessages();

        if (messageQueue.Count == 0)
            return;

        // With the defaults, max(1.5, 5 × 0.5) gives 2.5s.
        float shortenedLifetime = Mathf.Max(minLifetime, baseLifetime * 0.5f);
        // Shortens only as many of the oldest visible messages as there are pending requests. For
        // example, 2 pending and 6 visible shortens the 2 oldest. This repeats every frame while
        // the pool stays full.
        int remainingToShorten = Mathf.Min(pendingMessages.Count, messageQueue.Count);

        foreach (var message in messageQueue)
        {
            if (!message.gameObject.activeInHierarchy)
                continue;

            message.ReduceLifetimeTo(shortenedLifetime);
            remainingToShorten--;

            if (remainingToShorten <= 0)
                break;
        }
    }

    private void PruneInactiveMessages()
    {
        int count = messageQueue.Count;
        if (count == 0)
            return;

        // Rotates the queue exactly once, re-enqueuing active messages so their order is kept and
        // inactive ones fall out.
        for (int i = 0; i < count; i++)
        {
            var message = messageQueue.Dequeue();
            if (!message.gameObject.activeInHierarchy)
                continue;

            messageQueue.Enqueue(message);
        }
    }
}
