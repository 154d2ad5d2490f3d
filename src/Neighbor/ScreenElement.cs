/*
 * Places an object in a ScreenLayer's 0–1 viewport space by projecting a tracked world transform
 * or world point through that layer's camera, and can hold the cursor at a fixed offset from it.
 * It registers with ScreenManager on Awake, marks the manager's active list dirty on enable or
 * disable, and unregisters on destroy or deactivate. ScreenLayer calls UpdateLayer on it.
 * LockCursor, UpdateCursor and ReleaseCursor keep Cursor's screen-space enter and exit calls
 * paired.
 */
using System;

using UnityEngine;

namespace Neighbor
{
    public class ScreenElement : MonoBehaviour
    {
        public Transform trackTransform;

        public Vector3 trackPosition
        {
            get
            {
                return _trackPosition;
            }
            set
            {
                // If we're setting a value here, reset to tracking (disable tracking transform)
                track = true; // Track..track..get it?

                // track stays true after this; nothing in this class sets it back to false.
                trackTransform = null;

                _trackPosition = value;
            }
        }

        public void Awake()
        {
            // ScreenManager.main must already be assigned when this runs.
            ScreenManager.main.RegisterElement(this);
        }

        public void OnEnable()
        {
            ScreenManager.main.markUpdateElements = true;
        }

        public void OnDisable()
        {
            ScreenManager.main.markUpdateElements = true;
        }

        public void OnDestroy()
        {
            ScreenManager.main.UnregisterElement(this);
        }
        
        /// <summary>
        /// If OnDestroy runs later, its second Remove finds nothing and leaves the list unchanged.
        /// </summary>
        public void OnDeactivate()
        {
            ScreenManager.main.UnregisterElement(this);
        }

        public void LockCursor()
        {
            cursorLock = true;

            Cursor.main.EnterScreenSpace();

            lastCursorPosition = Cursor.main.screenPosition;

            // Records where the cursor sits relative to the element so later updates can carry it
            // along.
            cursorOffset = lastCursorPosition - transform.position;
        }
        
        public void ReleaseCursor()
        {
            if (cursorLock)
            {
                cursorLock = false;

                Cursor.main.ExitScreenSpace();
            }
        }

        public void UpdateCursor()
        {
            if (cursorLock)
            {
                // Any change to the cursor since the last call is added to the offset, and the
                // cursor is then placed relative to the element's new position. E.g. if the
                // element moved (0.1, 0) and the cursor was moved (0, 0.05), the cursor ends up
                // moved by (0.1, 0.05).
                cursorOffset += Cursor.main.screenPosition - lastCursorPosition;

                Cursor.main.screenPosition = transform.position + cursorOffset;

                lastCursorPosition = Cursor.main.screenPosition;
            }
        }

        public void UpdateLayer(ScreenLayer layer, bool render = false)
        {
            aspect = layer.GetComponent<Camera>().aspect;

            // Update our screen position based on a position we're tracking
            Vector3 position;
            // A tracked transform takes priority over _trackPosition and switches tracking on.
            if (trackTransform != null)
            {
                track = true;

                position = trackTransform.position;
            }
            else
            {
                position = _trackPosition;
            }

            if (track)
            {
                // Converts the world point to 0–1 viewport x and y for this layer's world camera.
                position = layer.GetComponent<Camera>().WorldToViewportPoint(position); // Don't use ScreenLayer.main as we're rendering out of bounds
                // Depth is replaced by Maths.Normalize of z against that camera's near and far
                // clip planes.
                position.z = Maths.Normalize(position.z, layer.GetComponent<Camera>().nearClipPlane, layer.GetComponent<Camera>().farClipPlane);

                transform.position = position;
            }

            // Runs on every call even when not tracking, so on an untracked element it is applied
            // again to its own previous output.
            if (positionFilter != null)
            {
                transform.position = positionFilter(transform.position);
            }

            // OnPreCull passes render as true, so the cursor is only corrected in non-render
            // passes and not once per camera render.
            if (track && !render)
            {
                UpdateCursor();
            }
        }

        [NonSerialized]
        [HideInInspector]
        public bool cursorLock;

        [NonSerialized]
        [HideInInspector]
        public bool track;

        [NonSerialized]
        [HideInInspector]
        public float aspect = 1;

        [NonSerialized]
        [HideInInspector]
        public Func<Vector3, Vector3> positionFilter;

        protected Vector3 _trackPosition;

        protected Vector3 cursorOffset;
        protected Vector3 lastCursorPosition;
    }
}
