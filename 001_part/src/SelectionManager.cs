/*
 * Drives a plane-selection menu with a home view and a hangar view, each a pair of canvas groups
 * that are shown or hidden together. InputManager events, the hub buttons and the thumbnail scroll
 * strip feed handlers that switch views, cycle between planes, commit a selection, or pass drag,
 * pinch and scroll gestures to the camera controller. Every view change starts a short input lock,
 * and the handlers check it before acting. Plane switches go through CycleToIndex, with a fade, or
 * JumpToIndex, with a snap. Both refresh the stat bars, thumbnails and select button from
 * selectedPlaneIndex, while selectedPlaneData and SelectionCache hold the committed choice.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class SelectionManager : MonoBehaviour
{
	/// <summary>
	/// Planes at indices below this count are playable; IsPlanePlayable compares against it. With
	/// 2, only indices 0 and 1 can be selected, and every other index shows the under-development
	/// panel.
	/// </summary>
	[SerializeField] [Range(0, 16)] private int playablePlaneCount = 2;

	/// <summary>
	/// The duration of the scene transition.
	/// </summary>
	[SerializeField] private float transitionDuration = 0.75f;

	/// <summary>
	/// The GameEvents for triggering audio actions.
	/// </summary>
	[Header("Audio Events")]
	[SerializeField] private GameEvent clickEvent;
	[SerializeField] private GameEvent swishEvent;

	/// <summary>
	/// The UI objects for the different modes.
	/// </summary>
	[Header("UI Groups")]
	[SerializeField] private CanvasGroup homeUIObjects;
	[SerializeField] private CanvasGroup homeHeader;
	[SerializeField] private CanvasGroup hangarUIObjects;
	[SerializeField] private CanvasGroup hangarHeader;

	/// <summary>
	/// The buttons to switch between home and hangar views.
	/// </summary>
	[Header("Hub Buttons")]
	[SerializeField] private Button homeButton;
	[SerializeField] private Button hangarButton;

	/// <summary>
	/// The stat ranges added for each different type of plane.
	/// </summary>
	[Header("Planes")]
	[SerializeField] private PlaneStatsHandler[] planes;
	/// <summary>
	/// Index of the plane currently shown. It can differ from the committed selectedPlaneData while
	/// the user browses in the hangar.
	/// </summary>
	[SerializeField] private int selectedPlaneIndex;
	/// <summary>
	/// Plane last committed by Select or restored from SelectionCache in Start. GoToHome snaps back
	/// to it.
	/// </summary>
	[SerializeField] private PlaneData selectedPlaneData;

	/// <summary>
	/// The camera controller for camera movements. 
	/// </summary>
	[Header("Camera")]
	[SerializeField] private SelectionCameraController cameraController;

	/// <summary>
	/// The UI elements for the selection panel.
	/// </summary>
	[Header("Plane Selection Scroll")]
	[SerializeField] private ScrollRect selectionScrollRect;
	[SerializeField] private PlaneSelectionThumbnail[] thumbnails;
	[SerializeField] private Sprite defaultSprite;
	[SerializeField] private Sprite selectedSprite;
	[SerializeField] private Image selectButtonImage;
	[SerializeField] private Sprite defaultSelectButtonSprite;
	[SerializeField] private Sprite selectedSelectButtonSprite;
	[SerializeField] private TMP_Text selectButtonText;
	/// <summary>
	/// Shown only for playable planes; UpdateAvailabilityUI toggles it opposite to
	/// underDevelopmentPanel.
	/// </summary>
	[SerializeField] private GameObject selectButtonObject;

	/// <summary>
	/// The UI elements for the plane hangar panel.
	/// </summary>
	[SerializeField] private TMP_Text modelText;
	[SerializeField] private TMP_Text nameText;
	[SerializeField] private PlaneAbilityPanelController abilityPanelController;

	/// <summary>
	/// The UI elements for the acceleration UI.
	/// </summary>
	[Header("Stat - Acceleration")]
	[SerializeField] private TMP_Text acceleration;
	[SerializeField] private Image accelerationFill;

	/// <summary>
	/// The UI elements for the speed UI.
	/// </summary>
	[Header("Stat - Top Speed")]
	[SerializeField] private TMP_Text topSpeed;
	[SerializeField] private Image topSpeedFill;

	/// <summary>
	/// The UI elements for the handling UI.
	/// </summary>
	[Header("Stat - Handling")]
	[SerializeField] private TMP_Text handling;
	[SerializeField] private Image handlingFill;

	/// <summary>
	/// The UI elements for the resonance UI.
	/// </summary>
	[Header("Stat - Resonance")]
	[SerializeField] private TMP_Text resonance;
	[SerializeField] private Image resonanceFill;

	/// <summary>
	/// The UI elements for the availability states of planes.
	/// </summary>
	[Header("Availability UI")]
	[SerializeField] private GameObject underDevelopmentPanel;

	/// <summary>
	/// The colors for different stats in the UI. 
	/// </summary>
	[Header("Stats Panel")]
	[SerializeField] private MinMaxColor scoreColor
		= new MinMaxColor(Color.red, Color.green);

	/// <summary>
	/// The range values for the acceleration stats.
	/// </summary>
	[Header("Stat Ranges (Acceleration)")]
	[SerializeField] private MinMaxFloat accelerationRange = new MinMaxFloat(10f, 80f);
	[SerializeField] private MinMaxFloat decelerationRange = new MinMaxFloat(10f, 80f);
	/// <summary>
	/// These three ranges go to PlaneStatScoreUtility.CalculateAcceleration together to produce the
	/// single acceleration score.
	/// </summary>
	[SerializeField] private MinMaxFloat accelLimitRange = new MinMaxFloat(20f, 200f);

	/// <summary>
	/// The range values for the handling stats.
	/// </summary>
	[Header("Stat Ranges (Handling)")]
	[SerializeField] private MinMaxFloat axisAccelRange = new MinMaxFloat(10f, 200f);
	[SerializeField] private MinMaxFloat inertiaRange = new MinMaxFloat(0.1f, 5f);
	[SerializeField] private MinMaxFloat lateralForceRange = new MinMaxFloat(0.5f, 3f);
	[SerializeField] private MinMaxFloat quickTurnRange = new MinMaxFloat(1f, 4f);
	[SerializeField] private MinMaxFloat autoLevelRange = new MinMaxFloat(0.5f, 5f);
	[SerializeField] private MinMaxFloat barrelRollRange = new MinMaxFloat(0.5f, 5f);

	/// <summary>
	/// The range values for the resonance stats.
	/// </summary>
	[Header("Stat Ranges (Resonance)")]
	[SerializeField] private MinMaxFloat rechargeRange = new MinMaxFloat(1f, 20f);
	[SerializeField] private MinMaxFloat drainRange = new MinMaxFloat(0.02f, 1f);
	[SerializeField] private MinMaxFloat rechargeDelayRange = new MinMaxFloat(0.5f, 10f);
	[SerializeField] private MinMaxFloat transitionRange = new MinMaxFloat(0.5f, 10f);
	/// <summary>
	/// Together with rechargeRange, drainRange, rechargeDelayRange and transitionRange, passed to
	/// CalculateResonance in UpdateUI.
	/// </summary>
	[SerializeField] private MinMaxFloat boostMultRange = new MinMaxFloat(1.05f, 1.6f);

	/// <summary>
	/// The distance in inches a user must swipe in order to navigate to the next plane. 
	/// </summary>
	[Header("Gestures")]
	[SerializeField][Range(0.1f, 2f)] private float planeSwipeThresholdInches = 0.25f;
	/// <summary>
	/// Seconds a pointer must stay down before TrackPointerHold switches it from a possible swipe
	/// into a camera drag.
	/// </summary>
	[SerializeField][Range(0.1f, 1f)] private float holdTimeDragThreshold = 0.3f;

	/// <summary>
	/// The time input stays locked after switching between menu views.
	/// </summary>
	[Header("Input Lock")]
	[SerializeField][Range(0f, 0.5f)] private float menuInputLockDuration = 0.1f;

	/// <summary>
	/// The runtime status of the pointer and fingers in the selection menu.
	/// </summary>
	private Vector2 pointerDownPosition = Vector2.zero;
	/// <summary>
	/// Both finger flags true means a two-finger gesture; the pointer handlers and the pinch loop
	/// read them.
	/// </summary>
	private bool finger1Active = false;
	private bool finger2Active = false;
	private bool isCycling = false;
	private bool isPointerHeld = false;
	/// <summary>
	/// Counts up in TrackPointerHold from each pointer-down and is compared with
	/// holdTimeDragThreshold.
	/// </summary>
	private float pointerHoldTimer = 0f;
	private bool isDraggingCamera = false;
	private bool isPinching = false;

	/// <summary>
	/// The coroutines used for scrolling and cycling between planes.
	/// </summary>
	private Coroutine smoothScroll;
	private Coroutine cycleRoutine;
	private Coroutine pinchRoutine;
	private Coroutine pointerHoldRoutine;
	/// <summary>
	/// Set when the thumbnail strip moves under the user's hand, so the next pointer-up is consumed
	/// and not read as a swipe.
	/// </summary>
	private bool isScrollDragging = false;
	/// <summary>
	/// While true, the input and view-switching handlers return early.
	/// MenuTransitionInputLockRoutine owns it.
	/// </summary>
	private bool isInputLocked = false;
	private Coroutine menuInputLockRoutine;

	/// <summary>
	/// Guards LogMissingRefsOnce so missing references are reported a single time.
	/// </summary>
	private bool hasLoggedMissingRefs = false;

	private void Awake()
	{
		// With vSyncCount 0, Unity does not wait for vertical sync. With targetFrameRate -1, it
		// runs at the platform default rate.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = -1;

		// Button listeners are tied to the object's lifetime and removed in OnDestroy, unlike the
		// input events, which follow enable and disable.
		if (hangarButton)
			hangarButton.onClick.AddListener(GoToHangar);
		if (homeButton)
			homeButton.onClick.AddListener(GoToHome);
	}

	private void OnDestroy()
	{
		if (hangarButton)
			hangarButton.onClick.RemoveListener(GoToHangar);
		if (homeButton)
			homeButton.onClick.RemoveListener(GoToHome);
	}

	private void OnEnable()
	{
		// Subscriptions are made on enable and mirrored one for one in OnDisable, so a disabled
		// menu receives no input callbacks.
		InputManager input = InputManager.Instance;

		input.OnPlaneSelectionCycleLeftStart += HandleCycleLeftStart;
		input.OnPlaneSelectionCycleRightStart += HandleCycleRightStart;
		input.OnPlaneSelectionSelect += Select;
		input.OnPlaneSelectionInfoToggle += ToggleInfo;
		input.OnPlaneSelectionHangarMove += GoToHangar;
		input.OnPlaneSelectionGoBack += GoToHome;
		input.OnPlaneSelectionPointerDown += HandlePointerDown;
		input.OnPlaneSelectionPointerUp += HandlePointerUp;
		input.OnPlaneSelectionFinger1Start += HandleFinger1Start;
		input.OnPlaneSelectionFinger1End += HandleFinger1End;
		input.OnPlaneSelectionFinger2Start += HandleFinger2Start;
		input.OnPlaneSelectionFinger2End += HandleFinger2End;
		input.OnPlaneSelectionScroll += HandleScrollZoom;

		if (selectionScrollRect)
		{ 
			selectionScrollRect.onValueChanged.AddListener(OnScrollChanged);
		}

		input.EnablePlaneSelectionMap();
		// Clears any gesture state left from before the object was disabled.
		ResetInteractionState();
	}

	private void OnDisable()
	{
		InputManager input = InputManager.Instance;

		input.OnPlaneSelectionCycleLeftStart -= HandleCycleLeftStart;
		input.OnPlaneSelectionCycleRightStart -= HandleCycleRightStart;
		input.OnPlaneSelectionSelect -= Select;
		input.OnPlaneSelectionInfoToggle -= ToggleInfo;
		input.OnPlaneSelectionHangarMove -= GoToHangar;
		input.OnPlaneSelectionGoBack -= GoToHome;
		input.OnPlaneSelectionPointerDown -= HandlePointerDown;
		input.OnPlaneSelectionPointerUp -= HandlePointerUp;
		input.OnPlaneSelectionFinger1Start -= HandleFinger1Start;
		input.OnPlaneSelectionFinger1End -= HandleFinger1End;
		input.OnPlaneSelectionFinger2Start -= HandleFinger2Start;
		input.OnPlaneSelectionFinger2End -= HandleFinger2End;
		input.OnPlaneSelectionScroll -= HandleScrollZoom;

		if (selectionScrollRect) selectionScrollRect.onValueChanged.RemoveListener(OnScrollChanged);
		ResetInteractionState();
		// Stops the lock, cycle, scroll and gesture coroutines together. The lock flag and its
		// handle are then cleared by hand, because the coroutine's own cleanup will not run.
		StopAllCoroutines();
		isInputLocked = false;
		menuInputLockRoutine = null;
		smoothScroll = null;
	}

	private void Start()
	{
		LogMissingRefsOnce();

		// Without planes, setup stops here and no view is shown.
		if (planes == null || planes.Length == 0)
		{
			Debug.LogError("[SelectionManager] No planes assigned.");
			return;
		}

		Transform[] planeTransforms = new Transform[planes.Length];

		for (int i = 0; i < planes.Length; i++)
			planeTransforms[i] = planes[i].transform;

		// Restores a previously committed plane by matching its PlaneData. If the cache is empty
		// or matches no plane, index 0 is used.
		PlaneData cached = SelectionCache.SelectedPlaneData;
		int selectedIndex = 0;

		if (cached)
		{
			int index = Array.FindIndex(planes, p => p && p.planeData == cached);

			if (index >= 0) selectedIndex = index;
		}

		selectedPlaneIndex = selectedIndex;
		selectedPlaneData = planes[selectedIndex].planeData;
		// Writes the result back, so the cache holds data from this scene's planes even when it
		// fell back to index 0.
		SelectionCache.SelectedPlaneData = selectedPlaneData;

		if (cameraController) cameraController.Initialize(planeTransforms, selectedPlaneIndex);

		if (thumbnails != null && thumbnails.Length > 0)
		{
			for (int i = 0; i < thumbnails.Length; i++)
			{
				PlaneSelectionThumbnail thumbnail = thumbnails[i];

				if (thumbnail) thumbnail.Initialize(i, this, i == selectedIndex);
			}
		}

		// Runs after setup, so the first view shown is home and the UI already reflects the
		// selected plane.
		GoToHome();
	}

	public void GoToHome()
	{
		if (isInputLocked) return;
		// Starting the lock sets isInputLocked at once, because StartCoroutine runs up to the
		// first yield. That is why the JumpToIndex call below passes ignoreInputLock.
		BeginMenuTransitionInputLock();

		// If the user browsed away from the committed plane in the hangar, returning home snaps
		// the camera and UI back to it. Otherwise only the panels are refreshed.
		int cachedIndex = Array.FindIndex(planes, p => p && p.planeData == selectedPlaneData);

		if (cachedIndex >= 0 && cachedIndex != selectedPlaneIndex)
		{
			// showHangarUI is false because the hangar groups are hidden just below anyway.
			JumpToIndex(cachedIndex, false, true);
		}
		else
		{
			UpdateUI();
			UpdateSelectionUI();
			UpdateAvailabilityUI();
		}

		SetCanvasGroupState(homeUIObjects, true);
		SetCanvasGroupState(homeHeader, true);
		SetCanvasGroupState(hangarUIObjects, false);
		SetCanvasGroupState(hangarHeader, false);
	}

	public void GoToHangar()
	{
		if (isInputLocked) return;
		if (clickEvent) clickEvent.RaiseEvent();
		BeginMenuTransitionInputLock();

		SetCanvasGroupState(hangarUIObjects, true);
		SetCanvasGroupState(hangarHeader, true);
		SetCanvasGroupState(homeUIObjects, false);
		SetCanvasGroupState(homeHeader, false);

		UpdateUI();
		UpdateSelectionUI();
        UpdateAvailabilityUI();
	}

	private void HandleCycleLeftStart()
	{
		if (isInputLocked || isCycling || planes.Length == 0) return;
		// Cycling is allowed only when the home view is not fully shown, that is, in the hangar.
		if (Mathf.Approximately(homeUIObjects.alpha, 1f)) return;

		// Wraps below zero. With 3 planes and index 0, (0 - 1 + 3) % 3 gives 2.
		BeginCycle((selectedPlaneIndex - 1 + planes.Length) % planes.Length);
	}
	private void HandleCycleRightStart()
	{
		if (isInputLocked || isCycling || planes.Length == 0) return;
		if (Mathf.Approximately(homeUIObjects.alpha, 1f)) return;

		// Wraps at the end. With 3 planes and index 2, (2 + 1) % 3 gives 0.
		BeginCycle((selectedPlaneIndex + 1) % planes.Length);
	}

	private void BeginCycle(int nextIndex)
	{
		// A new cycle is ignored while the camera is still moving to the previous plane.
		if (cameraController && cameraController.IsTransitioning) return;

		ResetInteractionState();
		if (cycleRoutine != null) StopCoroutine(cycleRoutine);
		cycleRoutine = StartCoroutine(CycleToIndex(nextIndex));
	}

	/// <summary>
	/// Fades the hangar panel out over the first half of transitionDuration, refreshes its contents
	/// once at the midpoint while it is invisible, then fades it back in. The camera moves over the
	/// same duration.
	/// </summary>
	private IEnumerator CycleToIndex(int nextIndex)
	{
		// The index changes at the start, so handlers that run during the fade already see the new
		// plane.
		selectedPlaneIndex = nextIndex;
		isCycling = true;

		if (swishEvent) swishEvent.RaiseEvent();

		bool updated = false;
		float elapsed = 0f;

		if (cameraController)
			cameraController.TransitionToPlane(nextIndex, transitionDuration);

		while (elapsed < transitionDuration)
		{
			elapsed += Time.deltaTime;

			float progress = Mathf.Clamp01(elapsed / transitionDuration);

			if (progress <= 0.5f)
			{
				if (hangarUIObjects)
					hangarUIObjects.alpha = Mathf.Lerp(1f, 0f, progress / 0.5f);
				yield return null;
				continue;
			}

			// The updated flag makes the UI refresh happen once per cycle, on the first frame past
			// the midpoint.
			if (!updated)
			{
				if (hangarUIObjects)
					hangarUIObjects.alpha = 0f;

				UpdateUI();
				UpdateSelectionUI();
				UpdateAvailabilityUI();
				updated = true;
			}

			if (hangarUIObjects)
				hangarUIObjects.alpha = Mathf.Lerp(0f, 1f, (progress - 0.5f) / 0.5f);

			yield return null;
		}

		// Restores full alpha, interactivity and raycasts in case the last frame stopped short of
		// exactly 1.
		SetCanvasGroupState(hangarUIObjects, true);
		SetCanvasGroupState(hangarHeader, true);
		isCycling = false;
		cycleRoutine = null;
	}

	private void ToggleInfo()
	{
		if (isInputLocked) return;
		if (clickEvent) clickEvent.RaiseEvent();

		// Only an alpha of exactly 0 turns the panel back on. Any other alpha, including a partial
		// one from a cycle fade, hides it.
		if (hangarUIObjects)
			hangarUIObjects.alpha = hangarUIObjects.alpha == 0f ? 1f : 0f;
	}

	private void Select()
	{
		if (isInputLocked) return;
		if (clickEvent) clickEvent.RaiseEvent();

		// Commits only from the hangar view, which is when the home group is hidden.
		bool isLocked = homeUIObjects && homeUIObjects.alpha == 0f;
		if (!isLocked) return;

		if (planes == null || planes.Length == 0) return;
		PlaneStatsHandler activePlane = planes[selectedPlaneIndex];

		if (!activePlane || !activePlane.planeData)
		{
			Debug.LogError("[SelectionManager] Selected plane is null or missing PlaneData.");
			return;
		}

		// Playability is checked after the null checks, so non-playable planes can be browsed but
		// never committed.
		if (!IsPlanePlayable(selectedPlaneIndex)) return;

		selectedPlaneData = activePlane.planeData;
		// Committing updates both the field and the cache. GoToHome then finds the plane already
		// showing and just refreshes the UI.
		SelectionCache.SelectedPlaneData = selectedPlaneData;
		UpdateSelectionUI();
		UpdateAvailabilityUI();
		GoToHome();
	}

	private void HandleFinger1Start()
	{
		if (isInputLocked) return;
		finger1Active = true;

		// The second finger to arrive starts the pinch, whichever finger it is.
		if (finger2Active)
			HandleMultiTouchBegan();
	}

	private void HandleFinger1End()
	{
		if (isInputLocked) return;
		finger1Active = false;

		HandleFingerEnded();
	}

	private void HandleFinger2Start()
	{
		if (isInputLocked) return;
		finger2Active = true;

		if (finger1Active) HandleMultiTouchBegan();
	}

	private void HandleFinger2End()
	{
		if (isInputLocked) return;
		finger2Active = false;

		HandleFingerEnded();
	}

	/// <summary>
	/// Turns a single-pointer press into a pinch. It drops the pending swipe origin and hold timer
	/// and ends any camera drag in progress.
	/// </summary>
	private void HandleMultiTouchBegan()
	{
		pointerDownPosition = Vector2.zero;
		isPointerHeld = false;
		StopPointerHoldRoutine();

		if (isDraggingCamera && cameraController) cameraController.EndDrag();
		isDraggingCamera = false;

		StartPinchRoutine();
	}

	/// <summary>
	/// Lifting either finger ends the pinch and any drag. The remaining finger must press again to
	/// start a new gesture.
	/// </summary>
	private void HandleFingerEnded()
	{
		if (finger1Active && finger2Active) return;

		StopPinchRoutine();
		isPointerHeld = false;
		StopPointerHoldRoutine();

		if (isDraggingCamera && cameraController) cameraController.EndDrag();
		isDraggingCamera = false;
	}

	private void HandleScrollZoom(float value)
	{
		if (isInputLocked) return;
		if (cameraController) cameraController.HandleScroll(value);
	}

	/// <summary>
	/// Records where a press starts and begins hold tracking. During a pinch the press is
	/// discarded, so it can never become a swipe.
	/// </summary>
	private void HandlePointerDown(Vector2 pos)
	{
		if (isInputLocked) return;

		if (isPinching || (finger1Active && finger2Active))
		{
			StopPointerHoldRoutine();
			pointerDownPosition = Vector2.zero;
			isPointerHeld = false;
			isDraggingCamera = false;

			return;
		}

		pointerDownPosition = pos;
		isPointerHeld = true;
		isDraggingCamera = false;
		pointerHoldTimer = 0f;
		StopPointerHoldRoutine();
		pointerHoldRoutine = StartCoroutine(TrackPointerHold());
	}

	private void HandlePointerUp(Vector2 pos)
	{
		if (isInputLocked) return;

		// Whether a drag was active is captured before the flags are cleared, because it decides
		// below that this release is not a swipe.
		if (isDraggingCamera && cameraController) cameraController.EndDrag();

		bool isDrag = isDraggingCamera;
		isPointerHeld = false;
		isDraggingCamera = false;
		StopPointerHoldRoutine();
		pointerHoldTimer = 0f;

		// A release that ends a thumbnail-strip scroll is consumed here, so it does not count as a
		// swipe.
		if (isScrollDragging)
		{
			isScrollDragging = false;
			return;
		}

		bool isTransitioning = cameraController
												&& cameraController.IsTransitioning;
		bool isLocked = hangarUIObjects && hangarUIObjects.alpha == 0f;

		// A zero pointerDownPosition means no valid press was recorded, for example after a pinch
		// or a reset.
		if (isPinching
			 || (finger1Active && finger2Active)
			 || isTransitioning
			 || isDrag
			 || isCycling
			 || isLocked
			 || pointerDownPosition == Vector2.zero)
		{
			pointerDownPosition = Vector2.zero;
			return;
		}

		Vector2 delta = pos - pointerDownPosition;
		// Distances are turned into inches, so the threshold holds across screen densities.
		float deltaXInches = DeviceInfo.PixelsToInches(Mathf.Abs(delta.x));
		float deltaYInches = DeviceInfo.PixelsToInches(Mathf.Abs(delta.y));

		// Needs mainly horizontal motion past the threshold. With a threshold of 0.25, a release
		// 0.4 inches right and 0.1 inches up cycles to the next plane, while 0.4 right and 0.5 up
		// does nothing.
		if (deltaXInches < planeSwipeThresholdInches
			 || deltaXInches <= deltaYInches)
			return;

		// A swipe to the right moves to the next index and a swipe to the left to the previous
		// one. Both still go through the cycle guards.
		if (delta.x >= 0f)
			HandleCycleRightStart();
		else
			HandleCycleLeftStart();
	}

	private void OnScrollChanged(Vector2 a)
	{
		// Movement driven by SmoothScrollTo is ignored, so only scrolling by the user marks a
		// scroll drag.
		if (isInputLocked || smoothScroll != null) return;
		isScrollDragging = true;
		ResetInteractionState();
	}

	private void ResetInteractionState()
	{
		pointerDownPosition = Vector2.zero;

		finger1Active = false;
		finger2Active = false;
		isPointerHeld = false;
		isDraggingCamera = false;
		StopPointerHoldRoutine();
		StopPinchRoutine();

		// Calls EndDrag even when no drag was started.
		if (cameraController) cameraController.EndDrag();
	}

	public void JumpToIndex(int index, bool showHangarUI = true, bool ignoreInputLock = false)
	{
		// ignoreInputLock lets GoToHome snap while it holds the lock it has just taken.
		if ((isInputLocked && !ignoreInputLock) || planes.Length == 0) return;

		ResetInteractionState();

		// A running cycle is cancelled so its midpoint refresh and fade cannot overwrite the
		// snapped state.
		if (cycleRoutine != null)
		{
			StopCoroutine(cycleRoutine);
			cycleRoutine = null;
		}

		isCycling = false;
		// Normalises any integer into range. With 3 planes, -1 becomes ((-1 % 3) + 3) % 3 = 2, and
		// 4 becomes 1.
		selectedPlaneIndex = ((index % planes.Length) + planes.Length) % planes.Length;

		if (cameraController) cameraController.SnapToPlane(selectedPlaneIndex);

		UpdateUI();
		UpdateSelectionUI();
		UpdateAvailabilityUI();
		SetCanvasGroupState(hangarUIObjects, showHangarUI);
		SetCanvasGroupState(hangarHeader, showHangarUI);
	}

	private void UpdateUI()
	{
		if (planes == null || planes.Length == 0) return;

		PlaneStatsHandler activePlane = planes[selectedPlaneIndex];

		if (!activePlane || !activePlane.planeData) return;

		float a = PlaneStatScoreUtility
											.CalculateAcceleration(activePlane,
																	accelerationRange,
																	decelerationRange,
																	accelLimitRange);

		// Top speed is scored against a fixed 0 to 60 range, not against an inspector field.
		float ts = PlaneStatScoreUtility
											.CalculateTopSpeed(activePlane,
																new MinMaxFloat(0f, 60f));

		float h = PlaneStatScoreUtility
											.CalculateHandling(activePlane,
																axisAccelRange,
																inertiaRange,
																lateralForceRange,
																quickTurnRange,
																autoLevelRange,
																barrelRollRange);

		float r = PlaneStatScoreUtility
											.CalculateResonance(activePlane,
																rechargeRange,
																drainRange,
																rechargeDelayRange,
																transitionRange,
																boostMultRange,
																barrelRollRange);

		SetStatUI(acceleration, accelerationFill, a);
		SetStatUI(topSpeed, topSpeedFill, ts);
		SetStatUI(handling, handlingFill, h);
		SetStatUI(resonance, resonanceFill, r);

		if (modelText) modelText.text = activePlane.planeData.codename;
		if (nameText) nameText.text = activePlane.planeData.planeName;
		if (abilityPanelController) abilityPanelController.SetPlane(activePlane.planeData);
	}

	/// <summary>
	/// Scores are treated as 0 to 100. A score of 75 shows "75.00", fills the bar to 0.75 and takes
	/// the color of scoreColor at 0.75.
	/// </summary>
	private void SetStatUI(TMP_Text label, Image bar, float score)
	{
		if (label) label.text = score.ToString("0.00");

		float norm = score / 100f;

		if (!bar) return;

		bar.fillAmount = norm;
		bar.color = scoreColor.Lerp01(norm);
	}

	/// <summary>
	/// Marks the shown plane's thumbnail, greys out unplayable ones and flags the committed plane.
	/// It then scrolls the strip so the shown thumbnail is in view.
	/// </summary>
	private void UpdateSelectionUI()
	{
		if (thumbnails == null || thumbnails.Length == 0) return;

		for (int i = 0; i < thumbnails.Length; i++)
		{
			PlaneSelectionThumbnail thumb = thumbnails[i];
			if (!thumb) continue;

			bool available = IsPlanePlayable(i);

			thumb.SetThumbnailSprite(i == selectedPlaneIndex ? selectedSprite
																											 : defaultSprite);
			thumb.SetAvailability(available);

			// Thumbnails can outnumber planes, so each index is bounds-checked before use.
			bool hasPlane = planes != null && planes.Length > 0
												&& i < planes.Length && planes[i];

			if (available && hasPlane)
				thumb.SetSelectedIndicator(planes[i].planeData == selectedPlaneData);
			else
				thumb.SetSelectedIndicator(false);
		}

		if (smoothScroll != null) StopCoroutine(smoothScroll);
		smoothScroll = null;

		if (selectionScrollRect && thumbnails.Length > 1)
			smoothScroll = StartCoroutine(SmoothScrollTo(Mathf.Clamp01((float) selectedPlaneIndex
																											/ (thumbnails.Length - 1))));
	}

	/// <summary>
	/// Eases the strip to the target over a fixed 0.25 seconds. The handle stays set for the whole
	/// run, so OnScrollChanged ignores these moves.
	/// </summary>
	private IEnumerator SmoothScrollTo(float target)
	{
		float elapsed = 0f;

		if (!selectionScrollRect) yield break;

		float start = selectionScrollRect.horizontalNormalizedPosition;

		while (elapsed < 0.25f)
		{
			elapsed += Time.deltaTime;

			float t = Mathf.Clamp01(elapsed / 0.25f);
			selectionScrollRect
				.horizontalNormalizedPosition = Mathf.Lerp(start, target, t);

			yield return null;
		}

		selectionScrollRect.horizontalNormalizedPosition = target;
		// Waits one more frame before clearing the handle, so a value-changed notification caused
		// by the final assignment is still ignored.
		yield return null;
		smoothScroll = null;
	}

	private void StopPointerHoldRoutine()
	{
		if (pointerHoldRoutine == null) return;

		StopCoroutine(pointerHoldRoutine);
		pointerHoldRoutine = null;
	}

	/// <summary>
	/// Runs while the pointer is down. Once the hold passes holdTimeDragThreshold, it starts a
	/// camera drag and feeds the live pointer position every frame. A release before that leaves
	/// the press available as a swipe.
	/// </summary>
	private IEnumerator TrackPointerHold()
	{
		while (isPointerHeld)
		{
			pointerHoldTimer += Time.deltaTime;

			// The timer keeps counting while a pinch or camera transition blocks dragging, so a
			// drag can begin as soon as the block ends.
			if (isPinching || !cameraController || cameraController.IsTransitioning)
			{
				yield return null;
				continue;
			}

			Vector2 pointer = InputManager.Instance.GetPlaneSelectionPointerPosition;

			if (isDraggingCamera)
				cameraController.HandleDrag(pointer);
			else if (pointerHoldTimer >= holdTimeDragThreshold)
			{
				isDraggingCamera = true;
				cameraController.BeginDrag(pointer);
			}

			yield return null;
		}

		pointerHoldRoutine = null;
	}

	private void StartPinchRoutine()
	{
		if (pinchRoutine != null) StopCoroutine(pinchRoutine);
		pinchRoutine = StartCoroutine(HandlePinchZoom());
	}

	private void StopPinchRoutine()
	{
		if (pinchRoutine != null)
		{
			StopCoroutine(pinchRoutine);
			pinchRoutine = null;
		}

		if (isPinching && cameraController) cameraController.EndPinch();
		isPinching = false;
	}

	/// <summary>
	/// Follows the distance between the two fingers while both are down. The first non-zero
	/// distance becomes the pinch baseline, and later frames report changes against it.
	/// </summary>
	private IEnumerator HandlePinchZoom()
	{
		isPinching = true;
		InputManager input = InputManager.Instance;
		bool pinchStarted = false;

		while (finger1Active && finger2Active)
		{
			float distance = Vector2.Distance(input.GetCurrentPlaneSelectionFirstFingerPosition,
																				input.GetCurrentPlaneSelectionSecondFingerPosition);

			if (!pinchStarted)
			{
				// A zero distance gives no usable baseline, so the loop waits for the fingers to
				// separate.
				if (distance <= Mathf.Epsilon)
				{
					yield return null;
					continue;
				}

				if (cameraController)
					cameraController.BeginPinch(distance);

				pinchStarted = true;
			}
			else
			{
				if (cameraController)
					cameraController.HandlePinch(distance);
			}

			yield return null;
		}

		// EndPinch is sent only if BeginPinch was sent, so calls to the camera stay paired.
		if (pinchStarted && cameraController)
			cameraController.EndPinch();

		isPinching = false;
		pinchRoutine = null;
	}

	/// <summary>
	/// Hidden groups also stop taking clicks and raycasts, so an invisible panel cannot block input
	/// to the other view.
	/// </summary>
	private static void SetCanvasGroupState(CanvasGroup group, bool isActive)
	{
		if (!group) return;

		group.alpha = isActive ? 1f : 0f;
		group.interactable = isActive;
		group.blocksRaycasts = isActive;
	}

	private void BeginMenuTransitionInputLock()
	{
		ResetInteractionState();

		if (menuInputLockRoutine != null)
			StopCoroutine(menuInputLockRoutine);

		menuInputLockRoutine = StartCoroutine(MenuTransitionInputLockRoutine());
	}

	/// <summary>
	/// Holds input for menuInputLockDuration seconds of scaled time, then clears gesture state that
	/// built up during the lock before releasing it.
	/// </summary>
	private IEnumerator MenuTransitionInputLockRoutine()
	{
		isInputLocked = true;
		yield return new WaitForSeconds(menuInputLockDuration);

		ResetInteractionState();
		isInputLocked = false;
		menuInputLockRoutine = null;
	}
	
	private void SetSelectButtonState(bool isSelected)
	{
		if (selectButtonImage)
			selectButtonImage.sprite = isSelected ? selectedSelectButtonSprite
																												: defaultSelectButtonSprite;

		if (!selectButtonText) return;

		// The text color changes with the sprite.
		selectButtonText.text = isSelected ? "Selected" : "Select";
		selectButtonText.color = isSelected ? Color.black : Color.white;
	}

	private void UpdateAvailabilityUI()
	{
		bool isPlayable = IsPlanePlayable(selectedPlaneIndex);
		// The button reads "Selected" only when the shown plane is the committed one. Browsing to
		// another plane switches it back to "Select".
		bool matchesSelection = planes != null
			&& planes.Length > 0
			&& selectedPlaneIndex >= 0
			&& selectedPlaneIndex < planes.Length
			&& planes[selectedPlaneIndex]
			&& planes[selectedPlaneIndex].planeData == selectedPlaneData;
		SetSelectButtonState(isPlayable && matchesSelection);

		if (selectButtonObject) selectButtonObject.SetActive(isPlayable);
		if (underDevelopmentPanel) underDevelopmentPanel.SetActive(!isPlayable);
	}

	private bool IsPlanePlayable(int planeIndex)
	{
		// Negative indices and those at or above playablePlaneCount are unplayable, so the
		// out-of-range index checks elsewhere also pass through this rule.
		return planeIndex >= 0 && planeIndex < playablePlaneCount;
	}

	private void LogMissingRefsOnce()
	{
		if (hasLoggedMissingRefs) return;
		hasLoggedMissingRefs = true;

		if (!homeUIObjects || !hangarUIObjects)
			Debug.LogError("[SelectionManager] Missing CanvasGroup references.");
		if (!cameraController)
			Debug.LogError("[SelectionManager] Missing SelectionCameraController reference.");
		if (!abilityPanelController)
			Debug.LogError("[SelectionManager] Missing PlaneAbilityPanelController reference.");
	}
}
