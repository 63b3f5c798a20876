/*
 * Keeps a UI Text showing the translation of a key, refreshing it when enabled, when the key is
 * set and on each LanguageChanged broadcast.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour {
	[SerializeField] private bool _debug;

	private Text _text;
    [SerializeField] private string _textKey = string.Empty;

    public string TextKey
    {
        get
        {
            return _textKey;
        }

        set
        {
            _textKey = value;
            Init();
            _text.text = LocalizationManager.Instance.GetTranslation(_textKey);
        }
    }

    void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so a disabled object still receives
		// changes until it is destroyed.
		Messenger.AddListener(DodgeEventType.LanguageChanged, LanguageChanged);
	}

    private void Init()
    {
        if (_text == null)
        {
            _text = GetComponent<Text>();
        }
    }

	void LanguageChanged()
	{
        Init();
        
		if (_debug)
		{
			Debug.Log("Testing");
		}

		if (_text == null)
		{
			Debug.Log("Gamobject:" + gameObject.name +" is null.",gameObject);
            return;
		}
	

		// Without a manager instance the text is left unchanged and a message is logged.
		if (LocalizationManager.Instance != null)
		{
            _text.text = LocalizationManager.Instance.GetTranslation(_textKey);
		}
		else
		{
			Debug.Log("LocalizationManager needs to be initialized sooner. " + gameObject.name + " cant get the translation.",gameObject);
		}
	}

	void OnEnable()
	{
		LanguageChanged();
	}

	void OnDestroy()
	{
		Messenger.RemoveListener(DodgeEventType.LanguageChanged, LanguageChanged);
	}
}
