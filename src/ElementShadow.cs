/*
 * Each LateUpdate, copies the source sprite to the target and can optionally follow the source's
 * position.
 */
using UnityEngine;

public class ElementShadow : MonoBehaviour 
{
	[SerializeField]private SpriteRenderer _source;
	[SerializeField]private SpriteRenderer _target;
	[SerializeField]private bool _copyPosition;
	private void LateUpdate () 
	{
		_target.sprite=_source.sprite;
		if (_copyPosition)
		{
			transform.position=_source.transform.position;
		}
	}
}
