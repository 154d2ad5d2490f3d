/*
 * Loads one mini-game scene at a time on top of the menu scene and holds it back until the caller
 * allows activation. LoadAsyncScene starts the additive load with activation disabled and records
 * the scene index. The caller polls GetLoadingProgress or HasFinishedLoading and then calls
 * ActivateNextScene. Update then makes the new scene active and mutes the menu camera's listener.
 * UnloadCurrentScene reverses this: it resets the state, frees unused assets, makes "Main" active
 * again, shows the cursor and re-enables the listener.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


public class SceneLoader_ma : MonoBehaviour
{
    public Camera menuCamera;
    private AsyncOperation _loadingAsyncOperation;
    private AudioListener _mainAudioListener;
    /// <summary>
    /// Indexed by SceneEnum ordinal, so it is sized SCENE_COUNT; an empty or null entry makes
    /// LoadAsyncScene refuse that id.
    /// </summary>
    public string[] _sceneNames = new string[(int)SceneEnum.SCENE_COUNT];
    /// <summary>
    /// -1 means no scene; it is set when loading starts, not when it finishes, so a second load is
    /// refused even mid-load.
    /// </summary>
    private int _currentScene = -1;
    void Start()
    {
        _mainAudioListener = menuCamera.GetComponent<AudioListener>();
    }

    void Update()
    {
        if(_loadingAsyncOperation != null && _loadingAsyncOperation.isDone)
        {
            // The listener's enabled flag is the one-shot guard: SetActiveScene runs once per
            // load, and UnloadCurrentScene re-arms it.
            if(_mainAudioListener.enabled)
            {
                _mainAudioListener.enabled = false;
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(_sceneNames[(int)_currentScene]));
            }
        }
    }

    /*
     * Returns loaded scene index
     */
    public int GetCurrentScene()
    {
        return this._currentScene;
    }

    public Boolean IsAnySceneLoaded()
    {
        return _currentScene != -1;
    }

    /*
     * Starts activation of the scene.
     */
    public void ActivateNextScene()
    {
        // Needs a prior successful LoadAsyncScene, since the operation field is null until then.
        _loadingAsyncOperation.allowSceneActivation = true;
    }

    /*
     * Loads scene in additive way (without unloading previous one) by scene's id and waits for activation
     */
    public void LoadAsyncScene(int sceneId)
    {
        if (_currentScene != -1)
        {
            Debug.LogError("There's already a loaded scene: " + _sceneNames[(int)_currentScene]);
            return;
        }
        if (sceneId < 0 || sceneId >= (int)SceneEnum.SCENE_COUNT)
        {
            Debug.LogError("SceneId is not valid: " + sceneId);
            return;
        }
        if (string.IsNullOrEmpty(_sceneNames[sceneId]))
        {
            Debug.LogError("Scene not assigned – " + sceneId);
            return;
        }

        _loadingAsyncOperation = SceneManager.LoadSceneAsync(_sceneNames[sceneId], LoadSceneMode.Additive);
       // other possibility is LoadSceneMode.Single
        _loadingAsyncOperation.allowSceneActivation = false;
        _currentScene = sceneId;

    }

    public void UnloadCurrentScene()
    {
        if (_currentScene == -1)
        {
            Debug.LogError("There is no loaded scene!");
            return;
        }
        Boolean unloaded =SceneManager.UnloadScene(_sceneNames[(int)_currentScene]);
        // On failure the index is kept, so the scene still counts as loaded and the unload can be
        // retried.
        if (unloaded)
        {
            _currentScene = -1;
            _loadingAsyncOperation = null;

            Resources.UnloadUnusedAssets();

            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Main"));

            Cursor.visible = true;

            _mainAudioListener.enabled = true;
        }
        else
        {
            Debug.LogError("Error in unloading scene " + _sceneNames[_currentScene]);
        }

    }

    public Boolean HasFinishedLoading()
    {
        if (_loadingAsyncOperation == null) return false;
        return _loadingAsyncOperation.isDone;
    }

    public float GetLoadingProgress()
    {
        if (_loadingAsyncOperation == null)
            return 0;
        return _loadingAsyncOperation.progress;
    }

    /// <summary>
    /// Ordinals index _sceneNames; SCENE_COUNT is the array length, not a scene.
    /// </summary>
    public enum SceneEnum : int
    {
        SCENE_FILO,
        SCENE_TALVERIA,
        SCENE_LOCK,
        SCENE_NEIGHBOR,
        SCENE_WORMROOM,
        SCENE_COUNT
    }
}
