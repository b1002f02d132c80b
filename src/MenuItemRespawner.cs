using UnityEngine;

/// <summary>
/// Sends menu items that leave this trigger back to where they started.
/// </summary>
public class MenuItemRespawner : MonoBehaviour
{
    private void OnTriggerExit2D(Collider2D collision)
    {
        GameObject g = collision.gameObject;

        if (!g.CompareTag("Grabbable")) { return; } // If not a grabbable object
        // Assumes every object tagged Grabbable carries an Item component.
        if (!g.GetComponent<Item>().menuItem) { return; } // If it is not a menu item

        g.transform.position = g.GetComponent<Item>().startPos; // Respawn menu items if they can be respawned (use start pos)
    }
}
