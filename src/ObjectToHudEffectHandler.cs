/*
 * Animates collected coins and gems as pooled UI objects that fly from a world position to a HUD
 * target. The CoinValues overload maps a value tier to a coin type and calls the type overload.
 * That overload takes an item from PoolManager, places it over the world point on this component's
 * rect and tweens it with DOTween. When the move ends, MyCompleteFunction plays the coin sound,
 * spawns at most one burst effect per category in each 0.1-second window, runs the caller's
 * callback and returns the object to the pool.
 */
using System;
using DG.Tweening;
using Rays;
using UnityEngine;
using UnityEngine.UI;

public class ObjectToHudEffectHandler : MonoBehaviour {
	public enum HudObjectType {
		BronzeCoin,
		SilverCoin, 
		GoldCoin, 
		GoldDiamondCoin, 
		Gem
	}

	/// <summary>
	/// Radius, in canvas units, of the random start scatter around the projected origin.
	/// </summary>
	private const float SMALL_OFFSET_AT_BEGINNING = 100;
	/// <summary>
	/// Fixed upward lift added to every start position.
	/// </summary>
	private const float VERTICAL_OFFSET_ORIGIN	  = 100;

	[SerializeField] private Transform _objectParent;
	[SerializeField] private Transform _coinDestination;
	[SerializeField] private Transform _gemDestination;
	[SerializeField] private Transform _origin;
	

	/// <summary>
	/// Set for 0.1 seconds after a burst effect spawns, so completions that land together share one
	/// burst.
	/// </summary>
	private bool _recentlyShowedCoinEffect;
	private bool _recentlyShowedGemEffect;

	public void SpawnObject(CoinValues pCoinValue, Vector3 pOriginPosition, Vector3 pDestinationPosition, Action pOnCoinCollected = null) {
		// A value matching none of these four tiers spawns nothing.
		if (pCoinValue == CoinValues.LowValue) {
			SpawnObject(HudObjectType.BronzeCoin, pOriginPosition, pDestinationPosition, pOnCoinCollected);
		} else if (pCoinValue == CoinValues.MidValue) {
			SpawnObject(HudObjectType.SilverCoin, pOriginPosition, pDestinationPosition, pOnCoinCollected);
		} else if (pCoinValue == CoinValues.HighValue) {
			SpawnObject(HudObjectType.GoldCoin, pOriginPosition, pDestinationPosition, pOnCoinCollected);
		} else if (pCoinValue == CoinValues.VeryHighValue) {
			SpawnObject(HudObjectType.GoldDiamondCoin, pOriginPosition, pDestinationPosition, pOnCoinCollected);
		}
	}

	public void SpawnObject(HudObjectType pType, Vector3 pOriginPosition, Vector3 pDestinationPosition, Action pOnCoinCollected = null) {
		GameObject instantiatedObject = null;

		if (pType == HudObjectType.BronzeCoin) {
			PoolableObject item = PoolManager.Instance.GetItem(PoolableObjectType.BronzeCoinCollectedUIObject);
			item.ActivateElement();
			instantiatedObject = item.gameObject;
		} else if (pType == HudObjectType.SilverCoin) { 
			PoolableObject item = PoolManager.Instance.GetItem(PoolableObjectType.SilverCoinCollectedUIObject);
			item.ActivateElement();
			instantiatedObject = item.gameObject;
		} else if (pType == HudObjectType.GoldCoin) { 
			PoolableObject item = PoolManager.Instance.GetItem(PoolableObjectType.GoldCoinCollectedUIObject);
			item.ActivateElement();
			instantiatedObject = item.gameObject;
		} else if (pType == HudObjectType.GoldDiamondCoin) {
			PoolableObject item = PoolManager.Instance.GetItem(PoolableObjectType.GoldDiamondCoinCollectedUIObject);
			item.ActivateElement();
			instantiatedObject = item.gameObject;
		} else if (pType == HudObjectType.Gem){
			PoolableObject item = PoolManager.Instance.GetItem(PoolableObjectType.GemCollectedUIObject);
			item.ActivateElement();
			instantiatedObject = item.gameObject;
		}


		// Stays null only for a type with no branch above, in which case nothing is spawned.
		if (instantiatedObject != null) {
			// Re-enabled here because MyCompleteFunction turns this image off before returning the
			// object to the pool.
			instantiatedObject.transform.GetChild(0).GetComponent<Image>().enabled = true;
			instantiatedObject.transform.parent = _objectParent;
			instantiatedObject.transform.localScale = Vector3.one*1.5f;
			Vector3 screenPos = Camera.main.WorldToScreenPoint(pOriginPosition);
			Vector3 viewportPos = Camera.main.WorldToViewportPoint(pOriginPosition);
			RectTransform rectTransform = GetComponent<RectTransform>();
			// Viewport coordinates (0..1) are scaled by this rect's size and then shifted by half
			// of it, giving a position relative to the rect's centre. For example, a size of
			// 1080x1920 and viewport (0.5, 0.25) gives (540, 480) minus (540, 960), which is (0,
			// -480).
			Vector2 anchoredPosition = new Vector2(viewportPos.x * rectTransform.sizeDelta.x, viewportPos.y * rectTransform.sizeDelta.y);
			anchoredPosition -= new Vector2(rectTransform.sizeDelta.x / 2, rectTransform.sizeDelta.y / 2);

			instantiatedObject.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
			Vector2 offset = UnityEngine.Random.insideUnitCircle;
			// The y part is made non-negative so the scatter never pushes downward. For example,
			// (-0.6, -0.3) becomes (-0.6, 0.3), adding (-60, 30) and then (0, 100).
			offset = new Vector2(offset.x, Mathf.Abs(offset.y));
			Vector2 offsettedAnchoredPosition = anchoredPosition + offset*SMALL_OFFSET_AT_BEGINNING;
			offsettedAnchoredPosition += Vector2.up * VERTICAL_OFFSET_ORIGIN;
			// Zeroing localPosition clears any leftover z before anchoredPosition sets x and y.
			instantiatedObject.transform.localPosition = Vector3.zero;
			instantiatedObject.GetComponent<RectTransform>().anchoredPosition = offsettedAnchoredPosition;
			
			// A random duration staggers a batch of objects so they arrive one after another.
			float duration = UnityEngine.Random.Range(0.7f, 1.2f);
			// DOMove works in world space, so pDestinationPosition must be a world position.
			// InOutBack briefly pulls the object back before it moves and overshoots the target at
			// the end.
			instantiatedObject.transform.DOMove(pDestinationPosition, duration).SetEase(Ease.InOutBack).OnComplete(delegate { MyCompleteFunction(pType, instantiatedObject, pOnCoinCollected); });
			// Shrinks from the 1.5 start scale to 1 over one second, independently of the move's
			// duration.
			instantiatedObject.transform.DOScale(1, 1);
		}
	}

	/// <summary>
	/// Runs when the move tween finishes. Coins play the HUD sound on every arrival, while gems
	/// play no sound.
	/// </summary>
	private void MyCompleteFunction(HudObjectType pType, GameObject pGO, Action pOnCoinCollected = null) {
		if (pType == HudObjectType.BronzeCoin || pType == HudObjectType.SilverCoin || pType == HudObjectType.GoldCoin || pType == HudObjectType.GoldDiamondCoin) {
			AudioManager.Instance.PlayAudio(AudioTracks.CoinHudSound);
			if (!_recentlyShowedCoinEffect) {
				PoolableObject effect = PoolManager.Instance.GetItem(PoolableObjectType.CoinCollectedUIEffect);
				effect.transform.parent = _objectParent;
				effect.transform.localScale = Vector3.one;
				effect.ActivateElement();
				effect.transform.position = pGO.transform.position;
				// The coroutine sets the flag before its first yield, so the flag is already set
				// when StartCoroutine returns.
				StartCoroutine(ShowedCoinEffect());
			}
		} else if (pType == HudObjectType.Gem) {
			if (!_recentlyShowedGemEffect) {
				PoolableObject effect = PoolManager.Instance.GetItem(PoolableObjectType.GemCollectedUIEffect);
				effect.transform.parent = _objectParent;
				effect.transform.localScale = Vector3.one;
				effect.ActivateElement();
				effect.transform.position = pGO.transform.position;
				StartCoroutine(ShowedGemEffect());
			}
		}
		
		// The image is hidden before pooling so a reused object does not flash at its old place.
		pGO.transform.GetChild(0).GetComponent<Image>().enabled = false;
		if (pOnCoinCollected != null) {
			// The callback runs before the object goes back to the pool.
			pOnCoinCollected.Invoke();
		}
		pGO.GetComponent<PoolableObject>().ReturnToPool();
	}

	private System.Collections.IEnumerator ShowedCoinEffect() {
		_recentlyShowedCoinEffect = true;
		yield return new WaitForSeconds(0.1f);
		_recentlyShowedCoinEffect = false;
	}

	private System.Collections.IEnumerator ShowedGemEffect() {
		_recentlyShowedGemEffect = true;
		yield return new WaitForSeconds(0.1f);
		_recentlyShowedGemEffect = false;
	}
}
