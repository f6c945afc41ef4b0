using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps settings in settings.json and each scene's best stats in saves/&lt;scene name&gt;.json
/// under the persistent data path.
/// </summary>
public class SaveManager : MonoBehaviour {
    public Settings settings = new Settings();
    public static SaveManager Instance;

    public void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        // Settings load in Awake so other scripts' Start can read them.
        LoadSettingsFromJson();
    }

    public void SaveGameStatsToJson(GameScene scene) {
        // Convert the game stats to a JSON string
        string stats = JsonUtility.ToJson(scene.stats);

        // Check if the saves folder exists, and create it if it doesn't
        if (!Directory.Exists(Application.persistentDataPath + "/saves/")) {
            Directory.CreateDirectory(Application.persistentDataPath + "/saves/");
        }
        // Specify the file path where the JSON will be saved
        string filePath = Application.persistentDataPath + "/saves/" + scene.name + ".json";

        // Write the JSON string to the file
        File.WriteAllText(filePath, stats);

        Debug.Log("Game stats saved to " + filePath);
    }

    public void LoadGameStatsFromJson(List<GameScene> gameScenes) {
        for (int i = 0; i < gameScenes.Count; i++) {
            GameScene scene = gameScenes[i];
            // Creates the folder before the first save needs it.
            if (!Directory.Exists(Application.persistentDataPath + "/saves/")) {
                Directory.CreateDirectory(Application.persistentDataPath + "/saves/");
            }

            // Specify the file path where the JSON is located
            string filePath = Application.persistentDataPath + "/saves/" + scene.name + ".json";

            // Check if the file exists
            if (File.Exists(filePath)) {
                string statsJson = File.ReadAllText(filePath);

                // Convert the JSON string back to a Stats object
                gameScenes[i].stats = JsonUtility.FromJson<Stats>(statsJson);

                // The scene's own fields are what the menus and end screen read, so they are
                // refreshed from the loaded stats.
                gameScenes[i].highestAccuracy = gameScenes[i].stats.highestAccuracy;
                gameScenes[i].highestTargetCount = gameScenes[i].stats.highestTargetCount;
                gameScenes[i].highestRating = gameScenes[i].stats.highestRating;
                gameScenes[i].hasPlayed = gameScenes[i].stats.hasPlayed;

                Debug.Log("Game stats loaded from " + filePath);
            }
        }
    }

    public void SaveSettingsToJson() {
        // Convert the settings to a JSON string
        string settingsJson = JsonUtility.ToJson(settings);

        // Specify the file path where the JSON will be saved
        string filePath = Application.persistentDataPath + "/settings.json";

        // Write the JSON string to the file
        File.WriteAllText(filePath, settingsJson);

        Debug.Log("Settings saved to " + filePath);
    }

    public void LoadSettingsFromJson() {
        // Specify the file path where the JSON is located
        string filePath = Application.persistentDataPath + "/settings.json";

        // Check if the file exists
        if (File.Exists(filePath)) {
            // Read the JSON from the file
            string settingsJson = File.ReadAllText(filePath);

            // Convert the JSON string back to a Settings object
            settings = JsonUtility.FromJson<Settings>(settingsJson);

            Debug.Log("Settings loaded from " + filePath);
        } else {
            // If file is missing create one
            settings.fps = 144;
            settings.sensitivity = 50;
            settings.masterVolume = 0;
            settings.sfxVolume = 0;
            settings.guiVolume = 0;
            SaveSettingsToJson();
            // The file now exists, so this second pass reads it back and cannot recurse again.
            LoadSettingsFromJson();
        }
    }
}

/// <summary>
/// Public fields of a serializable class are what JsonUtility writes and reads.
/// </summary>
[System.Serializable]
public class Settings {
    public int fps;
    public float sensitivity;
    public float masterVolume;
    public float sfxVolume;
    public float guiVolume;
}
