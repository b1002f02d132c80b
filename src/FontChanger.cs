/*
 * Sets the TextMeshPro font from the language index stored under PlayerPrefs "Language". It
 * applies the font on enable and on start, and again whenever GameSettings raises
 * LanguageChangedEvent.
 */
using UnityEngine;
using TMPro;

public class FontChanger : MonoBehaviour
{
    private TextMeshProUGUI textComponent;

    public TMP_FontAsset font_Primary;
    public TMP_FontAsset font_Secondary;
    public TMP_FontAsset font_zhCN;

    void Start()
    {
        GetCurrentVals();
        ChangeFont(GameSettings.instance);
    }

    private void ChangeFont(GameSettings gameSettings)
    {
        // OnEnable runs before Start and calls this, so the component has to be fetched here
        // first.
        GetCurrentVals();

        // A missing key reads as 0, and unknown indexes hit the default; both give font_Primary.
        // The gameSettings argument is not read.
        switch (PlayerPrefs.GetInt("Language"))
        {
            case 0: textComponent.font = font_Primary; break; //English
            case 1: textComponent.font = font_Primary; break; //Swedish
            case 2: textComponent.font = font_Primary; break; //German
            case 3: textComponent.font = font_Primary; break; //French
            case 4: textComponent.font = font_Primary; break; //Spanish
            case 5: textComponent.font = font_Secondary; break; //Russian
            case 6: textComponent.font = font_Secondary; break; //Japanese
            case 7: textComponent.font = font_Secondary; break; //Korean
            case 8: textComponent.font = font_zhCN; break; //Chinese
            case 9: textComponent.font = font_Secondary; break; //Hebrew
            default: textComponent.font = font_Primary; break; //Default
        }
    }

    void GetCurrentVals()
    {
        if (textComponent == null)
        {
            textComponent = GetComponent<TextMeshProUGUI>();
        }
    }

    void OnEnable()
    {
        ChangeFont(GameSettings.instance);
        // OnDisable removes the handler, so disabled objects stop getting language changes.
        GameSettings.LanguageChangedEvent += ChangeFont;
    }
    void OnDisable()
    {
        GameSettings.LanguageChangedEvent -= ChangeFont;
    }
}
