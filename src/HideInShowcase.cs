/*
 * Empty component with no behavior of its own; it serves as a marker.
 */
using UnityEngine;

public class HideInShowcase : MonoBehaviour
{
}
