using UnityEngine;

/// <summary>
/// At scene start the camera is rotated 180 degrees about z when EnableAusMode is 1, turning the
/// view upside down.
/// </summary>
public class CameraFlipper : MonoBehaviour
{
    public GameObject mainCamera;

    // Start is called before the first frame update
    void Start()
    {
        if(PlayerPrefs.GetInt("EnableAusMode", 0) == 1)
        {
            mainCamera.transform.rotation = Quaternion.Euler(0, 0, 180);
    
        }
    }
}
