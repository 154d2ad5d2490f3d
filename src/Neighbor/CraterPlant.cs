/*
 * Drives a plant's "Growth" animation by hand from planet time instead of letting it play, and
 * publishes its growth stages as flags on the ThingInTheWorld. LateUpdate advances the clip's
 * normalized time and scales the hotspot with it. Update compares the harvest (1) and
 * identification (0.25) thresholds with last frame's values and writes a flag only when one flips.
 * Harvest sends a fully grown plant back to preharvestTime so it regrows from there.
 */
using UnityEngine;

namespace Neighbor {
    public class CraterPlant : MonoBehaviour {
        public float growthDuration = 1f;
        public float preharvestTime = 0.5f;

        public Vector2 hotspotScaleRange = Vector2.one;
            
        protected Animation anim;
        protected AnimationState growthState;

        protected ThingHotspot hotspot;

        private ThingInTheWorld tw;
        private bool lastReadyToHarvest;
        private bool lastIdentifiable;

        public bool readyToHarvest {
            get {
                return growthState.normalizedTime >= 1f;
            }
        }

        public bool identifiable {
            get {
                return growthState.normalizedTime >= 0.25f;
            }
        }

        public void Awake() {
            anim = GetComponent<Animation>();
            hotspot = GetComponent<ThingHotspot>();
            tw = GetComponent<ThingInTheWorld>();

            growthState = anim["Growth"];
            // With speed zero Unity never advances the clip itself, so LateUpdate is the only
            // thing that moves it.
            growthState.speed = 0f;
        }

        public void LateUpdate() {
            // Adds planet time as a fraction of growthDuration. For example, 0.5 planet seconds
            // with growthDuration 2 adds 0.25. Nothing caps the value at 1.
            growthState.normalizedTime += CraterEnvironment.main.planetDeltaTime / growthDuration;

            if(hotspot != null) {
                // Mathf.Lerp clamps its factor, so the scale stays at hotspotScaleRange.y once
                // growth reaches 1 or more.
                hotspot.scale = Mathf.Lerp(hotspotScaleRange.x, hotspotScaleRange.y, growthState.normalizedTime);
            }

            if(growthState.normalizedTime >= 1f) {
                anim.enabled = false;
            } else {
                anim.enabled = true;
            }
        }

        void Update() {
            // Update runs before LateUpdate, so these flags reflect the growth set on the previous
            // frame.
            if(readyToHarvest != lastReadyToHarvest) {
                tw.flags["ready-to-harvest"] = readyToHarvest;
            }
            lastReadyToHarvest = readyToHarvest;

            if(lastIdentifiable != identifiable) {
                tw.flags["identifiable"] = identifiable;
            }
            lastIdentifiable = identifiable;
        }

        public void Harvest() {
            if(readyToHarvest) {
                growthState.normalizedTime = preharvestTime;
            }
        }
    }
}
