/*
 * Plays a random clip from a named sound collection each time an animation event calls
 * OnAnimationSoundEvent, using the event's string parameter as the collection name. Awake seeds a
 * last-played index for each collection, finds the idle animation state, and caches the first
 * AudioSource with its starting volume. Start subscribes each replacement entry to its enable and
 * disable events, which fill or clear a map that redirects one collection name to another before a
 * clip is picked. When a screen panner is present, it scales the volume and pitch and sets the
 * stereo pan.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Neighbor
{
	[Serializable]
	public class AnimationEventSoundCollection
	{
		public string name;
		public AudioClip[] sounds;
		public float pitch = 1;
		public float volume = 1;
	}

	[Serializable]
    public class AnimationEventSoundCollectionReplacementEvent
    {
        public string enableReplacementEventName;
        public string disableReplacementEventName;
        
        public string oldCollectionName;
        public string newCollectionName;
    }

    public class AnimationEventSounds : MonoBehaviour
    {
        public string idleStateAnimationNameEnding = "Idle";
        public float minAnimationWeightToTrigger = 0.3f;

        public List<AnimationEventSoundCollection> soundCollections;

        public List<AnimationEventSoundCollectionReplacementEvent> replacementEvents;

        [HideInInspector]
        [NonSerialized]
        public float baseVolume;

        Dictionary<string, int> lastPlayedClipIndices;
        Dictionary<string, string> collectionReplacementMap;
        AnimationState idleState;
        AudioSource eventSource;
        PanSoundByScreenPosition screenPanner;

        void Awake()
        {
            lastPlayedClipIndices = new Dictionary<string, int>();
            foreach (AnimationEventSoundCollection collection in soundCollections)
            {
                // Seeding with a random index means the first pick in GetRandomClip steers away
                // from a random clip rather than always from clip 0; collections sharing a name
                // overwrite each other's entry here.
                lastPlayedClipIndices[collection.name] = UnityEngine.Random.Range(0, collection.sounds.Length);
            }

            // An empty ending skips the search and leaves idleState null, which lets every event
            // pass the idle check.
            if (idleStateAnimationNameEnding != string.Empty)
            {
                Animation animation = GetComponent<Animation>();

                foreach (AnimationState state in animation)
                {
                    // If several states end with the suffix, the last one enumerated wins.
                    if (state.name.EndsWith(idleStateAnimationNameEnding))
                    {
                        idleState = state;
                    }
                }
            }

            collectionReplacementMap = new Dictionary<string, string>();

            // Only the first AudioSource is used; baseVolume keeps its starting volume so each
            // play sets volume as a multiple of it instead of compounding the previous play's
            // volume.
            eventSource = GetComponents<AudioSource>()[0];
            baseVolume = eventSource.volume;

            screenPanner = GetComponent<PanSoundByScreenPosition>();
        }

        private void Start()
        {
            foreach (var replacement in replacementEvents)
            {
                var replacementCopy = replacement; // Can't wrap replacement in closure below without copying

                // Each listener closes over its own entry, so an enable event only installs that
                // entry's mapping.
                EventManager.AddEventListener(replacement.enableReplacementEventName, delegate { OnEnableReplacement(replacementCopy); });
                EventManager.AddEventListener(replacement.disableReplacementEventName, delegate { OnDisableReplacement(replacementCopy); });
            }
        }

        /// <summary>
        /// Rerolls until the index differs from the last one played, with at most four draws
        /// (attempts 3, 2, 1, 0). With three clips and last index 2, a first draw of 2 and a second
        /// of 0 stops at 0 and stores it; a one-clip collection always ends at 0. A name absent
        /// from soundCollections at Awake throws at the dictionary lookup.
        /// </summary>
        AudioClip GetRandomClip(string collectionName)
        {
            var collection = soundCollections.Find(c => c.name == collectionName);
            int lastIndex = lastPlayedClipIndices[collectionName];
            int newIndex = lastIndex;
            int attempts = 3;
            while (lastIndex == newIndex && attempts >= 0)
            {
                attempts--;
                newIndex = UnityEngine.Random.Range(0, collection.sounds.Length);
            }

            lastPlayedClipIndices[collectionName] = newIndex;
            return collection.sounds[newIndex];
        }

        public void OnAnimationSoundEvent(AnimationEvent e)
        {
            // Plays when there is no idle state, or when idle weighs under 0.5 and this event's
            // own state weighs at least minAnimationWeightToTrigger; e.g. idle 0.4 and walk 0.6
            // with threshold 0.3 plays, while idle 0.6 suppresses it.
            if ((idleState == null) || (idleState.weight < 0.5f && e.animationState.weight >= minAnimationWeightToTrigger))
            {
                float relativeVolume = 1.0f;
                float dopplerPitch = 1.0f;

                // Without a panner both factors stay 1 and panStereo keeps whatever value it last
                // had.
                if (screenPanner != null)
                {
                    relativeVolume = screenPanner.calculatedVolume;
                    dopplerPitch = screenPanner.calculatedDopplerPitch;

                    eventSource.panStereo = screenPanner.calculatedPan;
                }

                string collectionName = e.stringParameter;

                // Apply any replacements
                if (collectionReplacementMap.ContainsKey(collectionName))
                {
                    // Only one hop is applied; a replacement target that is itself mapped is not
                    // followed further.
                    collectionName = collectionReplacementMap[collectionName];
                }

                eventSource.clip = GetRandomClip(collectionName);

                // The lookup repeats with the replaced name, so pitch and volume come from the
                // replacement collection.
                AnimationEventSoundCollection collection = soundCollections.Find(c => c.name == collectionName);

                eventSource.pitch = collection.pitch * dopplerPitch;
                // E.g. collection volume 0.5, baseVolume 0.8 and panner volume 1 give 0.4.
                eventSource.volume = collection.volume * baseVolume * relativeVolume;
                eventSource.Play();
            }
        }

        public void OnFootstep(AnimationEvent e)
        {
        }

        void OnEnableReplacement(AnimationEventSoundCollectionReplacementEvent replacement)
        {
            // A second enable for the same old name overwrites the earlier mapping.
            collectionReplacementMap[replacement.oldCollectionName] = replacement.newCollectionName;
        }

        void OnDisableReplacement(AnimationEventSoundCollectionReplacementEvent replacement)
        {
            // Removes the mapping for the old name whichever entry installed it, so disabling one
            // replacement also clears another that targets the same old name.
            if (collectionReplacementMap.ContainsKey(replacement.oldCollectionName))
            {
                collectionReplacementMap.Remove(replacement.oldCollectionName);
            }
        }
    }
}
