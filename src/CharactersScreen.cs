/*
 * Character-selection screen built on the shared screen base. Entering it runs the base enter
 * animation, starts the main-menu music and refreshes every status refresher right away. After ten
 * frames it scrolls the tree grid to its bottom. Other code reaches its panels, buttons and loaded
 * character model through read-only properties.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Characters;
using Rays;
using System.Collections;

public class CharactersScreen : CubitosScreen
{
	[SerializeField] TreeCharactersGrid _treeView;

	[SerializeField] Button _playButton;
	[SerializeField] Button _mergeButton;
	[SerializeField] Button _cancelMergeButton;
	[SerializeField] Text _characterText;
	[SerializeField] GameObject[] _bgOptions;
	[SerializeField] Text _unlockedText;
	[SerializeField] GameObject _selectingPanel;
	[SerializeField] MergePanel _mergingPanel;

	[SerializeField] CharacterLoader _selectedCharacterModel;
	[SerializeField] ClickAndRotate _rotation;

	/// <summary>
	/// Refreshed in array order on every entry; an empty array refreshes nothing.
	/// </summary>
	[SerializeField] UIStatusRefresher[] _statusRefreshers;

	public GameObject SelectingPanel	{ get{ return _selectingPanel;} }
	public MergePanel MergingPanel	{ get{ return _mergingPanel;} }
	public TreeCharactersGrid TreeCharactersView	{ get{ return _treeView;} }
	public Button PlayButton	{ get{ return _playButton;} }
	public Button MergeButton	{ get{ return _mergeButton;} }
	public Button CancelMergeButton	{ get{ return _cancelMergeButton;} }
	public CharacterLoader SelectedCharacterModel { get { return _selectedCharacterModel; } }

	[SerializeField] ScrollRect _scrollView;

	public void UpdateScreen(GameMode pMissionType, CharacterData pData)
	{
		
	}

	public override void EnterScreen(bool pAnimated = true)
	{
		base.EnterScreen();
		AudioManager.Instance.StartMainMenuMusic();
		// Runs as a coroutine on this component, so the scroll comes after the remaining
		// EnterScreen steps, not within this call.
		StartCoroutine(GoBottomOffset());
		RefreshRefreshers();
	}

	void RefreshRefreshers()
	{
		for (int i = 0; i < _statusRefreshers.Length; i++)
		{
			_statusRefreshers[i].RefreshStatus();

		}
	}

	/// <summary>
	/// Scrolls only after ten end-of-frame waits, so the newly activated grid has had several
	/// frames before GoBottom runs.
	/// </summary>
	IEnumerator GoBottomOffset()
	{

		for (int i = 0; i < 10; i++)
		{
			yield return new WaitForEndOfFrame();
		}

		_treeView.GoBottom();

	}


	void ResetScreen()
	{
		
	}


	/// <summary>
	/// Does nothing when no cancel button is assigned.
	/// </summary>
	public void HideCancelMergeButton()
	{
		if(_cancelMergeButton != null)
			_cancelMergeButton.gameObject.SetActive(false);
	}
}
