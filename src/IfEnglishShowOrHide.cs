/*
 * Toggles its GameObject by the "Language" player pref, where 0 is English. English activates
 * objects set to Show and deactivates those set to Hide, and any other language does the opposite.
 * The check runs at start and on every language-change event.
 */
using UnityEngine;

public class IfEnglishShowOrHide : MonoBehaviour
{
    public enum Task
    {
        Hide, Show
    }

    public Task TaskToDo = new Task();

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
        // With no GameSettings instance, the object keeps its current active state.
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
            // Deactivating the object keeps the event subscription, so a later language change can
            // turn the object back on.
            this.gameObject.SetActive(active);
        }
    }
}
