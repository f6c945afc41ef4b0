/*
 * Links three volume sliders to exposed parameters of an AudioMixer and to percentage labels,
 * using values kept in saveManager.settings. On Start the stored values go to the sliders, the
 * labels and the mixer, and the slider listeners are added only after that. The listeners refresh
 * the labels alone; the mixer is changed only through the public Set methods. SaveVolumes copies
 * the current slider positions back into the settings object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SoundMixerManager : MonoBehaviour
{
    [SerializeField]
    private AudioMixer audioMixer;

    [SerializeField]
    private Slider masterVolumeSlider;
    [SerializeField]
    private Slider sfxVolumeSlider;
    [SerializeField]
    private Slider guiVolumeSlider;

    [SerializeField]
    private TextMeshProUGUI masterVolumeText;
    [SerializeField]
    private TextMeshProUGUI sfxVolumeText;
    [SerializeField]
    private TextMeshProUGUI guiVolumeText;

    [SerializeField]
    private SaveManager saveManager;

    /// <summary>
    /// These bounds are the slider range in mixer units; a value v shows as round((v - min) / (max
    /// - min) * 100) percent, so -80 shows 0%, 0 shows 80% and 20 shows 100%.
    /// </summary>
    private float maxSliderValue = 20;
    private float minSliderValue = -80;


    void Start()
    {
        // Loading before the listeners exist means these slider assignments trigger no
        // ChangeValues call; the Set methods write the labels themselves.
        LoadVolumes();

        masterVolumeSlider.onValueChanged.AddListener(value => ChangeValues());
        sfxVolumeSlider.onValueChanged.AddListener(value => ChangeValues());
        guiVolumeSlider.onValueChanged.AddListener(value => ChangeValues());
    }

    public void SaveVolumes()
    {
        saveManager.settings.masterVolume = masterVolumeSlider.value;
        saveManager.settings.sfxVolume = sfxVolumeSlider.value;
        saveManager.settings.guiVolume = guiVolumeSlider.value;
    }

    public void LoadVolumes()
    {
        masterVolumeSlider.value = saveManager.settings.masterVolume;
        sfxVolumeSlider.value = saveManager.settings.sfxVolume;
        guiVolumeSlider.value = saveManager.settings.guiVolume;

        SetMasterVolume(saveManager.settings.masterVolume);
        SetSFXVolume(saveManager.settings.sfxVolume);
        SetGUIVolume(saveManager.settings.guiVolume);
    }

    private void ChangeValues()
    {
        masterVolumeText.text = Mathf.RoundToInt(((masterVolumeSlider.value - minSliderValue) / (maxSliderValue - minSliderValue)) * 100).ToString() + "%";
        sfxVolumeText.text = Mathf.RoundToInt(((sfxVolumeSlider.value - minSliderValue) / (maxSliderValue - minSliderValue)) * 100).ToString() + "%";
        guiVolumeText.text = Mathf.RoundToInt(((guiVolumeSlider.value - minSliderValue) / (maxSliderValue - minSliderValue)) * 100).ToString() + "%";
    }
    public void SetMasterVolume(float volume)
    {
        masterVolumeText.text = Mathf.RoundToInt(((volume - minSliderValue) / (maxSliderValue - minSliderValue)) * 100).ToString() + "%";
        // The name must match the mixer's exposed parameter exactly, case included; if it does
        // not, SetFloat returns false and nothing changes.
        audioMixer.SetFloat("masterVolume", volume);
    }

    public void SetSFXVolume(float volume)
    {
        sfxVolumeText.text = Mathf.RoundToInt(((volume - minSliderValue) / (maxSliderValue - minSliderValue)) * 100).ToString() + "%";
        audioMixer.SetFloat("SFXVolume", volume);
    }

    public void SetGUIVolume(float volume)
    {
        guiVolumeText.text = Mathf.RoundToInt(((volume - minSliderValue) / (maxSliderValue - minSliderValue)) * 100).ToString() + "%";
        audioMixer.SetFloat("GUIVolume", volume);
    }


}
