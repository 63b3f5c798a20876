/*
 * Plays the merge result as two roulette rounds spun by the player, first landing on a color and
 * then on a rarity. _coroutineSection acts as a step counter. InitializeVisualization runs step 0,
 * and each time RouletteScript raises OnRouletteFinish, EndedSpinning starts the step that the
 * previous one recorded. Steps 0 and 1 set the destination sector and open _awaitingPlayerSpin,
 * which SpinRoulette needs before it spins. Step 2 shows the rarity and hands control back to the
 * merge panel and the workshop, and the skip button jumps straight to that ending.
 */
using Rays;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RouletteVisualization : MonoBehaviour
{
    [SerializeField] private MergeButton[] _mergeButtonsRoulette;
    [SerializeField] private RouletteScript _rouletteScript;
    [SerializeField] private ColorSprite _resultColorSprite;
    [SerializeField] private RaritySprite _resultRaritySprite;
    [SerializeField] private GameObject _container;
    [SerializeField] private RouletteLightManager _lightManager;
    [SerializeField] private Animator _swipeHintAnimator;

    private RouletteScript.Sector _colorSector;
    private RouletteScript.Sector _raritySector;
    private bool _awaitingPlayerSpin = false;

    /// <summary>
    /// Converts a merge-button index into the roulette sector it sits on: button 0 maps to sector
    /// 3, 1 to 0, 2 to 2 and 3 to 1, so only four button indices can be looked up.
    /// </summary>
    int[] sectorMapping = new int[] { 3, 0, 2, 1 };

    private MergePanel _parent;
    private Characters.CharacterData _characterData;
    /// <summary>
    /// Holds 0, 1 or 2, the step that CheckAndChooseCoroutine starts next; any other value starts
    /// nothing.
    /// </summary>
    private int _coroutineSection;

    private void Awake()
    {
        _container.SetActive(false);
    }
    /// <summary>
    /// The finish event is only received while this component is enabled.
    /// </summary>
    private void OnEnable()
    {
        _rouletteScript.OnRouletteFinish += EndedSpinning;
    }
    private void OnDisable()
    {
        _rouletteScript.OnRouletteFinish -= EndedSpinning;
    }

    public void Hide()
    {
        _container.SetActive(false);
    }
    public void Show()
    {
        _container.SetActive(true);
    }

    /// <summary>
    /// Both destination sectors are fixed here, before any spin, from the input buttons and the
    /// result character that was already chosen.
    /// </summary>
    public void InitializeVisualization(MergePanel pMergePanel,MergeButton[] pButtonArray, Characters.CharacterData pCharacter)
    {
        _parent = pMergePanel;
        Show();
        _characterData = pCharacter;
        _colorSector = (RouletteScript.Sector)GetColorSector(pButtonArray, pCharacter);
        _raritySector = (RouletteScript.Sector)GetRaritySector(pButtonArray, pCharacter);
        InitializeRouletteVisuals(pButtonArray);
        _coroutineSection = 0;
        CheckAndChooseCoroutine();
        _swipeHintAnimator.SetTrigger("Reset");
        _swipeHintAnimator.SetBool("AnimationPlaying", false);
    }

    private void CheckAndChooseCoroutine()
    {
        if(_coroutineSection == 0)
        {
            StartCoroutine(StartSpinningSequence());
        }
        else if(_coroutineSection == 1)
        {
            StartCoroutine(SecondPartSpinning());
        }
        else if(_coroutineSection == 2)
        {
            StartCoroutine(ThirdPartSpinning());
        }
    }
    /// <summary>
    /// After a 2 s pause it hides cube images and rarity borders so only the color wedges remain,
    /// aims the roulette at the color sector and waits for the player's swipe. Setting the step to
    /// 1 here means the next finish event runs SecondPartSpinning.
    /// </summary>
    private IEnumerator StartSpinningSequence()
    {
        yield return new WaitForSeconds(2);
        DisableCubeVisuals();
        DisableRarityBorder();

        _rouletteScript.SetDestinationSector(_colorSector);

        _awaitingPlayerSpin = true;

        AudioManager.Instance.PlayAudio(AudioTracks.RouletteSpinnable,false);

        _lightManager.DisplayLightMode(RouletteLightManager.LightMode.RotateClockwise);

        _coroutineSection = 1;
        _swipeHintAnimator.SetTrigger("Reset");
        _swipeHintAnimator.SetBool("AnimationPlaying", true);

        yield break;
    }

    /// <summary>
    /// Shows the resulting color, swaps the color wedges for rarity borders and upgrades each
    /// border. It then aims at the rarity sector and waits for a second swipe.
    /// </summary>
    private IEnumerator SecondPartSpinning()
    {
        _resultColorSprite.Initialize(_characterData);
        yield return new WaitForSeconds(2);
        DisableColorWedges();
        EnableRarityBorder();
        yield return new WaitForSeconds(1);


        UpgradeRarityBorder();

        AudioManager.Instance.PlayAudio(AudioTracks.RouletteRarityUpgrade, false);

        _rouletteScript.SetDestinationSector(_raritySector);

        _awaitingPlayerSpin = true;

        _lightManager.DisplayLightMode(RouletteLightManager.LightMode.RotateClockwise);

        _coroutineSection = 2;

    }
    /// <summary>
    /// Shows the resulting rarity, waits 2 s, resets the step to 0 for the next merge and finishes
    /// the sequence.
    /// </summary>
    private IEnumerator ThirdPartSpinning()
    {
        _resultRaritySprite.Enable();
        _resultRaritySprite.Initialize(_characterData);
        yield return new WaitForSeconds(2);

        _coroutineSection = 0;
        _lightManager.DisplayLightMode(RouletteLightManager.LightMode.Static);
        EndSequence();
    }

    /// <summary>
    /// Stopping every coroutine prevents a pending step from running after the sequence has already
    /// ended.
    /// </summary>
    public void OnSkipButtonPressed()
    {
        StopAllCoroutines();
        EndSequence();
    }

    /// <summary>
    /// Reports a result that is not new to the merge panel, then sets the workshop to open at its
    /// latest entry before opening it.
    /// </summary>
    public void EndSequence()
    {
        _parent.OnResultsPanelClosed(false);
        WorkShopMenuState.EnterToLatest = true;
        GeneralMenu.Instance.OnWorkshopButtonPressed();
    }

    /// <summary>
    /// Swipes are ignored unless a step is waiting for one; the flag is then cleared so each round
    /// takes exactly one spin.
    /// </summary>
    public void SpinRoulette(RouletteScript.SpinSpeed pSpeed)
    {
        if(_awaitingPlayerSpin)
        {
            AudioManager.Instance.PlayAudio(AudioTracks.RouletteSpinning, false);

            _rouletteScript.SpinRoulette(pSpeed);
            _lightManager.DisplayLightMode(RouletteLightManager.LightMode.ParallelBlinking);

            _swipeHintAnimator.SetTrigger("Reset");
            _swipeHintAnimator.SetBool("AnimationPlaying", false);

            _awaitingPlayerSpin = false;
        }
    }

    public void EndedSpinning()
    {
        AudioManager.Instance.PlayAudio(AudioTracks.RouletteStop, false);

        CheckAndChooseCoroutine();
    }

    #region CubeVisuals

    private void EnableColorWedges()
    {
        for (int i = 0; i < _mergeButtonsRoulette.Length; i++)
        {
            _mergeButtonsRoulette[i].EnableColorWedge();
        }
    }


    private void DisableColorWedges()
    {
        for (int i = 0; i < _mergeButtonsRoulette.Length; i++)
        {
            _mergeButtonsRoulette[i].DisableColorWedge();
        }
    }

    private void EnableCubeVisuals()
    {
        for (int i = 0; i < _mergeButtonsRoulette.Length; i++)
        {
            _mergeButtonsRoulette[i].EnableCubeImage();
        }
    }

    private void DisableCubeVisuals()
    {
        for (int i = 0; i < _mergeButtonsRoulette.Length; i++)
        {
            _mergeButtonsRoulette[i].DisableCubeImage();
        }
    }

    private void DisableRarityBorder()
    {
        for (int i = 0; i < _mergeButtonsRoulette.Length; i++)
        {
            _mergeButtonsRoulette[i].DisableRarityBorder();
        }
    }

    private void EnableRarityBorder()
    {
        for (int i = 0; i < _mergeButtonsRoulette.Length; i++)
        {
            _mergeButtonsRoulette[i].EnableRarityBorder();
        }
    }

    private void UpgradeRarityBorder()
    {
        for (int i = 0; i < _mergeButtonsRoulette.Length; i++)
        {
            _mergeButtonsRoulette[i].UpgradeRarityBorder();
        }
    }

    #endregion

    #region Initializing
    /// <summary>
    /// Roulette button i receives the character of input button i, so _mergeButtonsRoulette needs
    /// at least as many entries as the input array.
    /// </summary>
    private void InitializeRouletteVisuals(MergeButton[] pButtonArray)
    {
        _rouletteScript.ResetAngle();
        EnableColorWedges();
        EnableRarityBorder();
        EnableCubeVisuals();
        _resultColorSprite.Enable();
        _resultColorSprite.SetNoColor();
        _resultRaritySprite.Disable();

        for (int i = 0; i < pButtonArray.Length; i++)
        {
            _mergeButtonsRoulette[i].DisablePress();
            _mergeButtonsRoulette[i].RemoveCharacter();
            _mergeButtonsRoulette[i].AddCharacter(pButtonArray[i].Data);
        }
    }
    #endregion

    #region DataCalculation
    /// <summary>
    /// Chooses uniformly among the input buttons that share the result's color, then converts that
    /// button index through sectorMapping; matches at buttons 1 and 2, for example, give sector 0
    /// or 2. At least one button must match, because an empty list cannot be indexed.
    /// </summary>
    int GetColorSector(MergeButton[] pButtonArray, Characters.CharacterData pCharacter)
    {
        int returnValue = 0;

        List<int> colorMatches = new List<int>();
        for (int i = 0; i < pButtonArray.Length; i++)
        {
            if (pButtonArray[i].Data.colorType == pCharacter.colorType)
            {
                colorMatches.Add(i);
            }
        }
        int chosenButton = colorMatches[Random.Range(0, colorMatches.Count)];
        returnValue = sectorMapping[chosenButton];

        return returnValue;
    }

    int GetRaritySector(MergeButton[] pButtonArray, Characters.CharacterData pCharacter)
    {
        int returnValue = 0;

        List<int> rarityMatches = new List<int>();
        for (int i = 0; i < pButtonArray.Length; i++)
        {
            // A button matches when its type's integer value plus one equals the result's type, so
            // the result must sit exactly one rarity above at least one input.
            if (pButtonArray[i].Data.characterType + 1 == pCharacter.characterType)
            {
                rarityMatches.Add(i);
            }
        }
        int chosenButton = rarityMatches[Random.Range(0, rarityMatches.Count)];
        returnValue = sectorMapping[chosenButton];

        return returnValue;
    }
    #endregion
}
