/*
 * Runs a pedestal that takes an offered Thing, spawns a copy at offeringPosition, and swaps it for
 * the Thing named by its transmog once the pedestal's position leaves the main camera's view.
 * SetOffering also sets the "used-slab" flag and moves the spawned object into this object's
 * scene. LateUpdate disables the hotspot and collider while an offering or replacement reference
 * is set, and enables them only when both compare null.
 */
using System;
using UnityEngine;

namespace Neighbor
{
    public class Transmogrifier : MonoBehaviour
    {
        public static Transmogrifier main;

        public Transform offeringPosition;

        ThingInTheWorld offering;

        ThingInTheWorld replacement;

        [NonSerialized]
        public ThingHotspot hotspot;

        bool onScreen;
        bool wasOnScreen;

        BoxCollider boxCollider;

        void Awake()
        {
            // The last Transmogrifier to wake becomes main.
            main = this;

            hotspot = GetComponent<ThingHotspot>();
            boxCollider = GetComponent<BoxCollider>();
        }

        public void SetOffering(Thing thing)
        {
            AllTheThings.main.flags["used-slab"] = true;

            offering = AllTheThings.main.SpawnThing(thing.name, offeringPosition.position);
            PositionOffering(offering.gameObject);

            UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(offering.gameObject, gameObject.scene);

            DisableInteraction();
        }

        void Update()
        {
            Vector3 viewportPos = NeighborCamera.main.WorldToViewportPoint(transform.position);
            // Bounds are strict and z is not checked, so a point exactly on an edge counts as off
            // screen.
            if (viewportPos.x > 0 && viewportPos.x < 1 &&
                viewportPos.y > 0 && viewportPos.y < 1)
            {
                onScreen = true;
            }
            else
            {
                onScreen = false;
            }

            // Fires once on the frame the position goes from on screen to off screen.
            if (!onScreen && wasOnScreen)
            {
                LeftScreen();
            }

            wasOnScreen = onScreen;
        }

        void LeftScreen()
        {
            // Swap out and spawn new
            if (offering != null)
            {
                // Swaps only while an offering exists; the replacement spawns at the same spot
                // with its own random yaw.
                replacement = AllTheThings.main.SpawnThing(offering.thing.transmog, offeringPosition.position);
                PositionOffering(replacement.gameObject);

                Destroy(offering.gameObject);
                offering = null;
            }
        }

        void PositionOffering(GameObject go)
        {
            go.transform.position = offeringPosition.position;
            // Rotate adds to the current rotation, giving a yaw between -30 and 30 degrees around
            // the local y axis.
            go.transform.Rotate(0, UnityEngine.Random.Range(-30.0f, 30.0f), 0);
        }

        void DisableInteraction()
        {
            hotspot.enabled = false;
            boxCollider.enabled = false;
        }

        void EnableInteraction()
        {
            hotspot.enabled = true;
            boxCollider.enabled = true;
        }

        void LateUpdate()
        {
            // Runs every frame, so it overrides the DisableInteraction call in SetOffering as soon
            // as both references compare null.
            if (offering == null && replacement == null)
            {
                EnableInteraction();
            }
            else
            {
                DisableInteraction();
            }
        }
    }
}
