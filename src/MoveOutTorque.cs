/*
 * Applies torque each physics step to the first Rigidbody2D found on this object or its children,
 * with its direction set by which side of x = 1 the object is on and its strength growing with the
 * distance from that point.
 */
using UnityEngine;

public class MoveOutTorque : MonoBehaviour
{

    private Rigidbody2D _rb2d;

    public Rigidbody2D rb2d
    {
        get
        {
            if (!_rb2d) { _rb2d = GetComponentInChildren<Rigidbody2D>(); }
            return _rb2d;
        }
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        float center = 1f;
        float diff = transform.position.x - center;
        // Torque is at least 0.5 and grows as 5 times the distance. For example, x 1.3 gives −1.5,
        // and Mathf.Sign(0) = 1 makes x 1 give −0.5.
        float torque = -Mathf.Sign(diff) * Mathf.Max(0.5f, Mathf.Abs(diff * 5f));

        if (torque == 0)
        {
            torque = 0.2f;
        }
        // The value is scaled by the step time before it is applied.
        rb2d.AddTorque(torque * Time.deltaTime);
    }
}
