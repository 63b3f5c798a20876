/*
 * Shows a scroll bar's canvas group while the user drags and fades it out afterwards. Starting a
 * drag stops any pending fade coroutine and kills running tweens, then sets alpha to 1. Ending a
 * drag waits 1.5 seconds, then tweens alpha to 0 over 0.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollBarAutoDisable : MonoBehaviour, IBeginDragHandler, IEndDragHandler {

	[SerializeField] private ScrollRect _scrollRect;
	[SerializeField] private CanvasGroup _scrollbarCanvasGroup;

	private void OnEnable() {
		_scrollbarCanvasGroup.alpha = 0;
	}

	public void OnBeginDrag(PointerEventData data) {
		StopAllCoroutines();

		_scrollbarCanvasGroup.DOKill();
		_scrollbarCanvasGroup.alpha = 1;
	}

	public void OnEndDrag(PointerEventData data) {
		StartCoroutine(DelayedFadeOut());
	}

	private IEnumerator DelayedFadeOut() {
		yield return new WaitForSeconds(1.5f);

		_scrollbarCanvasGroup.DOFade(0f, 0.5f);
	}

	private void OnDisable() {}
}
