/*
 * A menu screen that holds a squad selection component, kept protected so subclasses can reach it,
 * and exposes it read-only.
 */
using UnityEngine;
using Rays;
using Characters;

public class SquadSelectionScreen : CubitosScreen {
	public SquadSelectionScreen() {
	}
	[SerializeField] protected SquadSelectionComponent _squadComponent;

	public SquadSelectionComponent SquadComponent { get { return _squadComponent; } }
}
