/*
 * Drives a dark overlay with cut-out masks. Each Show method except ShowJoystickFilter first calls
 * Hide, then enables the background and the chosen masks and records which transforms to follow.
 * Every frame, Update moves the enemy mask over its target and the golem mask over the golem by
 * converting world positions to canvas-anchored positions. Hide disables every image, clears the
 * tracked state and turns off the button mask that ShowCustom recorded.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilterDisplayer : MonoBehaviour
{
	public RectTransform uiCanvas;
	public Image background;
	public Image punchReverseMask;
	public Image grabReverseMask;
	public Image golemReverseMask;
	public Image grabEnemyReverseMask;
	public Image punchEnemyReverseMask;
	public Image exploEnemyReverseMask;
	public Image backgroundRoll;
	public Image backgroundJoystick;

	[Header("Config")]
	public Vector3 golemOffset;
	public Vector3 punchEnemyOffset;
	public Vector3 grabEnemyOffset;
	public Vector3 exploEnemyOffset;

	private Transform _currentTarget;
	private Transform _currentGolem;
	private Vector3 _currentOffset;
	private Image _currentReverseMask;
	/// <summary>
	/// This is the button mask passed to ShowCustom. It is remembered so that Hide can disable it
	/// even when it is not one of the named images.
	/// </summary>
	private Image _currentStaticReverseMask;

	private Camera _camera;

	public void Start()
    {
		_camera = Camera.main;
	}

	public void Update()
    {
		// Both a target and a mask are required. ShowCustom can set a target with a null mask, and
		// in that case only the golem is tracked.
		if (_currentTarget != null && _currentReverseMask != null)
        {
			var pos = _camera.WorldToViewportPoint(_currentTarget.position);
			pos.x *= uiCanvas.sizeDelta.x;
			pos.y *= uiCanvas.sizeDelta.y;
			pos.x -= uiCanvas.sizeDelta.x * uiCanvas.pivot.x;
			pos.y -= uiCanvas.sizeDelta.y * uiCanvas.pivot.y;

			_currentReverseMask.rectTransform.anchoredPosition = pos + _currentOffset;
		}

		// The golem mask follows the golem whenever a golem is set, including in the roll filter,
		// where golemReverseMask itself stays disabled.
		if (_currentGolem != null)
        {
			var pos = _camera.WorldToViewportPoint(_currentGolem.position);
			pos.x *= uiCanvas.sizeDelta.x;
			pos.y *= uiCanvas.sizeDelta.y;
			pos.x -= uiCanvas.sizeDelta.x * uiCanvas.pivot.x;
			pos.y -= uiCanvas.sizeDelta.y * uiCanvas.pivot.y;

			golemReverseMask.rectTransform.anchoredPosition = pos + golemOffset;
		}
	}

	public void ShowPunchFilter(Transform golemTransform, Transform enemyTransform)
	{
		// Calling Hide first leaves only this filter's images enabled.
		Hide();

		background.enabled = true;
		punchReverseMask.enabled = true;
		golemReverseMask.enabled = true;
		punchEnemyReverseMask.enabled = true;

		_currentTarget = enemyTransform;
		_currentGolem = golemTransform;
		_currentReverseMask = punchEnemyReverseMask;
		_currentOffset = punchEnemyOffset;
	}

	public void ShowGrabFilter(Transform golemTransform, Transform enemyTransform)
	{
		// The grab filter also cuts out its button through grabReverseMask, while the explosion
		// filter below passes no button mask.
		ShowCustom(golemTransform, enemyTransform, grabEnemyReverseMask, grabEnemyOffset, grabReverseMask);
	}

	public void ShowExploFilter(Transform golemTransform, Transform enemyTransform)
	{
		ShowCustom(golemTransform, enemyTransform, exploEnemyReverseMask, exploEnemyOffset, null);
	}

	public void ShowRollFilter(Transform golemTransform)
	{
		Hide();

		backgroundRoll.enabled = true;
		// Only the roll background is shown, and no enemy target is tracked.
		_currentGolem = golemTransform;
	}

	public void ShowCustom(Transform golemTransform, Transform enemyTransform,
		Image enemyReverseMask, Vector3 offset, Image buttonReverseMask)
	{
		Hide();

		background.enabled = true;
		// Each piece is optional: a null button mask, golem or enemy mask simply leaves that image
		// off.
		if (buttonReverseMask != null)
		{
			buttonReverseMask.enabled = true;
		}
        if (golemTransform != null)
        {
            golemReverseMask.enabled = true;
        }
        if (enemyReverseMask != null)
		{
			enemyReverseMask.enabled = true;
		}

		_currentGolem = golemTransform;
		_currentTarget = enemyTransform;
		_currentReverseMask = enemyReverseMask;
		_currentOffset = offset;
		_currentStaticReverseMask = buttonReverseMask;
	}

	public void ShowJoystickFilter()
    {
		// Because this does not call Hide, the joystick background is added on top of whatever
		// filter is already showing.
		backgroundJoystick.enabled = true;
	}

	public void Hide()
	{
		background.enabled = false;
		backgroundRoll.enabled = false;
		backgroundJoystick.enabled = false;

		punchReverseMask.enabled = false;
		grabReverseMask.enabled = false;
		golemReverseMask.enabled = false;
		grabEnemyReverseMask.enabled = false;
		punchEnemyReverseMask.enabled = false;
		exploEnemyReverseMask.enabled = false;

		_currentGolem = null;
		_currentReverseMask = null;
		_currentTarget = null;
		_currentOffset = Vector3.zero;

		// The null check is needed because only ShowCustom sets this field.
		if (_currentStaticReverseMask != null)
		{
			_currentStaticReverseMask.enabled = false;
			_currentStaticReverseMask = null;
		}
	}
}
