/*
 * Forwards any trigger contact from an object tagged "Player" to the assignable OnPlayerCollision
 * delegate.
 */
using UnityEngine;

public class CoinCollision : MonoBehaviour 
{
	private void OnTriggerEnter2D(Collider2D collision)
	{
		if(collision.gameObject.tag == "Player")
		{
			OnPlayerCollision();
		}
	}

	public delegate void PlayerCollision();
	public PlayerCollision OnPlayerCollision;


}
