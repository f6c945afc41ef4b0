/*
 * Runs rounds. It loads every GameScene asset from the GameScenes resources folder and builds a
 * menu entry for each. When a scene is chosen, it spawns that scene's targets, configures the
 * spawner and player state, and resets the on-screen stats. Scenes are matched to menu objects by
 * name. Hits and misses are public counters, and UpdateStatistics turns them into the accuracy and
 * hit labels. A once-a-second UpdateTime countdown ends timed rounds by pausing and filling the
 * end screen. The menu key or Escape toggles between menu and play.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SceneController : MonoBehaviour {
    /// <summary>
    /// The first instance wins; later ones leave it unchanged but still load the scene list.
    /// </summary>
    public static SceneController Instance;
    [SerializeField] private GameObject menuTemplate;
    [SerializeField] private GameObject scenesMenu;
    [SerializeField] private GameObject targetArea;
    [SerializeField] private GameObject targetTemplate;
    [SerializeField] private GameObject trackingTemplate;
    [SerializeField] private GameObject GUIMenu;
    /// <summary>
    /// Only read in SetupStatisticsMenu, so a mode change takes effect on the next round loaded.
    /// </summary>
    private bool isTimed = true;

    [SerializeField] private Canvas statisticsMenu;
    [SerializeField] private Canvas settingsCanvas;
    [SerializeField] private Canvas menuCanvas;

    [SerializeField] private MenuController menuController;
    [SerializeField] private PlayerStateManager playerStateManager;
    [SerializeField] private EndscreenController endscreenController;
    [SerializeField] private TargetSpawner targetSpawner;
    [SerializeField] private StatsController statsController;

    [SerializeField] private Button changeModeButton;
    [SerializeField] private AudioClip changeModeSound;
    public List<GameScene> gameScenes;

    [SerializeField] public GameScene currentScene;

    [Header("Statistics Menu")]
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI accuracyText;
    [SerializeField] private TextMeshProUGUI hitsText;
    [SerializeField] private TextMeshProUGUI timeText;

    [Header("Current Stats")]
    [SerializeField] public int hits;
    [SerializeField] public int misses;
    [SerializeField] public float time;
    private float accuracy;

    [SerializeField] private float defaultY;
    [SerializeField] private float spacing;

    [SerializeField] private KeyCode menuKey;

    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        gameScenes = new List<GameScene>(Resources.LoadAll<GameScene>("GameScenes"));
    }

    // Start is called before the first frame update
    void Start() {
        LoadAllScenes();
        changeModeButton.onClick.AddListener(ChangeMode);
    }

    public void ChangeMode() {
        isTimed = !isTimed;
        SoundGUIManager.Instance.PlaySound(changeModeSound, transform, 1f);
        if (!isTimed) {
            changeModeButton.GetComponentInChildren<TextMeshProUGUI>().text = "Freeplay";
        } else {
            changeModeButton.GetComponentInChildren<TextMeshProUGUI>().text = "Timed";
        }
    }

    //Loads the saved stats and creates a menu entry for every scene
    private void LoadAllScenes() {
        // Saved stats are applied before entries are built, so hasPlayed and the best values are
        // current when a scene is picked.
        SaveManager.Instance.LoadGameStatsFromJson(gameScenes);

        foreach (var scene in gameScenes) {
            var newEntry = Instantiate(menuTemplate);
            RectTransform entryTransform = newEntry.GetComponent<RectTransform>();

            var sceneNameText = newEntry.GetComponentInChildren<TextMeshProUGUI>();
            sceneNameText.text = scene.name;

            entryTransform.SetParent(scenesMenu.transform);
            entryTransform.localScale = new Vector3(1, 1, 1);
            // Entries stack downward by index, e.g. defaultY 100 and spacing 40 put the third
            // scene at y 20. Even indices get a light grey tint to stripe the list.
            entryTransform.localPosition = new Vector3(0, defaultY - (spacing * gameScenes.IndexOf(scene)), 0);
            if (gameScenes.IndexOf(scene) % 2 == 0) {
                entryTransform.GetComponent<RawImage>().color = new Color(0.9f, 0.9f, 0.9f);
            }

            // The entry's object name is the key that ShowStatistics and LoadScene match against.
            newEntry.name = scene.name;
        }
    }

    public void ShowStatistics(GameObject sceneName) {
        // Find returns null when no GameScene has that name.
        GameScene scene = gameScenes.Find(x => x.name == sceneName.name);
        statsController.ShowStats(scene);
    }

    public void LoadScene(GameObject sceneName, bool defaultScene = false) {
        // Clears the previous round's targets before spawning new ones.
        foreach (Transform child in targetArea.transform) {
            Destroy(child.gameObject);
        }
        //Searches through the gamescene list to find the asking gamescene
        if (defaultScene) {
            // Takes the first scene in the order Resources.LoadAll returned.
            currentScene = gameScenes[0];
        } else {
            currentScene = gameScenes.Find(x => x.name == sceneName.name);
        }

        int totalTargets = currentScene.targetCount;
        float size = currentScene.targetSize;

        //Checks if the mode is tracking, a different target is loaded
        if (currentScene.tracking) {
            targetSpawner.trackingXspeed = currentScene.trackingXspeed;
            targetSpawner.trackingYspeed = currentScene.trackingYspeed;
            targetSpawner.trackingXrandomness = currentScene.trackingXrandomness;
            targetSpawner.trackingYrandomness = currentScene.trackingYrandomness;
            targetSpawner.trackingX = currentScene.trackingX;
            targetSpawner.trackingY = currentScene.trackingY;
            targetSpawner.tracking = true;
        } else {
            targetSpawner.tracking = false;
        }

        // Player state is switched inside the loop, so a scene with zero targets leaves the
        // previous state in place.
        for (int i = 0; i < totalTargets; i++) {
            if (currentScene.tracking) {
                GameObject newTarget = Instantiate(trackingTemplate);
                newTarget.transform.parent = targetArea.transform;
                newTarget.transform.localScale = new Vector3(size, size, size);
                TrackingTarget newTrackingScript = newTarget.GetComponent<TrackingTarget>();
                newTrackingScript.maxHealth = currentScene.maxHealth;
                newTrackingScript.isInvincible = currentScene.isInvincible;
                playerStateManager.ChangeState(playerStateManager.trackingState);
            } else {
                GameObject newTarget = Instantiate(targetTemplate);
                newTarget.transform.parent = targetArea.transform;
                newTarget.transform.localScale = new Vector3(size, size, size);
                playerStateManager.ChangeState(playerStateManager.trainingState);
            }
        }
        // SetupStatisticsMenu must reset counters and time first, because SetupGame then reads
        // time to decide whether to start the countdown.
        SetupStatisticsMenu(currentScene);
        menuController.SetupGame();
        GUIMenu.SetActive(false);
    }

    //Recalculates statistics every time a new target is spawned, or a hit has been inputed
    public void UpdateStatistics() {
        // Gives a rounded percentage, e.g. 3 hits and 1 miss give 75.
        accuracy = Mathf.RoundToInt((float)hits / (hits + misses) * 100f);
        accuracyText.text = accuracy.ToString() + "% accuracy";

        if (hits == 1) {
            hitsText.text = hits.ToString() + " hit";
        } else {
            hitsText.text = hits.ToString() + " hits";
        }
    }

    public void UpdateTime() {
        // Runs once a second through InvokeRepeating, and the remaining time is shown as
        // minutes:seconds, e.g. 75 becomes 1:15.
        time -= 1;
        timeText.text = TimeSpan.FromSeconds(time).Minutes.ToString("0") + ":" + TimeSpan.FromSeconds(time).Seconds.ToString("00");
        // When time runs out the round ends. The GUI returns without the main menu, and the end
        // screen gets the name, accuracy and hits. currentScene is cleared, so a later StartGame
        // loads the default scene.
        if (time <= 0) {
            GUIMenu.SetActive(true);
            CancelInvoke("UpdateTime");
            menuController.StartMenu(false);
            // Accuracy falls back to 0 when there were no hits or misses, avoiding a division by
            // zero.
            endscreenController.SetupEndscreen(currentScene.name, hits + misses > 0 ? Mathf.RoundToInt((float)hits / (hits + misses) * 100f) : 0, hits, currentScene);
            statisticsMenu.enabled = false;
            currentScene = null;
        }
        // Stops the countdown if play was paused some other way.
        if (!playerStateManager.started) {
            CancelInvoke("UpdateTime");
        }
    }

    public void SetupStatisticsMenu(GameScene scene) {
        statisticsMenu.enabled = true;
        accuracy = 0;
        hits = 0;
        misses = 0;
        // Stops any countdown still running from the previous round.
        CancelInvoke("UpdateTime");
        accuracyText.text = "100% accuracy";
        hitsText.text = "0 hits";
        titleText.text = scene.name;
        // A scene with no time limit, or freeplay mode, sets time to 0, which keeps the countdown
        // from starting.
        if (scene.timeLimit > 0 && isTimed) {
            time = scene.timeLimit;
            timeText.text = TimeSpan.FromSeconds(time).Minutes.ToString("0") + ":" + TimeSpan.FromSeconds(time).Seconds.ToString("00");
        } else {
            time = 0;
            timeText.text = "Freeplay";
        }
    }

    private void Update() {
        if (Input.GetKeyDown(menuKey) || Input.GetKeyDown(KeyCode.Escape)) {
            // While the end screen is up, the key only returns to the menu.
            if (endscreenController.endscreen.enabled) {
                endscreenController.ReturnToMenu();
            } else {
                GUIMenu.SetActive(!GUIMenu.activeSelf);
                // If the menu or settings is showing, the key resumes play; otherwise it pauses
                // and opens the menu. Settings is closed either way.
                if (menuCanvas.enabled || settingsCanvas.enabled) {
                    menuController.StartGame();
                } else {
                    menuController.StartMenu();
                }
                settingsCanvas.enabled = false;
            }
        }
    }
}
