using UnityEngine;

/// <summary>
/// DemoSprite is not read anywhere in this class.
/// </summary>
public class DemoEditionTitleCardSwapper : MonoBehaviour
{
    public Sprite DemoSprite;

    // Start is called before the first frame update
    void Start()
    {
            
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
