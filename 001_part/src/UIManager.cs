using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD references of the networked match that the plane's systems bind to.
/// </summary>
public class UIManager : MonoBehaviour
{
    [Header("Player Data")]
    [SerializeField] private Image resonanceBarLeft;
    [SerializeField] private Image resonanceBarRight;

    public Image ResonanceBarLeft => resonanceBarLeft;
    public Image ResonanceBarRight => resonanceBarRight;
}
