/*
 * Drives an enemy's Animator by firing triggers named after EnemyState values. For the two
 * teleport states it fires Falling instead and runs a coroutine that fades a copy of the teleport
 * material. ChangeState stores an optional callback. Other states fire their trigger and run the
 * callback at once, while a teleport runs it when the fade finishes. ResetEnemy clears the pending
 * triggers, returns to Idle and puts the base material back.
 */
using System;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
	public enum EnemyState
	{
		Falling,
		Recovery,
		Idle,
		Anticipation,
		Shooting,
		TeleportOut,
		TeleportIn
	}

	[SerializeField]
	private SkinnedMeshRenderer _renderObject;

	[SerializeField]
	private Material _teleportMaterial;

	private Animator _controller;

	public const float TELEPORT_IN_TIME = 0.5f;

	public const float TELEPORT_OUT_TIME = 0.5f;

	private Action _onTrasitionFinished;

	private Material _teleportMaterialInstance;

	private Material _baseMaterial;

	private void Awake()
	{
		_controller = GetComponent<Animator>();
		// The base material is kept so the teleport copy can borrow its texture and be swapped
		// back out later.
		_baseMaterial = _renderObject.material;
	}

	public void ChangeState(EnemyState pState, Action pCallback = null)
	{
		_onTrasitionFinished = pCallback;
		if (pState == EnemyState.TeleportIn || pState == EnemyState.TeleportOut)
		{
			// Neither teleport state has its own trigger; both start the Falling animation while
			// the material fade plays.
			_controller.SetTrigger(EnemyState.Falling.ToString());
			if (pState == EnemyState.TeleportIn)
			{
				StartCoroutine(TeleportIn());
			}
			else
			{
				StartCoroutine(TeleportOut());
			}
		}
		else
		{
			_controller.SetTrigger(pState.ToString());
			// Non-teleport states have no fade to wait for, so the callback runs before
			// ChangeState returns.
			if (_onTrasitionFinished != null)
			{
				_onTrasitionFinished();
			}
		}
	}

	private System.Collections.IEnumerator TeleportIn()
	{
		CreateTeleportMaterial();
		_renderObject.material = _teleportMaterialInstance;
		float currentTime = 0f;
		float currentProgress = 0f;
		_teleportMaterialInstance.SetFloat("_Transparency", 0f);
		_teleportMaterialInstance.SetFloat("_Amount", 1f);
		while (currentProgress <= 1f)
		{
			currentTime += Time.deltaTime;
			// Over 0.5 s, at 0.25 s progress is 0.5, which gives a transparency of 0.5 and an
			// amount of 0.35. The loop runs until progress passes 1.
			currentProgress = currentTime / TELEPORT_IN_TIME;
			_teleportMaterialInstance.SetFloat("_Transparency", Mathf.Lerp(0f, 1f, currentProgress));
			_teleportMaterialInstance.SetFloat("_Amount", Mathf.Lerp(0.7f, 0f, currentProgress));
			yield return new WaitForSeconds(Time.deltaTime);
		}
		if (_onTrasitionFinished != null)
		{
			_onTrasitionFinished();
		}
	}

	private System.Collections.IEnumerator TeleportOut()
	{
		CreateTeleportMaterial();
		float currentTime = 0f;
		float currentProgress = 0f;
		_renderObject.material = _teleportMaterialInstance;
		_teleportMaterialInstance.SetFloat("_Transparency", 1f);
		_teleportMaterialInstance.SetFloat("_Amount", 0f);
		while (currentProgress <= 1f)
		{
			currentTime += Time.deltaTime;
			currentProgress = currentTime / TELEPORT_OUT_TIME;
			_teleportMaterialInstance.SetFloat("_Transparency", Mathf.Lerp(1f, 0f, currentProgress));
			_teleportMaterialInstance.SetFloat("_Amount", Mathf.Lerp(0f, 0.7f, currentProgress));
			yield return new WaitForSeconds(Time.deltaTime);
		}
		if (_onTrasitionFinished != null)
		{
			_onTrasitionFinished();
		}
		// The base material comes back only after the callback, so the callback still sees the
		// teleport material.
		_renderObject.material = _baseMaterial;
	}

	private void CreateTeleportMaterial()
	{
		// The material copy is made once and reused by later teleports. Each call copies the base
		// texture onto it again.
		if (_teleportMaterialInstance == null)
		{
			_teleportMaterialInstance = new Material(_teleportMaterial);
		}
		_teleportMaterialInstance.mainTexture = _baseMaterial.mainTexture;
	}

	public void ResetEnemy()
	{
		// Clearing the pending triggers first keeps a queued Falling, Shooting or other trigger
		// from firing after the forced Idle.
		_controller.ResetTrigger(EnemyState.Falling.ToString());
		_controller.ResetTrigger(EnemyState.Anticipation.ToString());
		_controller.ResetTrigger(EnemyState.Idle.ToString());
		_controller.ResetTrigger(EnemyState.Recovery.ToString());
		_controller.ResetTrigger(EnemyState.Shooting.ToString());
		_controller.SetTrigger(EnemyState.Idle.ToString());
		_renderObject.material = _baseMaterial;
	}
}
