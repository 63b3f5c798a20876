/*
 * Decoration that spawns pooled toast objects from a toaster while the game is running.
 * StartDecoration starts the spawn coroutine and StopDecoration stops it. Each toast takes the
 * reference pose relative to the toaster mesh, then is handed to the character's current cell.
 */
using UnityEngine;
using System.Collections;
using Rays;

public class ToasterSpawner : CharacterVisualDecoration 
{
	#region Properties

	[SerializeField]
	private SkinnedMeshRenderer _toasterStaticMesh;
	[SerializeField]
	private Transform _toastReference;
	[SerializeField]
	private float _forceToApply;
	[SerializeField]
	private ForceMode _mode;

	private const float SPAWN_FREQUENCY = 1f;

	/// <summary>
	/// Kept so StopDecoration can stop this specific coroutine; cleared so a second stop does
	/// nothing.
	/// </summary>
	private Coroutine _spawnRoutine;

	#endregion

	#region Monobehaviour


	public void Awake()
	{
	}
	#endregion

	#region Methods

	public override void StartDecoration()
	{
		_spawnRoutine = StartCoroutine(StartSpawning());
		base.StartDecoration();
	}

	public override void StopDecoration()
	{
		if (_spawnRoutine != null)
		{
			StopCoroutine(_spawnRoutine);
			_spawnRoutine = null;
		}
		base.StopDecoration();
	}

	private IEnumerator StartSpawning()
	{
		// Both int bounds are 3, so the first toast always comes after a three-second wait.
		yield return new WaitForSeconds(Random.Range(3, 3));
		while (true)
		{
			// While the game is paused the inner loop exits, and the outer loop rechecks once per
			// frame.
			while (!GameManager.Instance.GamePaused)
			{
				if (GameManager.Instance.Character.OnBoostMode==false)
				{
					ToastPoolableObject newToast = (ToastPoolableObject)PoolManager.Instance.GetItem(Rays.PoolableObjectType.Toast);

					// Parenting to the toaster mesh first lets the toast copy the reference
					// transform's local pose in the toaster's space.
					newToast.transform.SetParent(_toasterStaticMesh.transform);
					newToast.transform.localPosition = _toastReference.transform.localPosition;
					newToast.transform.localRotation = _toastReference.transform.localRotation;
					newToast.transform.localScale = _toastReference.transform.localScale;
					// Reparenting keeps the world pose, so the toast stays where it spawned
					// instead of following the character.
					newToast.transform.SetParent(GameManager.Instance.Character.CurrentCell.transform);
					newToast.ActivateElement();
					// Toasts come every 1.5 to 2 seconds.
					yield return new WaitForSeconds(Random.Range(1.5f, 2f));
				}
				else
				{
					// During boost mode no toast spawns; the loop waits a frame and checks again.
					yield return null;
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}
	#endregion

}
