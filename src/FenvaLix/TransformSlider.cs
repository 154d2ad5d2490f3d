/*
 * Moves this object vertically each physics step so it follows a grabbed body hanging from a cord,
 * clamped between min and max above its start height. When the grab is near the cord's reach,
 * speed blends toward the speed that closes the gap in one step; otherwise notGrabbedSpeed
 * applies. GetNormalizedSliderPos reports the current height within that band as 0 to 1.
 */
using UnityEngine;

namespace FenvaLix
{
public class TransformSlider : MonoBehaviour
{
    public bool moveUp = true;
    public bool moveDown = true;
    public float max = 1;
    public float reactionSpeed = 1;
    private float fadeDist = 0.05f;
    public Cord cord;
    public VerletGrabbable grabbable;
    private Vector3 startPos;
    public Vector3 velocity => (transform.position - lastPos) / Time.fixedDeltaTime;
    private float speed;
    public float min;
    public float notGrabbedSpeed;

    private float grabOffset;

    void Awake()
    {
        startPos = transform.position;
        // Vertical gap between the grabbed body and the cord's last child, measured once and added
        // back when grabPos is computed.
        grabOffset = grabbable.body.position.y - cord.transform.GetChild(cord.transform.childCount - 1).transform.position.y;
    }

    private Vector3 lastPos;
    public float maxCordExtension;

    void FixedUpdate()
    {
        if (!grabbable)
        {
            return;
        }

        var targetPos = transform.position;

        // Height at which the cord, extended by maxCordExtension, just reaches the grabbed body.
        var grabPos = grabbable.body.position.y + cord.totalLength + grabOffset + maxCordExtension;

        var normalizedProximity = 0f;
        if (grabbable.isGrabbed)
        {
            if (moveUp)
            {
                // Rises from 0 at grabPos to 1 once the slider sits fadeDist below it; at 0.025
                // below, this gives 0.5.
                normalizedProximity += Mathf.InverseLerp(grabPos, grabPos - fadeDist, transform.position.y);
            }

            if (moveDown)
            {
                normalizedProximity += Mathf.InverseLerp(grabPos, grabPos + fadeDist, transform.position.y);
            }
        }
        else
        {
            normalizedProximity = 0;
        }

        // With reactionSpeed 1, this speed covers the whole gap in one step.
        var positionSpeed = (grabPos - transform.position.y) / Time.fixedDeltaTime * reactionSpeed;

        speed = Mathf.Lerp(notGrabbedSpeed, positionSpeed, normalizedProximity);
        targetPos.y += speed * Time.fixedDeltaTime;

        targetPos.y = Mathf.Clamp(targetPos.y, startPos.y + min, startPos.y + max);

        // Stored before moving so that velocity reports the last step's movement.
        lastPos = transform.position;
        transform.position = targetPos;
    }

    public float GetNormalizedSliderPos()
    {
        return Mathf.InverseLerp(startPos.y + min, startPos.y + max, transform.position.y);
    }
}
}
