/*
 * Shows one achievement from the manager's shared data on a UI card: its name, its description and
 * its icon, or the placeholder sprite when the icon is missing. Start fills the card once, and
 * SetInfo can be called again to refresh it. The card and every child Image and TextMeshPro text
 * are drawn fully opaque when the achievement is achieved and at 0.2 alpha when it is not.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementReader : MonoBehaviour
{
    [Header("Achievement Index To Read")]
    public int index;

    [Header("UI Components")]
    public TextMeshProUGUI achievementName;
    public TextMeshProUGUI achievementDescription;
    public Image achievementIcon;

    [Header("Placeholder Sprite")]
    public Sprite placeholderSprite;

    private void Start()
    {
        SetInfo();
    }

    public void SetInfo()
    {
        // An empty achievement array skips the whole refresh and leaves the card as it was.
        if(AchievementManager.instance.achievementData.achievements.Length > 0)
        {
            AchievementInfomation thisAchievement = AchievementManager.instance.achievementData.achievements[index];

            achievementName.text = thisAchievement.Name;
            achievementDescription.text = thisAchievement.Description;

            // Fall back to placeholder icon if needed
            if (thisAchievement.Icon != null)
                achievementIcon.sprite = thisAchievement.Icon;
            else
                achievementIcon.sprite = placeholderSprite;


            if (thisAchievement.isAchieved) // recursively show!
                ChangeAlphaRecursive(gameObject, 1f);
            else
                ChangeAlphaRecursive(gameObject, 0.2f);
        }       
    }

    /// <summary>
    /// Visits the object and then each descendant depth-first, changing only the alpha channel so
    /// each element keeps its own colour.
    /// </summary>
    private void ChangeAlphaRecursive(GameObject obj, float alpha)
    {
        // Check if it has an Image component
        Image img = obj.GetComponent<Image>();
        if (img != null)
        {
            Color color = img.color;
            color.a = alpha;
            img.color = color;
        }

        // Check if it has a Text component
        TextMeshProUGUI txt = obj.GetComponent<TextMeshProUGUI>();
        if (txt != null)
        {
            Color color = txt.color;
            color.a = alpha;
            txt.color = color;
        }

        // Recursively go through children
        foreach (Transform child in obj.transform)
        {
            ChangeAlphaRecursive(child.gameObject, alpha);
        }
    }
}
