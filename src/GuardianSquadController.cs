/*
 * Runs a random pick of one guardian from a list of character ids and then loads that guardian
 * into the player's squad. Show keeps only the ids that pass the checks and starts a coroutine
 * that steps a selection index at random. While the pick is running, Update copies the matching
 * menu sprite into the visual slot each frame. Stop freezes the index and starts a timed sequence
 * that loads the squad, shows a localized title, calls back and hides the panel. The _isActive
 * flag ties Update, the coroutine and Stop together.
 */
using System.Collections;
using System.Collections.Generic;
using Rays;
using UnityEngine;
using UnityEngine.UI;

public class GuardianSquadController : MonoBehaviour 
{
    private enum Animations
    {
        Show,
        Center,
        Hide,
    }

    /// <summary>
    /// Every Awake overwrites this with no duplicate check, so the last instance to wake is the one
    /// the Instance property returns.
    /// </summary>
    private static GuardianSquadController _instance;
    public static GuardianSquadController Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    [SerializeField]
    private GameObject _container;
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Image _visualItem;
    [SerializeField]
    private GameObject _visualItemParent;
    [SerializeField]
    private Animator _uiAnimator;
    [SerializeField]
    private Image _containerImage;
    [SerializeField]
    private Sprite _idleSprite;
    [SerializeField]
    private Sprite _selectedSprite;
    /// <summary>
    /// Holds the ids that passed the checks in the latest Show call, in input order and with
    /// duplicates kept.
    /// </summary>
    private List<string> _finalList = new List<string>();
    /// <summary>
    /// Can move past the end of the list, so every reader takes it modulo the count; with 3
    /// options, an index of 7 selects entry 1.
    /// </summary>
    private int _selectedIndex = 0;
    /// <summary>
    /// True only while the pick is running. It controls the Update refresh and the coroutine loop,
    /// and it decides which branch Stop takes.
    /// </summary>
    private bool _isActive = false;
    private const float WAIT_TIME_TO_CHANGE = 0.2f;

    private void Awake()
    {
        _instance = this;
        _container.SetActive(false);
    }

    public void Show(string[] pOptions)
    {
        _containerImage.sprite = _idleSprite;
        _isActive = true;
        _container.SetActive(true);
        _visualItemParent.SetActive(true);
        _finalList.Clear();

		// An id is kept only when its character data exists, it is unlocked and its alive data
		// reports IsAlive.
		for (int i = 0; i < pOptions.Length; i++) 
		{
            if(CharactersDataSet.Instance.GetCharacter(pOptions[i]) != null && GameData.currentGameData.IsCharacterUnlocked(pOptions[i]) && GameData.currentGameData.GetCharacterAliveData(pOptions[i]).IsAlive)
            {
                _finalList.Add(pOptions[i]);
            }
		}

        // With no candidates, the panel shows a fixed message and leaves _isActive false. Update,
        // the coroutine and Stop's indexing branch therefore never run against the empty list.
        if (_finalList.Count == 0)
        {
            _title.text = "No guards available!";
            _title.gameObject.SetActive(true);
            _isActive = false;
            _visualItemParent.SetActive(false);
        }
        else
        {
            _uiAnimator.SetTrigger(Animations.Show.ToString());
            // The pick starts at a random position from 0 to Count minus 1, because the integer
            // overload of Random.Range excludes its upper bound.
            _selectedIndex = Random.Range(0, _finalList.Count);

            _title.gameObject.SetActive(false);
            _visualItemParent.SetActive(true);
            StartCoroutine(ChangeSelected());
        }
    }

    public void CenterOptions()
    {
        _uiAnimator.SetTrigger(Animations.Center.ToString());
    }

    public void Stop(System.Action pOnSequenceOver)
    {
        if (_isActive)
        {
            _isActive = false;
            // Shows the option the pick stopped on a final time, then swaps the frame to the
            // selected sprite.
            _visualItem.sprite = CharactersDataSet.Instance.GetCharacter(_finalList[_selectedIndex % _finalList.Count]).menuSprite;
            _containerImage.sprite = _selectedSprite;

            if (_finalList.Count == 0)
            {
                pOnSequenceOver();
            }
            else
            {
                // The stopped index is passed in, so the sequence loads the option that was on
                // screen.
                StartCoroutine(CompleteSequence(pOnSequenceOver, _selectedIndex));
            }
        }
        else
        {
            // This branch is reached when no pick is running, for example after Show found no
            // guards. It hides the message and calls back at once.
            _title.gameObject.SetActive(false);
            pOnSequenceOver();
        }
        
    }

    private IEnumerator CompleteSequence(System.Action pCallback, int pSelectedIndex)
    {
        // Timeline: wait 2 seconds, replace the squad, show the title for 2 seconds, hide it and
        // call back, start the Hide animation, then turn the container off 1 second later.
        yield return new WaitForSeconds(2);

        Queue<string> characters = new Queue<string>();
        string guardianId = _finalList[pSelectedIndex % _finalList.Count];

        // The queue holds the chosen guardian first, followed by the currently selected character.
        if (guardianId != string.Empty)
        {
            characters.Enqueue(guardianId);
            characters.Enqueue(GameData.currentGameData.SelectedCharacter.id);
            GameManager.Instance.Character.LoadCustomSquad(characters);
            GameManager.Instance.Character.RefreshSelectedCharacter(false, string.Empty);
        }

        _title.text = LocalizationManager.Instance.GetTranslation("LONG_LIVE_THE_QUEEN");
        _title.gameObject.SetActive(true);

        yield return new WaitForSeconds(2);
        _title.gameObject.SetActive(false);
        pCallback();
        _uiAnimator.SetTrigger(Animations.Hide.ToString());
        yield return new WaitForSeconds(1);
        _container.SetActive(false);
    }

    private void Update()
    {
        if (_isActive)
        {
            _visualItem.sprite = CharactersDataSet.Instance.GetCharacter(_finalList[_selectedIndex % _finalList.Count]).menuSprite;
        }
    }

    private IEnumerator ChangeSelected()
    {
        while (_isActive)
        {
            // Draws a value from 0 to 99. The 49 values from 51 to 99 step forward and the 51
            // values from 0 to 50 step back.
            int rand = Random.Range(0, 100);

            if (rand > 50)
            {
                _selectedIndex++;
            }
            else
            {
                _selectedIndex--;
            }

            // Only negative values wrap, here to the last entry: with 4 options, 0 becomes -1 and
            // then 3. Values growing upward are left to the modulo used by the readers.
            if(_selectedIndex < 0)
            {
                _selectedIndex = _finalList.Count - 1;
            }

            yield return new WaitForSeconds(WAIT_TIME_TO_CHANGE);
        }
    }
}
