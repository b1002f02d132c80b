using UnityEngine;
using TMPro;

public class ShowcaseTimeOuter : MonoBehaviour
{
    public GameObject timerCanvas;
    public TextMeshProUGUI timeText;

    private void Start()
    {
        // The timer canvas always starts hidden, whatever its state in the scene.
        timerCanvas.SetActive(false);
    }
}
