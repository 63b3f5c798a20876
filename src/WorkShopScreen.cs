/*
 * A workshop screen that exposes its workbench, finger object and lazily gathered workbench
 * buttons, and lets callers switch the magic cube and character rotation controls on and off.
 * Entering it is never animated.
 */
using UnityEngine;
using Rays;

public class WorkShopScreen : CubitosScreen {
	public WorkShopScreen() {
	}

	[SerializeField] private WorkBench _workbench;
	[SerializeField] private ClickAndRotate _magicCubeRotation;
	[SerializeField] private ClickAndRotate _characterRotation;
	[SerializeField] private GameObject _fingerObject;
	private WorkBenchButton[] _buttons;

	public WorkBenchButton[] Buttons {
		get {
			// Filled on first access and cached; the true argument includes inactive children, but
			// buttons added after that first access are not picked up.
			if(this._buttons == null) {
				this._buttons = base.gameObject.GetComponentsInChildren<WorkBenchButton>(true);
			}
			return this._buttons;
		}
	}

	public void SetEnabledMagicCubeRotation(bool pValue) {
		this._magicCubeRotation.enabled = pValue;
	}

	public void SetEnabledCharacterRotation(bool pValue) {
		// The character rotation reference may be unassigned, so it is null-checked, unlike the
		// magic cube rotation above.
		if(this._characterRotation != null) {
			this._characterRotation.enabled = pValue;
		}
	}

	public override void EnterScreen(bool pAnimated = true) {
		// Always passes false, so pAnimated is ignored and entry is never animated.
		base.EnterScreen(false);
	}

	public override void OnEnterCompleted() {
		base.OnEnterCompleted();
	}
	public WorkBench WorkBenchComponent { get { return _workbench; } }
	public GameObject FingerObject { get { return _fingerObject; } }
}
