/*
 * Controls the grab handle at a cord's end. SetHidden either parks the handle at hideOffset from
 * its starting position and shifts the loose cord links by the same amount, or frees it with a
 * small push and plays the enter sound. Each frame, Update releases every grab once the cord is
 * stretched past a threshold, but only while the cord's start slider sits at its minimum.
 */
using UnityEngine;

namespace FenvaLix
{
    public class CordHandle : MonoBehaviour
    {
        private VerletGrabbable _grabbable;

        public VerletGrabbable grabbable
        {
            get
            {
                if (!_grabbable) { _grabbable = GetComponent<VerletGrabbable>(); }
                return _grabbable;
            }
        }

        private VerletPhysics.VerletBody _body;

        public VerletPhysics.VerletBody body
        {
            get
            {
                if (!_body) { _body = GetComponent<VerletPhysics.VerletBody>(); }
                return _body;
            }
        }

        private TransformSlider cordStartSlider;
        public Cord cord;

        Vector2 startPos;

        void Awake()
        {
            // The start position is taken in Awake, before physics moves the body, and hiding is
            // measured from it. The cord field must already be assigned here.
            startPos = body.position;
            cordStartSlider = cord.cordStart.GetComponent<TransformSlider>();
        }

        public SoundDefinition enterSound;

        private float maxThreshold = 0.05f;
        public bool autoRelease = true;

        public void SetHidden(bool hidden)
        {
            // A fixed body is not moved by the solver, so while hidden the handle stays where it
            // is put.
            body.isPositionFixed = hidden;
            if (hidden)
            {
                body.position = startPos + hideOffset;
                // Only links that are not fixed are shifted, so the chain moves along with the
                // handle instead of being stretched across the jump.
                for (int i = 0; i < cord.transform.childCount; i++)
                {
                    VerletPhysics.VerletBody b = cord.transform.GetChild(i).GetComponent<VerletPhysics.VerletBody>();
                    if (b && !b.isPositionFixed)
                    {
                        b.position += hideOffset;
                    }
                }
            }
            else
            {
                // Unhiding only frees the body and nudges it to the right. It is not moved back to
                // startPos.
                body.AddForce(Vector3.right * 1f);
            }
            if (!hidden) { enterSound.Play(gameObject); }
        }

        public Vector2 hideOffset = new Vector2(0.02f, 0.5f);

        // Update is called once per frame
        void Update()
        {
            // Automatically release when extended.
            if (autoRelease)
            {
                bool cordStartExtended = false;
                if (cordStartSlider)
                {
                    // The slider counts as extended as soon as its local y is above its minimum.
                    if (cordStartSlider.transform.localPosition.y > cordStartSlider.min)
                    {
                        cordStartExtended = true;
                    }
                }

                if (!cordStartExtended)
                {
                    // Release all if currently held
                    if (InputManager.firstInput && InputManager.firstInput.grabbedObj != null)
                    {
                        // The threshold is 0.05 world units past the rest length. For example,
                        // rest length 2 and distance 2.06 trigger a release.
                        bool shouldRelease = cord.normalizedCordExtension > maxThreshold;
                        if (shouldRelease)
                        {
                            InputManager.instance.ReleaseAll();
                        }
                    }
                }
            }
        }
    }
}
