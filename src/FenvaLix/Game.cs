/*
 * A scene singleton that exposes the main camera and the low-quality flag through static
 * properties. It is found lazily with FindObjectOfType. Start saves the frame rate, two Physics2D
 * settings and the sleep timeout, then overrides them, and OnDestroy restores them. The overrides
 * therefore last only while this object lives. EndGame raises OnGameEnded and reloads scene 0 only
 * when a single scene is loaded.
 */
using UnityEngine;
using System;

namespace FenvaLix
{
    public class Game : MonoBehaviour
    {
        private static Game _instance;

        public bool _lowQuality;

        public static event System.Action OnGameEnded;

        public static Game instance
        {
            get
            {
                // Returns null when no Game exists, and then every static property that uses
                // instance throws.
                if (!_instance) { _instance = FindObjectOfType<Game>(); }
                return _instance;
            }
        }

        public static bool lowQuality
        {
            get { return instance._lowQuality; }
            set { instance._lowQuality = value; }
        }


        public Camera mainCameraRef;
        public static Camera mainCamera { get { return instance.mainCameraRef; } }

        private int origFramerate;
        private float startBaumgarteScale;
        private float startMinPenetrationForPenalty;
        private int origSleepTimeout;

        // Use this for initialization
        void Start()
        {
            origFramerate = Application.targetFrameRate;
            startBaumgarteScale = Physics2D.baumgarteScale;
            startMinPenetrationForPenalty = Physics2D.minPenetrationForPenalty;
            origSleepTimeout = Screen.sleepTimeout;

            // The quality flag is read once here. Changing lowQuality later does not change the
            // frame rate.
            Application.targetFrameRate = lowQuality ? 30 : 60;
            Physics2D.baumgarteScale = 1;
            Physics2D.minPenetrationForPenalty = 0.001f;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            AudioConfiguration config = AudioSettings.GetConfiguration();
            // The audio system is reset only when fewer than 64 real voices are configured.
            if (config.numRealVoices < 64)
            {
                Debug.LogWarning("Reinitializing audio system with 64 voices. It might be better to not do this and just set it in the project settings");
                config.numRealVoices = 64;
                AudioSettings.Reset(config);
            }

            // Moving the sound container into this scene ties its lifetime to this scene.
            UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(SoundDefinition.container, gameObject.scene);
        }



        void OnDestroy()
        {
            Application.targetFrameRate = origFramerate;
            Physics2D.baumgarteScale = startBaumgarteScale;
            Physics2D.minPenetrationForPenalty = startMinPenetrationForPenalty;
            Screen.sleepTimeout = origSleepTimeout;
        }

        public static void EndGame()
        {
            if (OnGameEnded != null) { OnGameEnded(); }
            // With more than one scene loaded, only the event fires and nothing is reloaded.
            if (UnityEngine.SceneManagement.SceneManager.sceneCount == 1)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            }
        }
    }

}
