/*
 * The menu scene's hub. It holds the UI strings (parseTranslation / getString) in the language saved
 * under "CurrentLanguage_ma", decides which vignettes are unlocked, and drives SceneLoader_ma: the
 * additive load starts when PosterManager_ma asks for it, activation is released once the posters'
 * loading animation is over and the load has reached 0.9, then LoadedVignetteEvent is raised. While a
 * vignette runs, the pause button or Escape pauses it and shows the menu entries; RETURN (or the end of
 * the vignette, FenvaLix's Game.OnGameEnded) unloads it, puts the time scale back and raises
 * UnloadVignetteEvent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager_ma : MonoBehaviour
{
    public static bool isPaused;
    public static Quality_ma qualityLevel;

    // The loaded languages' strings, indexed by StringEnum_ma.
    static readonly Dictionary<SystemLanguage, string[]> strings = new Dictionary<SystemLanguage, string[]>();
    static SystemLanguage currentLanguage = SystemLanguage.English;

    public Quality_ma quality = Quality_ma.HIGH;
    public PosterManager_ma posterManager;
    public SceneLoader_ma sceneLoader;
    /// <summary>
    /// Tab-separated: a header row naming the columns ("key", then a language name per column), then
    /// one row per StringEnum_ma key; "\n" in a text stands for a line break.
    /// </summary>
    public TextAsset translations;
    /// <summary>
    /// Indexed by VignetteIdEnum (0 to 4).
    /// </summary>
    public UnlockInfo_ma[] unlockInfo;

    public Button pauseButton;
    public GameObject pauseMenu;
    public TMPro.TextMeshProUGUI menuTitle;
    public TMPro.TextMeshProUGUI vignetteText;
    public Button resumeButton;
    public Button languageButton;
    public Button audioButton;
    public Button returnButton;
    public Button creditsButton;
    public Button websiteButton;

    public event Action UnloadVignetteEvent;
    public event Action LoadedVignetteEvent;

    private string vignettePostfix;
    private bool isLoading;
    private bool isRunning;
    private bool showCredits;
    private bool audioOn = true;
    private float timeScaleBeforePause = 1.0f;

    void Awake()
    {
        qualityLevel = quality;
        if (PlayerPrefs.HasKey("CurrentLanguage_ma"))
            currentLanguage = (SystemLanguage)PlayerPrefs.GetInt("CurrentLanguage_ma");
        else
            currentLanguage = Application.systemLanguage == SystemLanguage.Italian ? SystemLanguage.Italian : SystemLanguage.English;
        PlayerPrefs.SetInt("CurrentLanguage_ma", (int)currentLanguage);

        // columns 1 and 2 of the strings file: English and Italian
        parseTranslation(new int[] { 1, 2 });

        FenvaLix.Game.OnGameEnded += VignetteEnded;
    }

    void OnDestroy()
    {
        FenvaLix.Game.OnGameEnded -= VignetteEnded;
    }

    void Start()
    {
        pauseButton.onClick.AddListener(Pause);
        resumeButton.onClick.AddListener(Resume);
        languageButton.onClick.AddListener(SwitchLanguage);
        audioButton.onClick.AddListener(SwitchAudio);
        returnButton.onClick.AddListener(ReturnToPosters);
        creditsButton.onClick.AddListener(ShowCredits);
        websiteButton.onClick.AddListener(OpenWebsite);
        pauseButton.gameObject.SetActive(false);
        pauseMenu.SetActive(false);
    }

    void Update()
    {
        if (isLoading)
        {
            if (!posterManager.IsAnimatingForLoading() && sceneLoader.GetLoadingProgress() >= 0.9f)
                sceneLoader.ActivateNextScene();

            if (sceneLoader.HasFinishedLoading())
            {
                isLoading = false;
                isRunning = true;
                pauseButton.gameObject.SetActive(true);
                if (LoadedVignetteEvent != null)
                    LoadedVignetteEvent();
            }
        }

        if (isRunning && !isPaused && Input.GetKeyDown(KeyCode.Escape))
            Pause();
    }

    #region strings
    /// <summary>
    /// Loads the given columns of the strings file, each the language its header names.
    /// </summary>
    public void parseTranslation(int[] languages)
    {
        string[] rows = translations.text.Split('\n');
        string[] header = rows[0].TrimEnd('\r').Split('\t');
        int count = Enum.GetValues(typeof(StringEnum_ma)).Length;

        strings.Clear();
        foreach (int column in languages)
            strings[(SystemLanguage)Enum.Parse(typeof(SystemLanguage), header[column])] = new string[count];

        for (int i = 1; i < rows.Length; i++)
        {
            string[] cells = rows[i].TrimEnd('\r').Split('\t');
            if (cells.Length < 2)
                continue;

            StringEnum_ma key = (StringEnum_ma)Enum.Parse(typeof(StringEnum_ma), cells[0]);
            foreach (int column in languages)
                strings[(SystemLanguage)Enum.Parse(typeof(SystemLanguage), header[column])][(int)key] = cells[column].Replace("\\n", "\n");
        }
    }

    public static string getString(StringEnum_ma key)
    {
        return strings[currentLanguage][(int)key];
    }

    public int GetCurrentLanguage()
    {
        return (int)currentLanguage;
    }
    #endregion

    public bool IsUnlocked(int vignetteId)
    {
        DateTime unlockTime = DateTime.Parse(unlockInfo[vignetteId].unlockTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        return DateTime.UtcNow >= unlockTime;
    }

    #region vignettes
    public void LoadScene(int sceneId, string postfix)
    {
        vignettePostfix = postfix;
        sceneLoader.LoadAsyncScene(sceneId);
        isLoading = true;
    }

    /// <summary>
    /// The vignette's own code is still running when it ends, so the unload waits until it returns.
    /// </summary>
    private void VignetteEnded()
    {
        if (isRunning)
            Invoke("ReturnToPosters", 0.0f);
    }

    private void ReturnToPosters()
    {
        isPaused = false;
        Time.timeScale = 1.0f;
        AudioListener.pause = false;
        isRunning = false;
        pauseMenu.SetActive(false);
        pauseButton.gameObject.SetActive(false);

        sceneLoader.UnloadCurrentScene();
        if (UnloadVignetteEvent != null)
            UnloadVignetteEvent();
    }
    #endregion

    #region pause menu
    private void Pause()
    {
        isPaused = true;
        timeScaleBeforePause = Time.timeScale;
        Time.timeScale = 0.0f;
        AudioListener.pause = true;
        showCredits = false;
        pauseButton.gameObject.SetActive(false);
        pauseMenu.SetActive(true);
        UpdatePauseTexts();
    }

    private void Resume()
    {
        isPaused = false;
        Time.timeScale = timeScaleBeforePause;
        AudioListener.pause = false;
        pauseMenu.SetActive(false);
        pauseButton.gameObject.SetActive(true);
    }

    private void SwitchLanguage()
    {
        currentLanguage = currentLanguage == SystemLanguage.Italian ? SystemLanguage.English : SystemLanguage.Italian;
        PlayerPrefs.SetInt("CurrentLanguage_ma", (int)currentLanguage);
        posterManager.UpdateText();
        UpdatePauseTexts();
    }

    private void SwitchAudio()
    {
        audioOn = !audioOn;
        AudioListener.volume = audioOn ? 1.0f : 0.0f;
        UpdatePauseTexts();
    }

    private void ShowCredits()
    {
        showCredits = true;
        UpdatePauseTexts();
    }

    private void OpenWebsite()
    {
        Application.OpenURL(VignetteString("WEBSITE_"));
    }

    private string VignetteString(string prefix)
    {
        return getString((StringEnum_ma)Enum.Parse(typeof(StringEnum_ma), prefix + vignettePostfix));
    }

    private void UpdatePauseTexts()
    {
        menuTitle.text = getString(StringEnum_ma.MENU);
        vignetteText.text = VignetteString(showCredits ? "CREDITS_" : "INSTR_");
        Label(resumeButton, getString(StringEnum_ma.RESUME));
        Label(languageButton, getString(StringEnum_ma.LANGUAGE));
        Label(audioButton, getString(StringEnum_ma.AUDIO) + " " + getString(audioOn ? StringEnum_ma.ON : StringEnum_ma.OFF));
        Label(returnButton, getString(StringEnum_ma.RETURN));
        Label(creditsButton, getString(StringEnum_ma.CREDITS));
        Label(websiteButton, getString(StringEnum_ma.PAUSE_WEB));
    }

    private static void Label(Button button, string text)
    {
        button.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = text;
    }
    #endregion
}
