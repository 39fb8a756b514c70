/*
 * Shifts the main texture offset of every material on this renderer by scrollSpeed per second each
 * frame.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class UVScroller : MonoBehaviour
{
    [SerializeField] private Vector2 scrollSpeed = new Vector2(0.1f, 0.1f);

    private Renderer rendererComponent;

    void Awake()
    {
        rendererComponent = GetComponent<Renderer>();
    }

    void Update()
    {
        if (!rendererComponent) return;

        // Renderer.materials gives this renderer its own material instances, so other objects
        // sharing the material are not moved.
        foreach (Material mat in rendererComponent.materials)
        {
            Vector2 offset = mat.mainTextureOffset;
            offset += scrollSpeed * Time.deltaTime;
            mat.mainTextureOffset = offset;
        }
    }
}
