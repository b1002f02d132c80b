/*
 * Runs the score display for endless mode, which is switched by the "EndlessMode" player pref.
 * When the mode is on, Start restores the saved run score and high score into the score and
 * high-score texts and fades the score in over four seconds; when it is off, all those texts are
 * hidden. AddScore turns the remaining round time into points and saves the total. When the high
 * score is beaten it updates and submits it, and then it animates the shown score toward the new
 * total. INSTANCE is assigned in Start, not in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndlessLogic : MonoBehaviour
{
    public static EndlessLogic INSTANCE;
    public TextMeshProUGUI ScoreLabel;
    public TextMeshProUGUI ScoreVal, PauseMenuHighScoreLabel, PauseMenuHighScoreVal, EndScreenHighScoreLabel, EndScreenHighScoreVal;

    public float TotalScore = 0;
    public int HighScore = 0;

    private Coroutine _scoreCoroutine;
    /// <summary>
    /// The value on screen, kept apart from TotalScore so that a restarted animation continues from
    /// wherever the last one stopped.
    /// </summary>
    private float _displayedScore = 0f;

    void Start()
    {
        INSTANCE = this;

        if (PlayerPrefs.GetInt("EndlessMode", 0) == 1)
        {
            int finalScore = PlayerPrefs.GetInt("EndlessScore");
            HighScore = PlayerPrefs.GetInt("HighScore", 0);

            // Update the UI
            ScoreVal.text = finalScore.ToString();
            PauseMenuHighScoreVal.text = HighScore.ToString();
            PauseMenuHighScoreVal.enabled = true;
            PauseMenuHighScoreLabel.enabled = true;
            EndScreenHighScoreVal.text = HighScore.ToString();
            EndScreenHighScoreVal.enabled = true;
            EndScreenHighScoreLabel.enabled = true;
            ScoreLabel.enabled = true;
            ScoreVal.enabled = true;
            TotalScore = finalScore;
            _displayedScore = finalScore;
            StartCoroutine(FadeInAlpha());
        }
        else
        {
            ScoreLabel.enabled = false;
            ScoreVal.enabled = false;
            PauseMenuHighScoreLabel.enabled = false;
            PauseMenuHighScoreVal.enabled = false;
            EndScreenHighScoreLabel.enabled = false;
            EndScreenHighScoreVal.enabled = false;
        }
    }

    public void AddScore(float RemainingTime)
    {

        // Each second left is worth ten points, and the total is rounded after adding: 3.26 s adds
        // 32.6, so a total of 100 becomes 132.6 and then 133.
        float roundTimeDifference = 10 * RemainingTime;

        TotalScore += roundTimeDifference;
        TotalScore = Mathf.Round(TotalScore);

        int finalScore = (int)TotalScore;

        // Save the updated score to PlayerPrefs
        PlayerPrefs.SetInt("EndlessScore", finalScore);
        PlayerPrefs.Save();

        // Only a strictly higher score updates the pause-menu and end-screen texts, the saved high
        // score and the leaderboard submission.
        if (finalScore > HighScore)
        {
            HighScore = finalScore;
            if (PauseMenuHighScoreVal != null)
            {
                PauseMenuHighScoreVal.text = HighScore.ToString();
            }
            if (EndScreenHighScoreVal != null)
            {
                EndScreenHighScoreVal.text = HighScore.ToString();
            }

            PlayerPrefs.SetInt("HighScore", HighScore);
            PlayerPrefs.Save();
            LeaderboardManager.INSTANCE.SendPlayerHighScoreToSteam();
        }

        // Stopping the old animation first lets the new one start from the value already shown
        // instead of jumping back.
        if (_scoreCoroutine != null)
        {
            StopCoroutine(_scoreCoroutine);
        }

        _scoreCoroutine = StartCoroutine(AnimateScore());
    }

    private IEnumerator AnimateScore()
    {
        float animationDuration = 1f; // default 1 second
        float timer = 0f;
        // Start sets _displayedScore to the saved score, so the first score counts up from there.
        float startingScore = _displayedScore;

        while (timer < animationDuration)
        {
            timer += Time.deltaTime;
            // Mathf.Lerp clamps its factor to one, so a last frame that overshoots one second
            // still lands on TotalScore.
            _displayedScore = Mathf.Lerp(startingScore, TotalScore, timer / animationDuration);
            ScoreVal.text = Mathf.RoundToInt(_displayedScore).ToString();
            yield return null; // wait for the next frame
        }

        // Ensure the score is exactly at the target value at the end
        _displayedScore = TotalScore;
        ScoreVal.text = Mathf.RoundToInt(_displayedScore).ToString();
    }
   
    private IEnumerator FadeInAlpha()
    {
        // Both texts take the label's RGB with alpha zero, so the value is drawn in the label's
        // colour during and after the fade.
        Color labelColor = ScoreLabel.color;
        labelColor.a = 0f;

        ScoreLabel.color = labelColor;
        ScoreVal.color = labelColor;

        float timer = 0f;
        float duration = 4f; // 4 seconds

        while (timer < duration)
        {
            timer += Time.deltaTime;
            labelColor.a = Mathf.Lerp(0f, 1f, timer / duration);

            ScoreLabel.color = labelColor;
            ScoreVal.color = labelColor;

            yield return null; // wait for the next frame
        }

        labelColor.a = 1f;

        ScoreLabel.color = labelColor;
        ScoreVal.color = labelColor;
    }
}
