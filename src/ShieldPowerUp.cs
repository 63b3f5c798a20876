/*
 * A pooled shield effect with two animators. Activation plays a sound and the show animations.
 * Destruction plays the hide animations and a sound, then returns the object to the pool 0.4
 * seconds later. SetShieldVisibility shows or hides it without going through the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rays;
using DG.Tweening;
using Facebook.Unity;

public class ShieldPowerUp : PoolableObject
	{
		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private Animator _glowAnimator;
        [SerializeField]
        private DecorationRotator _rotatingShields;

		private const bool _timeBased = false;

		private const string SHOW_TRIGGER = "ShowTrigger";
		private const string HIDE_TRIGGER = "HideTrigger";
		private const string RESET_TRIGGER = "ResetTrigger";

		public override void ActivateElement()
		{
			base.ActivateElement();
			AudioManager.Instance.PlayAudio(AudioTracks.ShieldActivated);
			_animator.SetTrigger(SHOW_TRIGGER);
			_glowAnimator.SetTrigger(SHOW_TRIGGER);
            _rotatingShields.RefreshVisuals();
		}

		/// <summary>
		/// Clears any show triggers that have not yet been consumed, so they cannot play after the
		/// hide trigger. The 0.4 second wait leaves time for the hide animation before the object
		/// is pooled.
		/// </summary>
		public void DestroyShield()
		{
			_animator.ResetTrigger(SHOW_TRIGGER);
			_glowAnimator.ResetTrigger(SHOW_TRIGGER);

			_animator.SetTrigger(HIDE_TRIGGER);
			_glowAnimator.SetTrigger(HIDE_TRIGGER);
			AudioManager.Instance.PlayAudio(AudioTracks.ShieldLost);
            StartCoroutine(WaitDestruction());
            _rotatingShields.RefreshVisuals();
		}

		private IEnumerator WaitDestruction()
		{
			yield return new WaitForSeconds(0.4f);
			ReturnToPool();
		}

		/// <summary>
		/// The object is activated before the triggers are set, so the animators are active when
		/// they receive SHOW_TRIGGER.
		/// </summary>
		public void SetShieldVisibility(bool pValue)
		{
			if (pValue)
			{
				gameObject.SetActive(true);
				_animator.SetTrigger(SHOW_TRIGGER);
				_glowAnimator.SetTrigger(SHOW_TRIGGER);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
