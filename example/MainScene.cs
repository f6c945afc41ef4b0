/*
 * Builds the aim trainer's scene from nothing. PlayerLoop.Clear first removes what an earlier
 * build left. Then Make, Prefab, Canvas, Text, Button and Slider create every object with its
 * parent and components, and Set writes each script's fields by reflection. Creating an object
 * only registers it with PlayerLoop, and Awake and Start wait for the next PlayerLoop.Step, so
 * fields wired after the objects exist are already in place when the scripts wake. Templates made
 * with Prefab stay inactive: they neither update nor turn up in searches, and only their copies
 * run.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The aim trainer's scene, laid out in code as the .unity scene would hold it: every object with its
// components, every serialized field set as Unity's loader does, and the templates made as prefabs.
public static class MainScene {
    public static void Build() {
        // Without this, a second build would leave the earlier objects, queued destroys, invokes
        // and coroutines alive beside the new ones, and a search by name would find the old
        // objects first.
        PlayerLoop.Clear();

        var player = Make("Player", null, typeof(PlayerStateManager));
        // With no parent, position is stored as localPosition, so CameraPos below ends up at world
        // height 1 + 0.6 = 1.6.
        player.transform.position = new Vector3(0, 1, 0);
        var orientation = Make("Orientation", player);
        var cameraPos = Make("CameraPos", player);
        cameraPos.transform.localPosition = new Vector3(0, 0.6f, 0);
        // CameraHolder has no parent, so the camera does not follow the player's transform; its
        // only link to CameraPos is the cameraPosition field set below.
        var cameraHolder = Make("CameraHolder", null, typeof(MoveCamera));
        var mainCamera = Make("Main Camera", cameraHolder, typeof(Camera), typeof(CameraController));

        var saveManager = Make("SaveManager", null, typeof(SaveManager));
        var soundGUIManager = Make("SoundGUIManager", null, typeof(SoundGUIManager));
        var soundFXManager = Make("SoundFXManager", null, typeof(SoundFXManager));

        // The spawn box, in front of the camera
        var targetSpawner = Make("TargetSpawner", null, typeof(BoxCollider), typeof(TargetSpawner));
        // Level with CameraPos at height 1.6, and 15 units along +z, which is straight ahead for
        // an unrotated camera in Camera.ViewportPointToRay.
        targetSpawner.transform.position = new Vector3(0, 1.6f, 15);
        // Read as full widths around the position, this box spans x from -6 to 6, y from -1.4 to
        // 4.6 and z from 14 to 16.
        targetSpawner.GetComponent<BoxCollider>().size = new Vector3(12, 6, 2);
        var targetArea = Make("TargetArea", null);
        // Physics.Raycast tests SphereColliders and Program.Screen lists them, but both skip these
        // inactive templates and see only their copies.
        var target = Prefab("Target", typeof(Target), typeof(SphereCollider));
        var trackingTarget = Prefab("TrackingTarget", typeof(TrackingTarget), typeof(SphereCollider));

        // Starts disabled, so Program.Screen leaves it out and Program.Find ignores everything on
        // it.
        var hud = Canvas("HUD", null, false);
        var hudTitle = Text("Title", hud);
        var hudAccuracy = Text("Accuracy", hud);
        var hudHits = Text("Hits", hud);
        var hudTime = Text("Time", hud);

        var guiMenu = Make("GUIMenu", null);
        // This is the only canvas enabled at the start, so the first screen lists MenuCanvas
        // alone.
        var menuCanvas = Canvas("MenuCanvas", guiMenu, true, typeof(MenuController));
        // A bare RectTransform prints nothing itself, so Program.Show lists what is placed under
        // it at MenuCanvas's indent.
        var scenesMenu = Make("Scenes", menuCanvas, typeof(RectTransform));
        var settingsButton = Button("Settings", menuCanvas);
        var changeModeButton = Button("ChangeMode", menuCanvas, "Timed");

        var settingsCanvas = Canvas("SettingsCanvas", guiMenu, false, typeof(SettingsController), typeof(SoundMixerManager));
        var sensitivitySlider = Slider("Sensitivity", settingsCanvas);
        var sensitivityText = Text("SensitivityValue", settingsCanvas);
        var fpsSlider = Slider("FPS", settingsCanvas);
        var fpsText = Text("FPSValue", settingsCanvas);
        var masterVolumeSlider = Slider("MasterVolume", settingsCanvas);
        var masterVolumeText = Text("MasterVolumeValue", settingsCanvas);
        var sfxVolumeSlider = Slider("SFXVolume", settingsCanvas);
        var sfxVolumeText = Text("SFXVolumeValue", settingsCanvas);
        var guiVolumeSlider = Slider("GUIVolume", settingsCanvas);
        var guiVolumeText = Text("GUIVolumeValue", settingsCanvas);
        var saveButton = Button("Save", settingsCanvas);
        // This is one of three objects named Return. A bare name finds the first one shown, and a
        // path such as SettingsCanvas/Return picks this one.
        var settingsReturnButton = Button("Return", settingsCanvas);

        var endCanvas = Canvas("EndCanvas", guiMenu, false, typeof(EndscreenController));
        var previousScene = Make("PreviousScene", endCanvas);
        var endSceneName = Text("Scene", endCanvas);
        var currentStats = Make("CurrentStats", endCanvas, typeof(RectTransform));
        var highestStats = Make("HighestStats", endCanvas, typeof(RectTransform));
        var replayButton = Button("Replay", endCanvas);
        var endReturnButton = Button("Return", endCanvas);

        var statsCanvas = Canvas("StatsCanvas", guiMenu, false, typeof(StatsController));
        var statsFrame = Make("Frame", statsCanvas, typeof(RectTransform));
        var statsSceneName = Text("Scene", statsFrame);
        var status = Text("Status", statsFrame, "Not played yet");
        var statsMenu = Make("Stats", statsFrame, typeof(RectTransform));
        var statsReturnButton = Button("Return", statsFrame);

        // The RawImage is what makes Program.Screen list each copied entry, marked (shaded) when
        // its red is below 1 and with its scale when that is not 1.
        var menuEntry = Prefab("MenuEntry", typeof(RectTransform), typeof(RawImage), typeof(PlayScene), typeof(ExpandOnHover));
        Text("Name", menuEntry);
        // currentScene points at the template itself. Instantiate maps every reference into the
        // copied hierarchy to the copy, so each entry's PlayScene gets its own object and its own
        // Play and Stats buttons.
        Set(menuEntry.GetComponent<PlayScene>(), "currentScene", menuEntry, "playButton", Button("Play", menuEntry), "statsButton", Button("Stats", menuEntry));
        Set(menuEntry.GetComponent<ExpandOnHover>(), "hoverSound", Clip("hover"));

        var sceneController = Make("SceneController", null, typeof(SceneController)).GetComponent<SceneController>();

        // Here cam takes a Camera, while CameraController's cam below takes a Transform. Each
        // value must suit its field's type, or FieldInfo.SetValue throws.
        Set(player.GetComponent<PlayerStateManager>(), "cam", mainCamera.GetComponent<Camera>(), "sceneController", sceneController);
        Set(cameraHolder.GetComponent<MoveCamera>(), "cameraPosition", cameraPos.transform);
        Set(mainCamera.GetComponent<CameraController>(), "cam", mainCamera.transform, "orientation", orientation.transform);
        Set(soundGUIManager.GetComponent<SoundGUIManager>(), "soundObject", Prefab("SoundGUIObject", typeof(AudioSource)).GetComponent<AudioSource>());
        Set(soundFXManager.GetComponent<SoundFXManager>(), "soundObject", Prefab("SoundFXObject", typeof(AudioSource)).GetComponent<AudioSource>());
        Set(targetSpawner.GetComponent<TargetSpawner>(), "boxCollider", targetSpawner.GetComponent<BoxCollider>(), "hitSound", Clip("hit"));

        Set(menuCanvas.GetComponent<MenuController>(), "settingsButton", settingsButton, "menuCanvas", menuCanvas, "settingsCanvas", settingsCanvas,
            "endCanvas", endCanvas, "menuKey", KeyCode.Tab, "playerStateManager", player.GetComponent<PlayerStateManager>(),
            "camController", mainCamera.GetComponent<CameraController>(), "sceneController", sceneController,
            "playSound", Clip("play"), "pauseSound", Clip("pause"), "menuSound", Clip("menu"));

        var soundMixerManager = settingsCanvas.GetComponent<SoundMixerManager>();
        Set(soundMixerManager, "audioMixer", new AudioMixer { name = "Mixer" }, "masterVolumeSlider", masterVolumeSlider, "sfxVolumeSlider", sfxVolumeSlider,
            "guiVolumeSlider", guiVolumeSlider, "masterVolumeText", masterVolumeText, "sfxVolumeText", sfxVolumeText, "guiVolumeText", guiVolumeText,
            "saveManager", saveManager.GetComponent<SaveManager>());
        // The volume sliders call the mixer as they move, as the scene's On Value Changed lists hold it
        masterVolumeSlider.onValueChanged.AddListener(soundMixerManager.SetMasterVolume);
        sfxVolumeSlider.onValueChanged.AddListener(soundMixerManager.SetSFXVolume);
        guiVolumeSlider.onValueChanged.AddListener(soundMixerManager.SetGUIVolume);
        // FPSSlider must keep this capitalisation, because GetField matches names
        // case-sensitively.
        Set(settingsCanvas.GetComponent<SettingsController>(), "returnButton", settingsReturnButton, "saveButton", saveButton, "menuCanvas", menuCanvas,
            "settingsCanvas", settingsCanvas, "soundMixerManager", soundMixerManager, "sensitivitySlider", sensitivitySlider, "FPSSlider", fpsSlider,
            "sensitivityText", sensitivityText, "fpsText", fpsText, "menuController", menuCanvas.GetComponent<MenuController>(),
            "camController", mainCamera.GetComponent<CameraController>(), "menuSound", Clip("menu"));

        // The Text calls in this list create Title, Accuracy, Hits and Rating under CurrentStats
        // and again under HighestStats, so a path such as HighestStats/Hits tells them apart.
        Set(endCanvas.GetComponent<EndscreenController>(), "returnButton", endReturnButton, "replayButton", replayButton, "endscreen", endCanvas,
            "menu", menuCanvas, "currentStats", currentStats, "highestStats", highestStats, "sceneNameText", endSceneName,
            "currentTitle", Text("Title", currentStats), "accuracyText", Text("Accuracy", currentStats), "hitsText", Text("Hits", currentStats),
            "ratingText", Text("Rating", currentStats), "highestTitle", Text("Title", highestStats), "highestAccuracyText", Text("Accuracy", highestStats),
            "highestHitsText", Text("Hits", highestStats), "highestRatingText", Text("Rating", highestStats), "menuSound", Clip("menu"),
            "previousScene", previousScene);

        Set(statsCanvas.GetComponent<StatsController>(), "sceneName", statsSceneName, "accuracyText", Text("Accuracy", statsMenu),
            "hitsText", Text("Hits", statsMenu), "ratingText", Text("Rating", statsMenu), "statsMenu", statsMenu, "statsFrame", statsFrame,
            "status", status.gameObject, "statsCanvas", statsCanvas, "returnButton", statsReturnButton);

        // Set only stores references, so the order of the Set calls does not matter as long as all
        // of them come before the first frame.
        Set(sceneController, "menuTemplate", menuEntry, "scenesMenu", scenesMenu, "targetArea", targetArea, "targetTemplate", target,
            "trackingTemplate", trackingTarget, "GUIMenu", guiMenu, "statisticsMenu", hud, "settingsCanvas", settingsCanvas, "menuCanvas", menuCanvas,
            "menuController", menuCanvas.GetComponent<MenuController>(), "playerStateManager", player.GetComponent<PlayerStateManager>(),
            "endscreenController", endCanvas.GetComponent<EndscreenController>(), "targetSpawner", targetSpawner.GetComponent<TargetSpawner>(),
            "statsController", statsCanvas.GetComponent<StatsController>(), "changeModeButton", changeModeButton, "changeModeSound", Clip("mode"),
            "titleText", hudTitle, "accuracyText", hudAccuracy, "hitsText", hudHits, "timeText", hudTime, "defaultY", 100f, "spacing", 60f,
            "menuKey", KeyCode.Tab);
    }

    /// <summary>
    /// parent may be a GameObject, any Component (its object is used) or null for a root; any other
    /// Object fails the cast.
    /// </summary>
    static GameObject Make(string name, Object parent, params Type[] types) {
        var gameObject = new GameObject(name, types);
        // worldPositionStays is false, so localPosition stays zero under the parent instead of
        // being shifted to keep a world position.
        gameObject.transform.SetParent(parent is GameObject g ? g.transform : ((Component)parent)?.transform, false);
        return gameObject;
    }

    /// <summary>
    /// The flag makes activeInHierarchy false for this root and all its children, so they get no
    /// Awake or Update; Instantiate clears the flag on each copy.
    /// </summary>
    static GameObject Prefab(string name, params Type[] types) => new GameObject(name, types) { isPrefab = true };

    /// <summary>
    /// The Canvas is added after the other types. Its enabled flag decides whether Program.Screen
    /// lists it and whether Program.Find looks inside it.
    /// </summary>
    static Canvas Canvas(string name, Object parent, bool enabled, params Type[] types) {
        var canvas = Make(name, parent, types).AddComponent<Canvas>();
        canvas.enabled = enabled;
        return canvas;
    }

    static TextMeshProUGUI Text(string name, Object parent, string text = "") {
        var label = Make(name, parent, typeof(RectTransform), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The returned Button has a child Label holding the caption: label if given, otherwise the
    /// name, so Settings shows Settings and ChangeMode shows Timed.
    /// </summary>
    static Button Button(string name, Object parent, string label = null) {
        var button = Make(name, parent, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
        Text("Label", button, label ?? name);
        return button;
    }

    static Slider Slider(string name, Object parent) => Make(name, parent, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();

    // A blank placeholder: no samples
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Takes field names and values in alternating pairs. GetField finds instance fields of any
    /// access declared on the component's own type, so a private field of a base class is not
    /// found. A missing name leaves GetField null, and SetValue then throws NullReferenceException.
    /// </summary>
    static void Set(Component component, params object[] fields) {
        for (int i = 0; i < fields.Length; i += 2) {
            component.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
    }
}
