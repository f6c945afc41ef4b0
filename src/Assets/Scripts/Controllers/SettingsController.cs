/*
 * Binds the sensitivity and FPS sliders to the settings held by SaveManager. Moving a slider only
 * updates its label. Save writes the slider values and volumes to disk, then reapplies them.
 * Return reloads the saved values, discarding unsaved changes. Applying pushes sensitivity to the
 * camera and sets the target frame rate.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsController : MonoBehaviour {
    [SerializeField] private Button returnButton;
    [SerializeField] private Button saveButton;

    [SerializeField] private Canvas menuCanvas;
    [SerializeField] private Canvas settingsCanvas;

    [SerializeField] private SoundMixerManager soundMixerManager;

    [SerializeField] private Slider sensitivitySlider;
    [SerializeField] private Slider FPSSlider;

    [SerializeField] private TextMeshProUGUI sensitivityText;
    [SerializeField] private TextMeshProUGUI fpsText;

    [SerializeField] private MenuController menuController;

    [SerializeField] private CameraController camController;

    [SerializeField] private AudioClip menuSound;

    private SaveManager saveManager;

    // Start is called before the first frame update
    void Start() {
        // Runs in Start, after SaveManager's Awake has already loaded the settings file.
        saveManager = SaveManager.Instance;
        saveButton.onClick.AddListener(SaveSettings);
        returnButton.onClick.AddListener(CloseSettings);
        FPSSlider.onValueChanged.AddListener((float value) => { ChangeValue(); });
        sensitivitySlider.onValueChanged.AddListener((float value) => { ChangeValue(); });
        LoadSettings();
    }

    public void SaveSettings() {
        saveManager.settings.sensitivity = sensitivitySlider.value;
        saveManager.settings.fps = Mathf.RoundToInt(FPSSlider.value);
        soundMixerManager.SaveVolumes();
        saveManager.SaveSettingsToJson();
        LoadSettings();
    }

    public void LoadSettings() {
        sensitivitySlider.value = saveManager.settings.sensitivity;
        camController.sens = saveManager.settings.sensitivity;
        // Shown divided by 100, e.g. a slider value of 50 reads 0.5.
        sensitivityText.text = (Mathf.Round(sensitivitySlider.value) / 100d).ToString();

        FPSSlider.value = saveManager.settings.fps;
        SetFPS();
    }

    //Sets the FPS, if it is 500 or more then it is set to infinite
    private void SetFPS() {
        // Values of 500 or more set the target frame rate to 0 and label it Inf.
        if (saveManager.settings.fps < 500) {
            Application.targetFrameRate = saveManager.settings.fps;
            fpsText.text = Application.targetFrameRate.ToString();
        } else {
            Application.targetFrameRate = 0;
            fpsText.text = "Inf.";
        }
    }

    //Changes the slider values
    private void ChangeValue() {
        sensitivityText.text = (Mathf.Round(sensitivitySlider.value) / 100d).ToString();
        fpsText.text = Mathf.RoundToInt(FPSSlider.value).ToString();
    }

    private void CloseSettings() {
        SoundGUIManager.Instance.PlaySound(menuSound, transform, 1f);
        menuCanvas.enabled = true;
        settingsCanvas.enabled = false;
        // Restores saved values so that unsaved slider moves are not kept.
        LoadSettings();
        soundMixerManager.LoadVolumes();
    }
}
