/*
 * Triggers the explosion overlay animation when the player starts a non-hold Explosion or a hold
 * Punch attack. While running is set, it tints the reverse-masked material with reverseMaskedAlpha
 * and keeps the golem cut-out mask over the golem's on-screen position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExplosionUIEffects : MonoBehaviour
{
	public RectTransform uiCanvas;
	public Image golemReverseMask;
	public Vector3 golemOffset;
	public Material reverseMasked;
	public float reverseMaskedAlpha;
	public bool running;

	private Animator _animator;
	private Transform _golem;
	private Camera _camera;

	public void Awake()
    {
		_animator = GetComponent<Animator>();
	}

	public void Start()
    {
		_golem = Player.Current.transform;
		_camera = Camera.main;

		Player.Current.attackControl.onNewAttack.AddListener(OnNewAttack);
	}

    private void OnNewAttack(CharacterAttackUserControl.AttackInfo attackInfo)
    {
        if ((attackInfo.attackData.inputName == "Explosion" && !attackInfo.hold) ||
            (attackInfo.attackData.inputName == "Punch" && attackInfo.hold))
        {
            _animator.SetTrigger("start");
        }
    }

	public void Update()
    {
		if (running)
        {
			reverseMasked.SetColor("_Color", new Color(0, 0, 0, reverseMaskedAlpha));

			// Viewport coordinates (0..1) are scaled by the canvas size, then offset by the pivot.
			// For example, viewport x 0.5 on a 1080-wide canvas with pivot 0.5 gives 540 - 540 =
			// 0.
			var pos = _camera.WorldToViewportPoint(_golem.position);
			pos.x *= uiCanvas.sizeDelta.x;
			pos.y *= uiCanvas.sizeDelta.y;
			pos.x -= uiCanvas.sizeDelta.x * uiCanvas.pivot.x;
			pos.y -= uiCanvas.sizeDelta.y * uiCanvas.pivot.y;

			golemReverseMask.rectTransform.anchoredPosition = pos + golemOffset;
		}
	}
}
