using UnityEngine;

public class ShowIfEndless : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Hides this object for the scene unless the EndlessMode pref is nonzero.
        if(PlayerPrefs.GetInt("EndlessMode") == 0)
        {
            this.gameObject.SetActive(false);
        }
    }
}
