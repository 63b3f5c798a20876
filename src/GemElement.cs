/*
 * Pooled collectible gem. A shared static roll decides whether a gem should spawn at all.
 * InitializeFall hides the gem and freezes its animator until a random delay passes, and ForceLand
 * shows it at once. GrabGem plays a sound, credits one gem, shows a "+1" pop-up at the gem's
 * position and returns the gem to the pool through DestroyGem.
 */
using UnityEngine;
using System.Collections;
using Rays;

public class GemElement : PoolableObject
{
	[SerializeField]
	private Renderer _gemRenderer;

	[SerializeField]
	private AnimationEventDelegate _animationEventDelegate;

	[SerializeField]
	private Animator _gemAnimator;

	private const float DROP_MAX_DELAY = 1.0f;

	private const string ACTIVATE_TRIGGER = "Activate";

	private const string RESET_TRIGGER = "Activate";

	/// <summary>
	/// Game gem probability.
	/// </summary>
	public static float GEM_INIT_PROBABILITY = 10.0f;
	public static float GEM_INCREMENT_RATE = 0.2f;
	public static float GEM_CURRENT_PROBABILITY = 10.0f;

	/// <summary>
	/// Rolls 0–100 against a percentage threshold shared by every gem. Each miss raises the
	/// threshold by GEM_INCREMENT_RATE and each hit resets it to GEM_INIT_PROBABILITY. For example,
	/// starting at 10, five misses raise it to 11, so a later roll of 10.5 creates a gem and drops
	/// the threshold back to 10.
	/// </summary>
	public static bool ShouldGenerateGem()
	{
		float result = Random.Range(0.0f, 100.0f);
		bool create = false;

		if(result < GEM_CURRENT_PROBABILITY)
		{
			create = true;
			GEM_CURRENT_PROBABILITY = GEM_INIT_PROBABILITY;
		}
		else
		{
			create = false;
			GEM_CURRENT_PROBABILITY += GEM_INCREMENT_RATE;
		}
		return create;
	}

	/// <summary>
	/// Restores normal speed and clears any pending ForceLand or Activate trigger, so the next
	/// reuse of this pooled instance starts without a leftover transition.
	/// </summary>
	public void DestroyGem()
	{
		_gemAnimator.speed = 1.0f;
		_gemAnimator.ResetTrigger("ForceLand");
		_gemAnimator.ResetTrigger(ACTIVATE_TRIGGER);
		ReturnToPool();
	}

	public int GetValue()
	{
		int gems = 1;
		return gems;
	}

	public void Pause()
	{
	}

	public void Unpause()
	{
	}

	public void GrabGem()
	{
		AudioManager.Instance.PlayAudio(AudioTracks.GemGrabbed, false, false, 1.0f, 1.0f);

		GameManager.Instance.IncreaseGems(GetValue());
		GameManager.Instance.RemoveAndRefreshCollectionStatus(this.gameObject);
		TextPopUp popUp = (TextPopUp)PoolManager.Instance.GetItem(PoolableObjectType.TextPopUp);
		popUp.ActivateElement();
		popUp.SetText("+1", 2);
		popUp.transform.position = this.transform.position;
		DestroyGem();
	}

	public void ForceLand()
	{
		_gemRenderer.enabled = true;

		// Cancels a pending DropGemDelay, so the delayed drop cannot run after the forced landing.
		StopAllCoroutines();
		_gemAnimator.speed = 1.0f;
		_gemAnimator.SetTrigger("ForceLand");
	}

	private IEnumerator DropGemDelay()
	{
		float random = Random.Range(0.0f, DROP_MAX_DELAY);
		yield return new WaitForSeconds(random);

		_gemAnimator.speed = 1.0f;
		_gemRenderer.enabled = true;
	}

	public void InitializeFall()
	{
		// Speed 0 freezes the animation at its start while the renderer is hidden. DropGemDelay
		// restores both after a random wait of 0 to DROP_MAX_DELAY seconds, which staggers drops
		// across gems.
		_gemAnimator.speed = 0.0f;
		_gemRenderer.enabled = false;
		StartCoroutine(DropGemDelay());
	}

	#region implemented abstract members of PoolableObject

	public override void ActivateElement ()
	{
		gameObject.SetActive(true);
		// The Activate trigger is set while speed stays 0, so the animation does not advance until
		// InitializeFall's delay or ForceLand sets speed back to 1.
		_gemAnimator.speed = 0f;
		_gemAnimator.SetTrigger(ACTIVATE_TRIGGER);
		base.ActivateElement ();
	}

	#endregion
}
