/*
 * A store menu screen that only holds and exposes its serialized store popup.
 */
using UnityEngine;

public class StoreScreen : CubitosScreen {
	public StoreScreen() {
	}
	[SerializeField] private StorePopup _storeUp;

	public StorePopup StoreUpInstance { get { return _storeUp; } }
}
