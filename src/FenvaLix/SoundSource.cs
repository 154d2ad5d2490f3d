/*
 * Keeps one instance of its sound playing on this object while it is enabled, for loops such as
 * ambience whose level other components set through instance.
 */
using UnityEngine;

namespace FenvaLix
{
    public class SoundSource : MonoBehaviour
    {
        public SoundDefinition soundDefinition;
        public float startVolume = 1f;

        private SoundInstance _instance;

        public SoundInstance instance
        {
            get
            {
                if (!_instance && isActiveAndEnabled)
                {
                    _instance = soundDefinition.PlayFollowing(gameObject, startVolume, 1f);
                }
                return _instance;
            }
        }

        void OnEnable()
        {
            _instance = soundDefinition.PlayFollowing(gameObject, startVolume, 1f);
        }

        void OnDisable()
        {
            if (_instance)
            {
                _instance.StopAndDestroy();
            }
        }
    }
}
