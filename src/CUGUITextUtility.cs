/*
 * Replaces a Text's content with its localized string, using the text authored in the component as
 * the lookup key, and can reveal the text one character at a time. Disabling puts the authored
 * text back, and enabling restores the localized one once it exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class CUGUITextUtility : MonoBehaviour
{
	public bool isLocalization = true;
	public bool isAutoTyping = false;
	public float totalTimeAutoTyping = 0.0f;

	private Text text;
	private string key;
	private string defaultText;
	private string localizeText;
	private bool isInited;

	private float characterDelay;
	private string autoTypingText;

    void Awake()
    {
		if (isLocalization || isAutoTyping)
		{
            if (text == null)
            {
                text = GetComponent<Text>();
                defaultText = text.text;
            }
		}
    }

    void OnEnable()
    {
		if (isLocalization || isAutoTyping)
		{
			if(isInited == true)
			{
				text.text = localizeText;
			}
		}
    }

    void OnDisable()
    {
		if (isLocalization || isAutoTyping)
		{
            text.text = defaultText;
		}
    }

    void Start()
    {
		if (isLocalization)
		{
			// Registers with the language manager and loads the default language if none is loaded
			// yet.
			CLanguageManager.AddLocalize(this);
            if (CLanguageManager.IsLanguageLoaded() == false)
            {
                CLanguageManager.LoadDefaultLanguage();
            }
            LocalizeText();
        }

		if (isAutoTyping)
		{
			AutoTyping();
		}
	}

	public void LocalizeText()
	{
		if (isLocalization)
		{
            // The key is captured from the displayed text only once, so later calls look up the
            // same key rather than an already translated string.
            if (string.IsNullOrEmpty(key))
            {
                key = (text != null) ? text.text : string.Empty;
            }
            text.text = CLanguageManager.LoadKey(key);
            localizeText = text.text;
            isInited = true;
        }
	}

	public void AutoTyping()
	{
        autoTypingText = text.text;
        // 2 seconds over 40 characters gives 0.05 seconds per character; the Text component runs
        // the coroutine.
        characterDelay = totalTimeAutoTyping / autoTypingText.Length;
        text.StartCoroutine(TypingText(text, autoTypingText, characterDelay));
    }

	private IEnumerator TypingText(Text textElement, string text, float characterDelay)
	{
		textElement.text = string.Empty;

		for (int i = 0; i < text.Length; i++) 
		{
			textElement.text += text[i];
			yield return new WaitForSeconds (characterDelay);
		}
	}
}
