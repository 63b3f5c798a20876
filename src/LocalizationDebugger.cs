/*
 * Shows a debug panel with the current language name and buttons that step through languages
 * through LocalizationManager; UpdateVisuals shows or hides the panel according to the static
 * debug flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationDebugger : MonoBehaviour
{
    [SerializeField] private Text _languageText;
    [SerializeField] private GameObject _container;
    
    private static LocalizationDebugger _instance;
    public static LocalizationDebugger Instance
    {
        get { return _instance; }
    }
    private void Start()
    {
        // UpdateVisuals reads this static reference, so it must not be called before Start has run
        // on an instance.
        _instance = this;
        UpdateVisuals();
    }

    public static bool debugingLanguage = false;

    public static void UpdateVisuals()
    {
        if (debugingLanguage)
        {
            _instance.Show();
        }
        else
        {
            _instance.Hide();
        }
    }

    public void Show()
    {
        _languageText.text = LocalizationManager.Instance.GetCurrentLanguageName();
        _container.SetActive(true);
    }

    public void Hide()
    {
        _container.SetActive(false);
    }
    
    public void OnPrevLanguageButtonPressed()
    {
        LocalizationManager.Instance.ChangePreviousLanguage();
        // Shows the translation keyed by the upper-cased language name, e.g. Spanish looks up
        // "SPANISH", whereas Show writes the raw name.
        _languageText.text = LocalizationManager.Instance.GetTranslation(LocalizationManager.Instance.GetCurrentLanguageName().ToUpper());
    }

    public void OnNextLanguageButtonPressed()
    {
        LocalizationManager.Instance.ChangeNextLanguage();
        _languageText.text = LocalizationManager.Instance.GetTranslation(LocalizationManager.Instance.GetCurrentLanguageName().ToUpper());
    }

}
