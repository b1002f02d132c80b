/*
 * Shows or hides its GameObject by language. With English selected (stored value 0), an object set
 * to Show is active and one set to Hide is inactive; any other language reverses this. The check
 * runs at start and again on each language-change event, and the handler is removed when the
 * component is destroyed.
 */
using UnityEngine;

public class IfEnglishHideOrShow : MonoBehaviour
{
    public enum Task
    {
        Hide, Show
    }

    public Task TaskToDo;

    private void Start()
    {
        GameSettings.LanguageChangedEvent += OnLanguageChanged;
        OnLanguageChanged(GameSettings.instance);
    }

    private void OnDestroy()
    {
        GameSettings.LanguageChangedEvent -= OnLanguageChanged;
    }

    private void OnLanguageChanged(GameSettings settings)
    {
        if (settings == null)
            return;

        bool active;
        if (PlayerPrefs.GetInt("Language") == 0) // 0 --> English
        {
            active = (TaskToDo == Task.Show);
        }
        else
        {
            active = (TaskToDo == Task.Hide);
        }

        // Safeguard if this MonoBehaviour is attached to the GameObject to be disabled
        if (this.gameObject != null)
        {
            this.gameObject.SetActive(active);
        }
    }
}
