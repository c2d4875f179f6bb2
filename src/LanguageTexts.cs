using UnityEngine;

/// <summary>
/// The words shown for a text key, in the current language.
/// </summary>
public class LanguageTexts : MonoBehaviour
{
    public static LanguageTexts Instance;

    public LanguageTexts_Text[] texts;

    private void Awake()
    {
        Instance = this;
    }

    public string GetText(string _key)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i].key == _key)
            {
                return texts[i].text;
            }
        }

        // A missing key shows itself, so the gap is visible on screen.
        return _key;
    }
}

[System.Serializable]
public class LanguageTexts_Text
{
    public string key;
    public string text;
}
