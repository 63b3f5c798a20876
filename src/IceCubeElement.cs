/*
 * Ice cube pickup that is destroyed rather than pooled. It records when it has landed, either
 * through an animation event relayed by AnimationEventDelegate or immediately on ForceLand.
 * Grabbing it notifies GameManager and then destroys the object.
 */
using UnityEngine;

public class IceCubeElement : MonoBehaviour 
{
	[SerializeField]
	private SpriteRenderer _iceCubeRenderer;
	[SerializeField]
	private SpriteRenderer _shadowRenderer;
	[SerializeField]
	private AnimationEventDelegate _animationEventDelegate;
	[SerializeField]
	private Animator _iceCubeAnimator;

	private bool _iceCubeLanded;

	/// <summary>
	/// Subscribing on enable and unsubscribing on disable keeps the landing handler off the
	/// delegate while this object is inactive.
	/// </summary>
	void OnEnable()
	{
		_animationEventDelegate.OnEventFired += IceCubeLand;
	}

	void OnDisable()
	{
		_animationEventDelegate.OnEventFired -= IceCubeLand;
	}

	public void DestroyIceCube()
	{
		Destroy(gameObject);
	}

	public void Initialize()
	{
	}

	public void Pause()
	{
	}

	public void Unpause()
	{
	}

	public void GrabIceCube()
	{
		GameManager.Instance.OnIceCubeCollected();
		DestroyIceCube();
	}

	public void ForceLand()
	{
		_iceCubeRenderer.enabled = true;
		_iceCubeAnimator.speed = 1.0f;
		_iceCubeAnimator.SetTrigger("ForceLand");
		IceCubeLand();
	}

	public void IceCubeLand()
	{
		_iceCubeLanded = true;
	}

	public bool IceCubeLanded()
	{
		return _iceCubeLanded;
	}
}
