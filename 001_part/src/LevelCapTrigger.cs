using UnityEngine;

/// <summary>
/// Attach to a trigger collider. When an object with the required tag enters it,
/// the scene manager handles the level cap.
/// </summary>
[RequireComponent(typeof(Collider))]
public class LevelCapTrigger : MonoBehaviour
{
    [SerializeField]
    private ArcadeSceneManager sceneManager;

    [SerializeField]
    private string requiredTag = "Player";

    public void SetSceneManager(ArcadeSceneManager manager)
    {
        sceneManager = manager;
    }

    private void Awake()
    {
        if (!sceneManager)
            sceneManager = FindAnyObjectByType<ArcadeSceneManager>();

        Collider col = GetComponent<Collider>();
        if (col && !col.isTrigger)
            col.isTrigger = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!sceneManager)
            return;

        if (!other.CompareTag(requiredTag))
            return;

        sceneManager.HandleLevelCapTriggered();
    }
}
