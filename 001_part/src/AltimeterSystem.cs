using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD altimeter for the player plane: height above the ground below it (or above sea level when
/// no ground is found), quantized like the other HUD distances, with an optional gauge fill.
/// </summary>
public class AltimeterSystem : MonoBehaviour
{
    [Header("Display")]
    [SerializeField] private TMP_Text altitudeText;
    [SerializeField] private Image altitudeFill;
    [Min(1f)]
    [SerializeField] private float maxDisplayedAltitude = 2000f;

    [Header("Ground Probe")]
    [SerializeField] private LayerMask groundMask = ~0;
    [Min(1f)]
    [SerializeField] private float maxProbeDistance = 5000f;

    public Transform Player { get; set; }

    private int lastShownAltitude = int.MinValue;

    private void Update()
    {
        if (!Player)
            return;

        float altitude = MeasureAltitude(Player.position);

        if (altitudeFill)
            altitudeFill.fillAmount = Mathf.Clamp01(altitude / maxDisplayedAltitude);

        int quantized = MeasurementPrecisionUtility.Quantize(Mathf.Max(0, Mathf.RoundToInt(altitude)));
        if (quantized == lastShownAltitude)
            return;

        lastShownAltitude = quantized;
        if (altitudeText)
            altitudeText.SetText($"{quantized} m");
    }

    private float MeasureAltitude(Vector3 position)
    {
        if (Physics.Raycast(position, Vector3.down, out RaycastHit hit, maxProbeDistance, groundMask, QueryTriggerInteraction.Ignore)
            && !hit.transform.IsChildOf(Player))
        {
            return hit.distance;
        }

        return Mathf.Max(0f, position.y);
    }
}
