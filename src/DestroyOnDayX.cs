/*
 * Destroys this object at start when the current level equals DayX, which is 7 by default.
 */
using UnityEngine;

public class DestroyOnDayX : MonoBehaviour
{
    public int DayX = 7;
    void Start()
    {
        print("Destroy the Continue button on day "+ DayX);
        if (LevelManager.instance.GetCurrentLevel() == DayX)
        {            
            Destroy(this.gameObject);
        }
    }

}
