/*
 * Shifts a RawImage's UV rectangle by scrollSpeed per second every frame, in edit mode too because
 * of ExecuteAlways, so its texture appears to scroll.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
[RequireComponent(typeof(RawImage))]
public class UIRawImageScroller : MonoBehaviour
{
    [SerializeField] private Vector2 scrollSpeed = new Vector2(0.1f, 0.1f);

    private RawImage rawImage;

    void Awake()
    {
        rawImage = GetComponent<RawImage>();
    }

    void Update()
    {
        if (!rawImage) return;

        Rect uv = rawImage.uvRect;
        uv.position += scrollSpeed * Time.deltaTime;
        rawImage.uvRect = uv;
    }
}
