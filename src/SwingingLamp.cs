using UnityEngine;

/// <summary>
/// Draws a rope between two anchors every frame and keeps the lamp's Rigidbody frozen for 2 seconds
/// after Start.
/// </summary>
public class SwingingLamp : MonoBehaviour
{
    public Transform anchorPoint;  // Assign in Inspector
    public Transform anchorPoint2;  // Assign in Inspector
    public LineRenderer lineRenderer;
    private DistanceJoint2D joint;
    private Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // This overwrites the Inspector reference; the LineRenderer must be on the same object.
        lineRenderer = GetComponent<LineRenderer>();

        // Set up the line renderer positions
        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(0, anchorPoint2.position);  // Position of the point
        lineRenderer.SetPosition(1, anchorPoint.position);  // Position of the anchor (fixed at the top)

        // Prevent the lamp from falling instantly by making it static initially
        rb.simulated = false;

        // Start swinging the lamp after a short delay by invoking a method
        Invoke("StartSwinging", 2f);
    }

    // Update the line renderer's position during the swing
    void Update()
    {
        // Update the points of the line renderer to keep it in sync with the lamp and anchor
        lineRenderer.SetPosition(0, anchorPoint2.position);
        lineRenderer.SetPosition(1, anchorPoint.position);
    }

    // Method to start the swinging motion
    void StartSwinging()
    {
        rb.simulated = true;
    }
}
