/*
 * Shows the shield count, which is stored in the GameManager character's gear and not here.
 * Increase and decrease change the gear and then redraw the text from it. The whole object turns
 * itself off in Classic mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldCounterController : MonoBehaviour
{
    [SerializeField]
    private Text _counterText;

    [SerializeField]
    private Sprite _numberSprite;

    [SerializeField]
    private Sprite _shieldSprite;

    [SerializeField]
    private Image _shieldRenderer;

    private int _shieldsNumber;

    private void Awake()
    {
        // In Classic mode the object is disabled in Awake, so OnEnable and the counter never run
        // there.
        if(GameManager.currentGameMode == Rays.GameMode.Classic)
        {
            this.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        this.Initialize();
    }

    /// <summary>
    /// Shows "0" from a local field without reading the gear's count.
    /// </summary>
    public void Initialize()
    {
        this._shieldsNumber = 0;

        this._counterText.gameObject.SetActive(true);
        this._counterText.text = this._shieldsNumber.ToString();
    }

    public void IncreaseCounter()
    {
        GameManager.Instance.Character.Gear.AddShield();

        this.UpdateText();
    }

    public void DescreaseCounter()
    {
        GameManager.Instance.Character.Gear.DecreaseShield();

        this.UpdateText();
    }

    private void UpdateText()
    {
        this._counterText.text = GameManager.Instance.Character.Gear.ShieldsNumber.ToString();
    }
}
