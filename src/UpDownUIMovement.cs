/*
 * Bobs an object around its starting local position, using cosine on y and sine on x. Each
 * instance gets a random phase and a small frequency change, so copies drift out of step. Start
 * records the rest position and the random values. Every physics step, FixedUpdate rebuilds the
 * offset from that rest position, or snaps back to it when disabled.
 */
using UnityEngine;

public class UpDownUIMovement : MonoBehaviour
{
    public bool Enabled;

    // How high the object will bounce
    [Space(20)]
    public float amplitude = 0.5f;
    // How fast the object will bounce
    public float frequency = 1f;
    public bool intense;

    [Space(20)]
    public bool xAxis;
    public bool yAxis;

    [Space(20)]
    [Tooltip("Allows OffsetValue to go down to -2 (vs only to 0)")]
    public bool negativeOffsetValue;
    [HideInInspector] public float OffsetValue;
    [HideInInspector] public float OffsetFreqValue;

    public bool reversed;

    Vector3 posOffset = new Vector3();
    Vector3 tempPos = new Vector3();

    // Start is called before the first frame update
    void Start()
    {
        // Getting the current position
        posOffset = transform.localPosition;

        // Phase offset in seconds: 0 to 2, or -2 to 2 with negativeOffsetValue.
        if (!negativeOffsetValue)
        {
            OffsetValue = Random.Range(0.0F, 2F);
        }
        else
        {
            OffsetValue = Random.Range(-2F, 2F);
        }

        // Frequency change; with frequency 1, the y cycle lasts between about 1.67 and 2.5
        // seconds.
        OffsetFreqValue = Random.Range(-0.2f, 0.2f);
    }

    void FixedUpdate()
    {
        if (Enabled)
        {
            tempPos = posOffset;

            if (yAxis)
            {
                // Cosine is even, so the minus sign does not alter Y. Amplitude 0.5 keeps y within
                // ±0.5, or ±2 when intense.
                float Y = Mathf.Cos((Time.fixedTime + OffsetValue) * -Mathf.PI * (frequency + OffsetFreqValue)) * amplitude * (intense ? 4 : 1);
                if (!reversed)
                {
                    tempPos.y += Y;
                }
                else
                {
                    tempPos.y -= Y;
                }


            }

            if (xAxis)
            {
                // The offset terms cancel to zero here, and the extra factor 2 makes x cycle twice
                // as fast as y.
                float X = Mathf.Sin((Time.fixedTime + (OffsetValue - OffsetValue)) * Mathf.PI * (frequency + OffsetFreqValue) * 2) * amplitude * (intense ? 4 : 1);
                if (!reversed)
                {
                    tempPos.x += X;
                }
                else
                {
                    tempPos.x -= X;
                }


            }

            transform.localPosition = tempPos;
        }
        else
        {
            transform.localPosition = posOffset;
        }

    }
}
