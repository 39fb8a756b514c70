/*
 * Keeps one banner tab at a time highlighted with its panel shown, driven by left/right input
 * actions or direct calls, and glides a camera to a pose for that tab. Navigate and SetActiveTab
 * both clear the tab at currentIndex before changing the index. Only SetActiveTab starts a camera
 * move, and it keeps the coroutine in cameraMoveRoutine so a later call can stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class BannerNavigator : MonoBehaviour
{
	[Header("Navigation Input")]
	[SerializeField] private InputActionReference navLeft;
	[SerializeField] private InputActionReference navRight;

	[Header("Banner Tabs")]
	[SerializeField] private List<BannerTab> tabs;

	[Header("Camera Transition")]
	[SerializeField] private Camera targetCamera;
	[SerializeField] private Transform launchCameraTarget;
	[SerializeField] private Transform hangarCameraTarget;
	[SerializeField] private Transform armoryCameraTarget;
	[SerializeField] private float launchFOV;
	[SerializeField] private float hangarFOV;
	[SerializeField] private float armoryFOV;
	[SerializeField] private float cameraMoveDuration = 1f;

	/// <summary>
	/// Starts at 0, so enabling the component shows the first tab.
	/// </summary>
	private int currentIndex;
	private Coroutine cameraMoveRoutine;

	/// <summary>
	/// With no tabs, the actions are never enabled or subscribed, so navigation input does nothing.
	/// </summary>
	private void OnEnable()
	{
		if (!HasTabs)
			return;

		if (navLeft)
		{
			navLeft.action.Enable();
			navLeft.action.performed += OnNavLeft;
		}

		if (navRight)
		{
			navRight.action.Enable();
			navRight.action.performed += OnNavRight;
		}

		this.HighlightCurrent();
	}

	private void OnDisable()
	{
		if (navLeft)
		{
			navLeft.action.performed -= OnNavLeft;
			navLeft.action.Disable();
		}

		if (navRight)
		{
			navRight.action.performed -= OnNavRight;
			navRight.action.Disable();
		}
	}

	private bool HasTabs => tabs != null && tabs.Count > 0;

	private void OnNavLeft(InputAction.CallbackContext ctx) => Navigate(-1);
	private void OnNavRight(InputAction.CallbackContext ctx) => Navigate(1);

	// Move selection to the neighbouring tab (wrapping around), hiding the old panel and showing the new one.
	private void Navigate(int direction)
	{
		if (!this.HasTabs)
			return;

		tabs[currentIndex].SetHighlight(false);
		tabs[currentIndex].TogglePanel(false);

		// Adding tabs.Count keeps the value non-negative before the modulo: with 4 tabs at index 0
		// and direction -1, (0 - 1 + 4) % 4 = 3, which wraps to the last tab.
		currentIndex = (currentIndex + direction + tabs.Count) % tabs.Count;

		this.HighlightCurrent();
	}

	// Jump straight to a specific tab by index (e.g. when clicked from the UI), animating the camera to match.
	public void SetActiveTab(int index)
	{
		if (!this.HasTabs || index < 0 || index >= tabs.Count)
			return;

		tabs[currentIndex].SetHighlight(false);
		tabs[currentIndex].TogglePanel(false);

		currentIndex = index;

		tabs[currentIndex].SetHighlight(true);
		tabs[currentIndex].TogglePanel(true);

		// Stopping the running move first keeps two coroutines from writing to the camera at once.
		// The new move starts from wherever the camera is now.
		if (cameraMoveRoutine != null)
			StopCoroutine(cameraMoveRoutine);

		this.TryStartCameraMove(index);
	}

	public void SetActiveTab(BannerTab tab)
	{
		if (!this.HasTabs)
			return;

		// IndexOf gives -1 for a tab that is not in the list, and the check below ignores it.
		int index = tabs.IndexOf(tab);

		if (index >= 0)
			this.SetActiveTab(index);
	}

	private void HighlightCurrent()
	{
		if (!this.HasTabs)
			return;

		tabs[currentIndex].SetHighlight(true);
		tabs[currentIndex].TogglePanel(true);
	}

	// Kick off a camera move for the given tab index, if that tab has a matching target configured.
	private void TryStartCameraMove(int index)
	{
		if (!targetCamera)
			return;

		// Only indices 0, 1 and 3 have targets; index 2 or any other index leaves the camera where
		// it is.
		switch (index)
		{
			case 0:
				if (launchCameraTarget)
					cameraMoveRoutine = StartCoroutine(this.MoveCameraTo(launchCameraTarget, launchFOV));
				break;
			case 1:
				if (hangarCameraTarget)
					cameraMoveRoutine = StartCoroutine(this.MoveCameraTo(hangarCameraTarget, hangarFOV));
				break;
			case 3:
				if (armoryCameraTarget)
					cameraMoveRoutine = StartCoroutine(this.MoveCameraTo(armoryCameraTarget, armoryFOV));
				break;
		}
	}

	private IEnumerator MoveCameraTo(Transform target, float endFOV)
	{
		if (!targetCamera || !target)
		{
			cameraMoveRoutine = null;
			yield break;
		}

		// The start pose and FOV are captured once, so the interpolation runs between fixed
		// endpoints.
		targetCamera.transform.GetPositionAndRotation(out Vector3 startPosition, out Quaternion startRotation);

		float startFOV = targetCamera.fieldOfView;

		target.GetPositionAndRotation(out Vector3 endPosition, out Quaternion endRotation);

		float timer = 0f;

		while (timer < cameraMoveDuration)
		{
			// This uses scaled Time.deltaTime, so with Time.timeScale at 0 the timer never
			// advances and the move stalls.
			timer += Time.deltaTime;
			// Clamping holds t at 1 on the frame that overshoots. Smoothstep maps t = 0.25 to
			// 0.15625 and t = 0.5 to 0.5.
			float t = Mathf.Clamp01(timer / cameraMoveDuration);

			// Smoothstep the same 0..1 progress onto position, rotation, and FOV so all three arrive together.
			float easedT = t * t * (3f - 2f * t);

			targetCamera.transform.SetPositionAndRotation(
				Vector3.Lerp(startPosition, endPosition, easedT),
				Quaternion.Slerp(startRotation, endRotation, easedT));
			targetCamera.fieldOfView = Mathf.Lerp(startFOV, endFOV, easedT);

			yield return null;
		}

		// The final snap sets the exact target, and also covers a cameraMoveDuration of zero or
		// less, where the loop never runs.
		targetCamera.transform.SetPositionAndRotation(endPosition, endRotation);
		targetCamera.fieldOfView = endFOV;

		cameraMoveRoutine = null;
	}
}
