/*
 * A sound as an asset: its clips (one is picked at random each time), whether it loops, and the
 * volume and pitch ranges that normalized 0..1 values map into. Play starts an instance where the
 * given object is; PlayFollowing keeps the instance on that object. Instances live under one root
 * object, the container, which the game moves into its own scene.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaLix
{
    public class SoundDefinition : ScriptableObject
    {
        public List<AudioClip> clips = new List<AudioClip>();
        public bool loop;
        public float minVolume = 0f;
        public float maxVolume = 1f;
        public float minPitch = 1f;
        public float maxPitch = 1f;

        private static GameObject _container;

        public static GameObject container
        {
            get
            {
                if (!_container) { _container = new GameObject("Sounds"); }
                return _container;
            }
        }

        public SoundInstance Play(GameObject at, float normalizedVolume = 1f, float normalizedPitch = 1f)
        {
            return Create(at, null, normalizedVolume, normalizedPitch);
        }

        public SoundInstance PlayFollowing(GameObject follow, float normalizedVolume = 1f, float normalizedPitch = 1f)
        {
            return Create(at: follow, follow: follow.transform, normalizedVolume: normalizedVolume, normalizedPitch: normalizedPitch);
        }

        private SoundInstance Create(GameObject at, Transform follow, float normalizedVolume, float normalizedPitch)
        {
            var go = new GameObject(name);
            go.transform.SetParent(container.transform);
            go.transform.position = at.transform.position;
            var source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.loop = loop;
            source.clip = clips.Count > 0 ? clips[Random.Range(0, clips.Count)] : null;
            var instance = go.AddComponent<SoundInstance>();
            instance.definition = this;
            instance.audio = source;
            instance.follow = follow;
            instance.normalizedVolume = normalizedVolume;
            instance.normalizedPitch = normalizedPitch;
            source.Play();
            return instance;
        }
    }
}
