/*
 * Destroys its own game object when the linked animation event delegate fires, and listens only
 * while enabled.
 */
using UnityEngine;

public class DestroyOnAnimationEnded : MonoBehaviour 
{
	[SerializeField]
	private AnimationEventDelegate eventDelegate;

	void OnEnable()
	{
		eventDelegate.OnEventFired += DestroyMyself;
	}

	void OnDisable()
	{
		eventDelegate.OnEventFired -= DestroyMyself;
	}

	private void DestroyMyself()
	{
		Destroy(this.gameObject);
	}
}
