/*
 * Sets the Text on this object to the localized string for key and the current font, on Start and
 * on each SetText call.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    public string key;

    private void Start()
    {
        SetText();
    }

    public void SetText()
    {
        Text txt = GetComponent<Text>();
        txt.text = LocalizationManager.Instance.GetLocalizedValue(key);
        txt.font = LocalizationManager.Instance.currentFont;

    }
}
