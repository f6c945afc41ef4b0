/*
 * Wires a play button and a stats button to SceneController. That controller finds the GameScene
 * whose name matches the currentScene object's name, then loads it or shows its statistics.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayScene : MonoBehaviour {
    [SerializeField] private GameObject currentScene;
    [SerializeField] private Button playButton;
    [SerializeField] private Button statsButton;
    void Start() {
        playButton.onClick.AddListener(Play);
        statsButton.onClick.AddListener(LoadStats);
    }

    public void Play() {
        SceneController.Instance.LoadScene(currentScene);
    }

    public void LoadStats() {
        SceneController.Instance.ShowStatistics(currentScene);
    }
}
