/*
 * Switches between the paused menu and active play. Starting or setting up a game hides the menu,
 * flags the player and camera as started, and locks the cursor. It also starts SceneController's
 * per-second countdown when the round is timed. StartMenu reverses this and stops the countdown,
 * and the game begins paused with a free cursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour {
    [SerializeField] private Button editorButton;
    [SerializeField] private Button settingsButton;

    [SerializeField] private Canvas menuCanvas;
    [SerializeField] private Canvas settingsCanvas;
    [SerializeField] private Canvas endCanvas;

    [SerializeField] private KeyCode menuKey;

    [SerializeField] private PlayerStateManager playerStateManager;
    [SerializeField] private CameraController camController;
    [SerializeField] private SceneController sceneController;

    [SerializeField] private AudioClip playSound;
    [SerializeField] private AudioClip pauseSound;
    [SerializeField] private AudioClip menuSound;

    void Awake() {
        settingsButton.onClick.AddListener(OpenSettings);
    }

    private void Start() {
        PauseGame(true);
    }

    public void StartGame() {
        // The countdown calls UpdateTime by name once a second, after a one-second delay. A time
        // of 0 means freeplay, so no timer runs.
        if (sceneController.time > 0) {
            sceneController.InvokeRepeating("UpdateTime", 1, 1);
        }
        SoundGUIManager.Instance.PlaySound(playSound, transform, 1f);
        menuCanvas.enabled = false;
        playerStateManager.started = true;
        camController.started = true;
        // Resuming with no round loaded starts the first GameScene instead.
        if (SceneController.Instance.currentScene == null) {
            SceneController.Instance.LoadScene(null, true);
        }
        PauseGame(false);
    }
    /// <summary>
    /// Called from LoadScene after the round is set up, so it skips the default-scene check.
    /// </summary>
    public void SetupGame() {
        if (sceneController.time > 0) {
            sceneController.InvokeRepeating("UpdateTime", 1, 1);
        }
        SoundGUIManager.Instance.PlaySound(playSound, transform, 1f);
        menuCanvas.enabled = false;
        playerStateManager.started = true;
        camController.started = true;
        PauseGame(false);
    }

    public void StartMenu(bool openMenu = true) {
        SoundGUIManager.Instance.PlaySound(pauseSound, transform, 1f);
        endCanvas.enabled = false;
        playerStateManager.started = false;
        camController.started = false;
        sceneController.CancelInvoke("UpdateTime");
        PauseGame(true);
        // The timed-out round calls this with false, pausing without covering the end screen with
        // the menu.
        if (!openMenu)
            return;
        menuCanvas.enabled = true;
    }

    private void OpenSettings() {
        SoundGUIManager.Instance.PlaySound(menuSound, transform, 1f);
        menuCanvas.enabled = false;
        settingsCanvas.enabled = true;
    }

    private void PauseGame(bool pause) {
        if (pause) {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        } else {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }
}
