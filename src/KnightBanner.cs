using UnityEngine;
using Characters;
using Rays;

/// <summary>
/// Knight banner.
/// </summary>
public class KnightBanner : Banner
{
	/// <summary>
	/// Execute this banner action.
	/// </summary>
	public override void ExecuteAction()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.Character.Gear.AddShield();
			GameManager.Instance.Character.Gear.ActivateShield();
			base.ExecuteAction();
		}
	}
}
