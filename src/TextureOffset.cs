/*
 * Scrolls the main texture offset of this object's material, and stops while the GameManager
 * reports the game paused.
 */
using UnityEngine;

public class TextureOffset : MonoBehaviour 
{
	private Renderer _renderer;
	[SerializeField] private float _scrollSpeedX = 0.5f;
	[SerializeField] private float _scrollSpeedY = 0.5f;
	
	void Awake()
	{
		_renderer = GetComponent<Renderer> ();
	}
	// Update is called once per frame
	void Update () 
	{
		if (GameManager.Instance != null && !GameManager.Instance.GamePaused || GameManager.Instance == null)
		{
			// The offset comes from Time.time rather than accumulating, so after a pause the
			// texture jumps to where it would have been.
			_renderer.material.SetTextureOffset ("_MainTex", new Vector2 (Time.time * _scrollSpeedX, Time.time * _scrollSpeedY));
		}
	}
}
