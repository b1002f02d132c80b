using UnityEngine;

/// <summary>
/// Update only checks DayStarted and does nothing else.
/// </summary>
public class ClockLogic : MonoBehaviour
{
    public GameObject RotationPoint;
    public bool DayStarted;
    public float DaySpeedMultiplayer;
    public float DayPercentage;




    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (DayStarted == true)
        {

        }
    }
}
