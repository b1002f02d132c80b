/*
 * At start, puts the saved high score into this object's text when endless mode is on or
 * MenuHighScore is set; otherwise the object is destroyed.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AssignHighScoreToText : MonoBehaviour
{
    private TextMeshProUGUI HS_Text;
    public bool MenuHighScore;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("EndlessMode") == 1 || MenuHighScore)
        {
            HS_Text = GetComponent<TextMeshProUGUI>();

            HS_Text.text = PlayerPrefs.GetInt("HighScore").ToString();
        }
        else
        {
            Destroy(gameObject);
        }

    }


}
