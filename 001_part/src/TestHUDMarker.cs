using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Controls the lifecycle, visuals, health display, and scaling behavior
/// of a HUD marker representing a target actor or object.
/// </summary>
public class TestHUDMarker : MonoBehaviour
{
    /// <summary>
    /// Default angle value (in degrees) used to initialize filtered forward angle.
    /// </summary>
    private const float DefaultFilteredAngle = 180f;

    /// <summary>
    /// Multiplier applied to the target's physical speed for display.
    /// </summary>
    private const float DisplaySpeedMultiplier = 5f;

    /// <summary>
    /// Visual representation states of a HUD marker.
    /// </summary>
    private enum MarkerVisualState
    {
        Solid,
        Hollow,
        Detail
    }

    #region -> INSPECTOR FIELDS ***
    [Header("UI Elements")]
    [SerializeField]
    [Tooltip("The RectTransform for the parent canvas.")]
    private RectTransform canvasRect;

    [SerializeField]
    [Tooltip("The RectTransform for this specific marker element.")]
    private RectTransform markerTransform;

    [SerializeField]
    [Tooltip("Displays the target’s name.")]
    private TMP_Text nameText;

    [SerializeField]
    [Tooltip("Displays the target’s distance in meters.")]
    private TMP_Text distanceText;

    [SerializeField]
    [Tooltip("Displays the target’s velocity text.")]
    private TMP_Text velocityText;

    [SerializeField]
    [Tooltip("Individual health bar segment images.")]
    private Image[] hpSegments = new Image[4];

    [SerializeField]
    [Tooltip("Container for health bar segments.")]
    private RectTransform hpBarsContainer;

    [SerializeField]
    [Tooltip("Individual shield bar segment images.")]
    private Image[] shieldSegments = new Image[4];

    [SerializeField]
    [Tooltip("Container for shield bar segments.")]
    private RectTransform shieldBarsContainer;

    [SerializeField]
    [Tooltip("Marker Image for distant objects.")]
    private Image solidDiamondMarkerImage;

    [SerializeField]
    [Tooltip("Marker Image for nearby but unfocused objects.")]
    private Image hollowDiamondMarkerImage;

    [SerializeField]
    [Tooltip("Controls the overall visibility of this marker.")]
    private CanvasGroup canvasGroup;

    [SerializeField]
    [Tooltip("CanvasGroup for the solid diamond (distant or unfocused).")]
    private CanvasGroup solidGroup;

    [SerializeField]
    [Tooltip("CanvasGroup for the hollow diamond (nearby but not centered).")]
    private CanvasGroup hollowGroup;

    [SerializeField]
    [Tooltip("CanvasGroup for the detailed display (fully focused).")]
    private CanvasGroup detailGroup;

    [Header("Display Settings")]
    [SerializeField]
    [Tooltip("Maximum distance at which this marker remains visible.")]
    private float maxDistance = 4000f;

    [SerializeField]
    [Tooltip("Distance beyond which the marker begins fading out.")]
    private float fadeOutThreshold = 3500f;

    [SerializeField]
    [Tooltip("Maximum distance at which this marker is hollow.")]
    private float maxHollowDistance = 2500f;

    [SerializeField]
    [Tooltip("Minimum change required before updating alpha or scale to avoid micro flicker.")]
    private float updateThreshold = 0.075f;

    [Header("Scale Settings")]
    [SerializeField]
    [Tooltip("Minimum and maximum marker scale as distance changes (min = near, max = far).")]
    private MinMaxFloat markerScaleRange = new MinMaxFloat(1, 0.2f);

    [SerializeField]
    [Tooltip("How quickly the scale interpolates toward the target scale each frame.")]
    private float scaleLerpSpeed = 8f;

    [SerializeField]
    [Tooltip("Minimum scale to maintain while marker is in detail/focus mode.")]
    private float minDetailScale = 0.3f;

    [Header("Depth Sorting")]
    [SerializeField]
    [Tooltip("Small offsetRadius factor used to sort markers by distance so closer targets appear on top.")]
    private float zSortFactor = 0.001f;

    [Header("Focus Settings")]
    [SerializeField]
    [Tooltip("Angular threshold (in degrees) required for a target to be considered under the player’s crosshair.")]
    private float focusAngle = 4f;

    [SerializeField]
    [Tooltip("Seconds the crosshair must remain over the target before locking focus and showing detail info.")]
    private float focusEnterDelay = 0.15f;

    [SerializeField]
    [Tooltip("Seconds the marker remains in detail mode after losing focus.")]
    private float focusExitDelay = 0.15f;

    [SerializeField]
    [Range(1f, 50f)]
    [Tooltip("How quickly the filtered angle catches up to the real viewing angle. Higher values make focus detection more responsive.")]
    private float angleLerpSpeed = 10f;

    [SerializeField]
    [Min(0.1f)]
    [Tooltip("Speed at which marker visuals transition between solid, hollow, and detail states.")]
    private float stateLerpSpeed = 10f;
    #endregion


    #region -> INSTANCE FIELDS ***
    // CACHED VALUES *** ***
    private string lastDistanceText = string.Empty;
    private string lastVelocityText = string.Empty;

    private int 
		cachedMaxHP = -1, 
        cachedMaxShield = -1, 
		lastQuantizedDistance = int.MinValue, 
        lastQuantizedVelocity = int.MinValue;

    // TARGET INFORMATION *** ***
    private TestHealthComponent targetHealth;
    private Transform targetTransform;
    private Rigidbody targetRigidbody;

    // HEALTH BAR THRESHOLDS *** ***
    private float[] hpSegmentThresholds, shieldSegmentThresholds;

    // STATE VALUES *** ***
    private float currentDistance;
	
	private bool angleInitialized;
	
    #endregion


    #region -> PROPERTIES ***
    /// <summary>
    /// Exponentially filtered forward angle (in degrees) between the player’s camera direction
    /// and this marker’s world direction.  
    /// This smoothed angle is used for HUD logic (e.g., focus detection, hollow ↔ solid switching)
    /// to avoid micro-jitters and frame-to-frame noise in the raw angle calculation.
    /// </summary>
    public float FilteredAngle { get; private set; } = DefaultFilteredAngle;

    /// <summary>
    /// True when this marker is actively in use.
    /// </summary>
    public bool IsInUse { get; private set; }

    /// <summary>
    /// True if the marker is within the current angular focus threshold and is visible.
    /// </summary>
    public bool IsFocusCandidate => FilteredAngle <= focusAngle && IsVisible;

    /// <summary>
    /// True if the marker is allowed to enter detail visual state.
    /// </summary>
    public bool HasDetailState => focusLocked || Time.time - lastFocusTime <= focusExitDelay || Time.time - lastDefocusTime <= focusExitDelay;


    // INTERNAL STATE VALUES *** ***

    /// <summary>
    /// True if this marker’s angle from the player’s crosshair is below the focus threshold.
    /// </summary>
    private bool IsWithinViewCone { get; set; }

    /// <summary>
    /// True if the target is within player’s view frustum and within max distance.
    /// </summary>
    private bool IsVisible { get; set; }	
    #endregion


    #region -> STATE INITIALIZATION ***

    float focusEnterTimer;
    float focusExitTimer;
    bool focusLocked;
    float lastFocusTime = float.NegativeInfinity;
    float lastDefocusTime = float.NegativeInfinity;

    TestHUDMarker.MarkerVisualState DetermineState(bool anotherIsFocusTarget, bool isFocusTarget)
    {
        if (isFocusTarget || HasDetailState)
		{
			return MarkerVisualState.Detail;
		}
        else if (anotherIsFocusTarget && IsWithinViewCone)
		{
			return MarkerVisualState.Solid;
		}
        else if (currentDistance <= maxHollowDistance)
		{
			return MarkerVisualState.Hollow;
		}
		else
		{
			return MarkerVisualState.Solid;
		}
    }

    /// <summary>
    /// Resets all values to their initial state. Used when disabling the marker element.
    /// </summary>
    void ResetState()
    {
        this.targetHealth = null;
        this.targetTransform = null;
        this.targetRigidbody = null;

        this.IsInUse = false;
        this.IsVisible = false;
		this.angleInitialized = false;
        this.FilteredAngle = DefaultFilteredAngle;
        this.IsWithinViewCone = false;

        this.focusEnterTimer = 0.0f;
        this.focusExitTimer = 0.0f;
        this.focusLocked = false;
        this.lastFocusTime = float.NegativeInfinity;
        this.lastDefocusTime = float.NegativeInfinity;

        this.cachedMaxHP = -1;
        this.cachedMaxShield = -1;
        this.hpSegmentThresholds = null;
        this.shieldSegmentThresholds = null;

        this.lastDistanceText = string.Empty;
        this.lastVelocityText = string.Empty;
        this.lastQuantizedDistance = int.MinValue;
        this.lastQuantizedVelocity = int.MinValue;

        this.ResetCanvasGroups();
    }

    /// <summary>
    /// Ensure canvas groups are alpha'd to 0 when spawned.
    /// </summary>
    private void Awake()
    {
        this.ResetCanvasGroups();
        this.SetMarkerAlpha(0.0f);
    }
    #endregion


    #region -> INITIALIZATION ***
    /// <summary>
    /// Initializes this marker for a specific health component and team assignment.
    /// </summary>
    public void Initialize(TestHealthComponent health, string displayName, Team team, Rigidbody body)
    {
        this.targetHealth = health;
        this.targetTransform = health.transform;
        this.targetRigidbody = body;
        
        if (this.nameText)
		{
			this.nameText.text = displayName;
			this.nameText.color = TeamUtility.GetTeamColor(team);
		}
        
        this.ApplyTeamColor(team);
        this.Subscribe();

        // Prime the health bar with initial values to avoid showing full health before first event.
        if(this.targetHealth.CurrentShield > 0)
		{
            this.UpdateShield(this.targetHealth.CurrentShield, this.targetHealth.MaxShield);
		}
		else
		{
            UpdateSegments(this.shieldSegments, null, 0);
		}
        
        this.UpdateHP(this.targetHealth.CurrentHP, this.targetHealth.MaxHP);
        this.lastDistanceText = string.Empty;
        this.lastVelocityText = string.Empty;

        this.IsInUse = true;
        this.SetMarkerAlpha(1.0f);
    }

    /// <summary>
    /// Performs per-frame visibility, positioning, and distance calculations before state evaluation.
    /// </summary>
	public void PrepareForUpdate (Camera playerCamera)
	{
	  if (!this.IsInUse || !this.targetTransform || !playerCamera)
	  {
	    return;
	  }
	
	  Vector3 cameraPos = playerCamera.transform.position;
	  Vector3 toTarget = (this.targetTransform.position - cameraPos);
	  
	  this.currentDistance = toTarget.magnitude;
	
	  if (this.currentDistance <= Mathf.Epsilon || this.currentDistance > this.maxDistance)
	  {
	    this.IsVisible = false;
	    this.SetMarkerAlpha(0.0f);
	    return;
	  }
	
	  Vector3 screenPos = playerCamera.WorldToScreenPoint(this.targetTransform.position);
	
	  if (screenPos.z <= 0.0f)
	  {
	    this.IsVisible = false;
    	this.SetMarkerAlpha(0.0f);
	    return;
	  }
	
	  RectTransformUtility.ScreenPointToLocalPointInRectangle(this.canvasRect, screenPos, playerCamera, out Vector2 canvasPos);
	
	  this.markerTransform.localPosition = new Vector3(canvasPos.x, canvasPos.y, -this.currentDistance * this.zSortFactor);
	
	  // Compute raw angle first
	  Vector3 dirToTarget = toTarget.normalized;
	  float rawForwardAngle = Vector3.Angle(playerCamera.transform.forward, dirToTarget);
	  
	  // Seed the filter on first real reading to prevent massive initial swing
	  if (!this.angleInitialized)
	  {
	      this.FilteredAngle = rawForwardAngle;
	      this.angleInitialized = true;
	  }
	  else
	  {
	      this.FilteredAngle = Mathf.Lerp(
	          this.FilteredAngle,
	          rawForwardAngle,
	          this.angleLerpSpeed * Time.deltaTime);
	  }
	
	  this.IsWithinViewCone = this.FilteredAngle <= this.focusAngle;
	  this.IsVisible = true;
	
	  int quantizedDistance = MeasurementPrecisionUtility.Quantize((int)this.currentDistance);

	  if (quantizedDistance != this.lastQuantizedDistance)
	  {
	    this.lastQuantizedDistance = quantizedDistance;
	    this.UpdateDistanceText(quantizedDistance);
	  }

	  this.UpdateVelocityText();
	  this.UpdateScale(this.currentDistance);
	
	  float fadeAlpha = 1.0f - Mathf.InverseLerp(this.fadeOutThreshold, this.maxDistance, this.currentDistance);
	  this.SetMarkerAlpha(fadeAlpha);
	}

    /// <summary>
    /// Updates focus timers and evaluates marker visual state (hollow, solid, or detail).
    /// </summary>
    public void ApplyState(bool anotherIsFocusTarget, bool isFocusTarget)
	{
	    if (!this.IsInUse)
	    {
	        return;
	    }
	
	    this.UpdateFocusTimers(isFocusTarget);
	    MarkerVisualState state = this.DetermineState(anotherIsFocusTarget, isFocusTarget);
	    this.UpdateVisualState(state, Time.deltaTime * this.stateLerpSpeed);
	}
    #endregion


    #region -> CLEANUP ***

    /// <summary>
    /// Unsubscribes from health events and deactivates this marker when the target is destroyed.
    /// </summary>
    public void Cleanup()
    {
        this.Unsubscribe();
        this.ResetState();
        this.SetMarkerAlpha(0.0f);
    }
    #endregion


    #region -> HEALTH DISPLAY ***
    /// <summary>
    /// Subscribes to the target’s health events for dynamic bar updates.
    /// </summary>
    private void Subscribe()
    {
        if (!this.targetHealth)
        {
            return;
        }

        this.targetHealth.CurrentHPChanged += this.HandleCurrentHPChanged;
        this.targetHealth.MaxHPChanged += this.HandleMaxHPChanged;
        this.targetHealth.CurrentShieldChanged += this.HandleCurrentShieldChanged;
        this.targetHealth.MaxShieldChanged += this.HandleMaxShieldChanged;
        this.targetHealth.OnDeath += this.Cleanup;
    }

    /// <summary>
    /// Removes health event subscriptions for this HUD marker.
    /// </summary>
    private void Unsubscribe()
    {
        if (!this.targetHealth)
        {
            return;
        }

        this.targetHealth.CurrentHPChanged -= this.HandleCurrentHPChanged;
        this.targetHealth.MaxHPChanged -= this.HandleMaxHPChanged;
        this.targetHealth.CurrentShieldChanged -= this.HandleCurrentShieldChanged;
        this.targetHealth.MaxShieldChanged -= this.HandleMaxShieldChanged;
        this.targetHealth.OnDeath -= this.Cleanup;
    }

    private void HandleCurrentHPChanged(int a, int newValue)
		=> this.UpdateHP(newValue, this.targetHealth.MaxHP);

    private void HandleMaxHPChanged(int a, int newValue)
		=> this.UpdateHP(this.targetHealth.CurrentHP, newValue);

    private void HandleCurrentShieldChanged(int a, int newValue)
		=> this.UpdateShield(newValue, this.targetHealth.MaxShield);

    private void HandleMaxShieldChanged(int a, int newValue)
		=> this.UpdateShield(this.targetHealth.CurrentShield, newValue);

    /// <summary>
    /// Updates the HP segmented bar fill amounts based on current and max health.
    /// </summary>
    private void UpdateHP(int current, int max)
    {
        if (max != this.cachedMaxHP)
        {
            this.cachedMaxHP = max;
            RecalculateSegmentThresholds(this.hpSegments, max, ref this.hpSegmentThresholds);
        }
        UpdateSegments(this.hpSegments, this.hpSegmentThresholds, current);
    }

    /// <summary>
    /// Updates the shield segmented bar fill amounts based on current and max shield values.
    /// </summary>
    private void UpdateShield(int current, int max)
    {
        if (max != this.cachedMaxShield)
        {
            this.cachedMaxShield = max;
            RecalculateSegmentThresholds(this.shieldSegments, max, ref this.shieldSegmentThresholds);
        }
        UpdateSegments(this.shieldSegments, this.shieldSegmentThresholds, current);
    }

    /// <summary>
    /// Calculates cumulative thresholds for each bar segment given a maximum value.
    /// </summary>
    private static void RecalculateSegmentThresholds(Image[] segments, int max, ref float[] thresholds)
    {
        if (segments == null || segments.Length == 0 || max <= 0)
        {
            thresholds = null;
            return;
        }

        if (thresholds == null || thresholds.Length != segments.Length)
		{
			thresholds = new float[segments.Length];
		}
        
        float step = (float)max / segments.Length;
        float cumulative = step;

        for (int i = 0; i < segments.Length; i++)
        {
            thresholds[i] = cumulative;
            cumulative += step;
        }
    }

    /// <summary>
    /// Sets the fill amounts of each bar segment based on its current value.
    /// </summary>
    private static void UpdateSegments(Image[] segments, float[] thresholds, int current)
    {
        if (segments == null || thresholds == null || thresholds.Length != segments.Length)
        {
			if(segments == null)
			{
				return;
			}
			
			foreach(Image image in segments)
			{
				if(image)
				{
					image.fillAmount = 0.0f;
				}
			}
			
			return;
        }

        float lastThreshold = 0.0f;

        for (int i = 0; i < segments.Length; i++)
        {
			Image image = segments[i];
			
			if(!image)
			{
				continue;
			}
			
            float threshold = thresholds[i];
            float segmentRange = threshold - lastThreshold;
            float segmentValue = Mathf.Clamp(current - lastThreshold, 0.0f, segmentRange);
            
			float fillAmount;
			
			if(segmentRange <= Mathf.Epsilon)
			{
				fillAmount = 0.0f;
			}
			else
			{
				fillAmount = (segmentValue / segmentRange);
			}

            image.fillAmount = fillAmount;
            lastThreshold = threshold;
        }
    }
    #endregion


    #region -> UI UPDATE ***
    /// <summary>
    /// Updates the distance text to show whole meters with a trailing "m".
    /// </summary>
    private void UpdateDistanceText(int quantizedDistance)
    {
        if (!this.distanceText)
        {
            return;
        }

        string distanceTextString = string.Format($"{quantizedDistance}m");

        if (distanceTextString == this.lastDistanceText)
        {
            return;
        }

        this.distanceText.SetText(distanceTextString);
        this.lastDistanceText = distanceTextString;
    }

    /// <summary>
    /// Displays the quantized velocity text in m/s to the nearest int.
    /// </summary>
    private void UpdateVelocityText()
    {
        if (!this.velocityText || !this.targetRigidbody)
        {
            return;
        }

        float meters_per_second = this.targetRigidbody.linearVelocity.magnitude * DisplaySpeedMultiplier;
        int quantized = MeasurementPrecisionUtility.Quantize((int)meters_per_second);

        if (quantized == this.lastQuantizedVelocity)
        {
            return;
        }

        this.lastQuantizedVelocity = quantized;

        string velocityTextString = quantized > 0 ? string.Format($"{quantized} m/s") : "Stationary";

        if (velocityTextString == this.lastVelocityText)
        {
            return;
        }

        this.velocityText.SetText(velocityTextString);
        this.lastVelocityText = velocityTextString;
    }

    /// <summary>
    /// Adjusts marker scale based on distance within the visible range.
    /// </summary>
    private void UpdateScale(float distance)
    {
        float t = Mathf.Min(distance, this.maxHollowDistance) / this.maxHollowDistance;
        float rawScale = this.markerScaleRange.LerpClamped(t);
        float scale = this.HasDetailState && rawScale < this.minDetailScale ? this.minDetailScale : rawScale;

        Vector3 currentScale = this.markerTransform.localScale;
        Vector3 targetScale = Vector3.one * scale;

        if (Mathf.Abs(currentScale.x - targetScale.x) < this.updateThreshold)
        {
            return;
        }

        this.markerTransform.localScale = Vector3.Lerp(currentScale, targetScale, Time.deltaTime * this.scaleLerpSpeed);
    }
    #endregion


    #region -> DISPLAY UPDATE ***
    /// <summary>
    /// Smoothly transitions this marker’s visual representation between solid, hollow, and detail states.
    /// </summary>
    private void UpdateVisualState(TestHUDMarker.MarkerVisualState state, float delta)
    {
        switch (state)
        {
            case TestHUDMarker.MarkerVisualState.Solid:
                if (this.solidGroup.alpha < 1.0f)
					this.solidGroup.alpha = Mathf.MoveTowards(this.solidGroup.alpha, 1.0f, delta);
				
                if (this.hollowGroup.alpha > 0.0f)
					this.hollowGroup.alpha = Mathf.MoveTowards(this.hollowGroup.alpha, 0.0f, delta);
                
				if (this.detailGroup.alpha > 0.0f)
					this.detailGroup.alpha = Mathf.MoveTowards(this.detailGroup.alpha, 0.0f, delta);
                
                break;

            case TestHUDMarker.MarkerVisualState.Hollow:
                if (this.hollowGroup.alpha < 1.0f)
					this.hollowGroup.alpha = Mathf.MoveTowards(this.hollowGroup.alpha, 1.0f, delta);
                
				if (this.solidGroup.alpha > 0.0f)
					this.solidGroup.alpha = Mathf.MoveTowards(this.solidGroup.alpha, 0.0f, delta);
				
                if (this.detailGroup.alpha > 0.0f)
					this.detailGroup.alpha = Mathf.MoveTowards(this.detailGroup.alpha, 0.0f, delta);
                
                break;

            case TestHUDMarker.MarkerVisualState.Detail:
                if (this.detailGroup.alpha < 1.0f)
					this.detailGroup.alpha = Mathf.MoveTowards(this.detailGroup.alpha, 1.0f, delta);
                
				if (this.solidGroup.alpha > 0.0f)
					this.solidGroup.alpha = Mathf.MoveTowards(this.solidGroup.alpha, 0.0f, delta);
                
				if (this.hollowGroup.alpha > 0.0f)
					this.hollowGroup.alpha = Mathf.MoveTowards(this.hollowGroup.alpha, 0.0f, delta);
				
                break;
        }
    }

    /// <summary>
    /// Maintains a smoothed focus state across frames with configurable enter/exit debounce timing.
    /// </summary>
    private void UpdateFocusTimers(bool isFocusTarget)
    {
        float delta = Time.deltaTime;

        if (isFocusTarget)
        {
            this.focusExitTimer = 0.0f;
            this.focusEnterTimer += delta;

            if (this.focusEnterTimer >= this.focusEnterDelay)
            {
                this.focusLocked = true;
            }
        }
        else
        {
            this.focusEnterTimer = 0.0f;

            if (this.focusLocked && Mathf.Approximately(this.focusExitTimer, 0.0f))
                this.lastDefocusTime = Time.time;

            if (this.focusLocked)
            {
                this.focusEnterTimer = 0.0f;
                this.focusExitTimer += delta;

                if (this.focusExitTimer >= this.focusExitDelay)
                {
                    this.focusLocked = false;
                }
            }
        }

        // keep updating the “last time we were in detail” clock
        if (this.focusLocked)
		{
			this.lastFocusTime = Time.time;
		}
    }

    /// <summary>
    /// Sets the marker alpha, ensuring it remains 0 when not in use.
    /// </summary>
    private void SetMarkerAlpha(float alpha)
    {
        if(!this.IsInUse)
	    {
	        this.canvasGroup.alpha = 0.0f;
	        return;
	    }
	
	    if (Mathf.Abs(this.canvasGroup.alpha - alpha) < this.updateThreshold)
	    {
	        this.canvasGroup.alpha = alpha;
	        return;
	    }
	
	    this.canvasGroup.alpha = Mathf.Lerp(this.canvasGroup.alpha, alpha, Time.deltaTime * this.scaleLerpSpeed);
    }
    #endregion


    #region -> HELPERS ***
    /// <summary>
    /// Applies a team color to all relevant UI text and marker elements.
    /// </summary>
    private void ApplyTeamColor(Team team)
    {
        Color teamColor = TeamUtility.GetTeamColor(team);

        if (this.distanceText)
		{
			this.distanceText.color = teamColor;
		}

        if(this.velocityText)
		{
			this.velocityText.color = teamColor;
		}

        if (this.solidDiamondMarkerImage)
		{
			this.solidDiamondMarkerImage.color = teamColor;
		}

        if (this.hollowDiamondMarkerImage)
		{
			this.hollowDiamondMarkerImage.color = teamColor;
		}
    }

    /// <summary>
    /// Resets all CanvasGroup alphas to zero.
    /// </summary>
    private void ResetCanvasGroups()
    {
        if (this.solidGroup)
		{
			this.solidGroup.alpha = 0.0f;
		}

        if (this.hollowGroup)
		{
			this.hollowGroup.alpha = 0.0f;
		}

        if (this.detailGroup)
		{
			this.detailGroup.alpha = 0.0f;
		}
    }
    #endregion
}
