/*
 * Fills in and shows the end-of-round screen, comparing the round's score with the stored best for
 * its GameScene. SetupEndscreen writes the current results. On a first play it records them as the
 * best; otherwise it shows the old best and replaces it only when the new rating is higher. Any
 * new best is copied into the scene's stats object and written out through SaveManager. The return
 * button goes back to the menu canvas, and replay reloads the scene by the name stored on
 * previousScene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EndscreenController : MonoBehaviour {
    [SerializeField] private Button returnButton;
    [SerializeField] private Button replayButton;
    [SerializeField] public Canvas endscreen;
    [SerializeField] private Canvas menu;

    [SerializeField] private GameObject currentStats;
    [SerializeField] private GameObject highestStats;

    [SerializeField] private TextMeshProUGUI sceneNameText;

    [SerializeField] private TextMeshProUGUI currentTitle;
    [SerializeField] private TextMeshProUGUI accuracyText;
    [SerializeField] private TextMeshProUGUI hitsText;
    [SerializeField] private TextMeshProUGUI ratingText;

    [SerializeField] private TextMeshProUGUI highestTitle;
    [SerializeField] private TextMeshProUGUI highestAccuracyText;
    [SerializeField] private TextMeshProUGUI highestHitsText;
    [SerializeField] private TextMeshProUGUI highestRatingText;

    [SerializeField] private AudioClip menuSound;
    [SerializeField] private GameObject previousScene;
    // Start is called before the first frame update
    void Start() {
        returnButton.onClick.AddListener(ReturnToMenu);
        replayButton.onClick.AddListener(Replay);
    }

    public void SetupEndscreen(string sceneName, int accuracy, int hits, GameScene usedScene) {
        // Renaming this object is how Replay remembers the round, because LoadScene looks the
        // GameScene up by the object's name.
        previousScene.name = sceneName;
        sceneNameText.text = sceneName;
        accuracyText.text = accuracy.ToString() + "% accuracy";
        if (accuracy != 0) {
            // Rating is hits times accuracy percent, e.g. 20 hits at 85% gives 20 * 1000 * 85 /
            // 1000 = 1700.
            int rating = hits * 1000 * accuracy / 1000;
            ratingText.text = rating.ToString() + " rating";
        } else {
            ratingText.text = "0 rating";
        }
        // The singular label is used only for exactly one hit.
        if (hits == 1) {
            hitsText.text = hits.ToString() + " hit";
        } else {
            hitsText.text = hits.ToString() + " hits";
        }
        //Check if the scene has been played before, if it hasnt then dont load any stats
        if (!usedScene.hasPlayed) {
            highestStats.SetActive(false);
            // With no best panel shown, the current stats sit centred; in the other branch they
            // move left to share the screen.
            currentStats.GetComponent<RectTransform>().transform.localPosition = new Vector3(0, -30, 0);
            SendHighestStats(usedScene, accuracy, hits, hits * 1000 * accuracy / 1000);
            usedScene.hasPlayed = true;
        } else {
            highestStats.SetActive(true);
            // The old best must be shown before SendHighestStats runs, since that call may
            // overwrite it; this way the panel displays the previous record.
            LoadHighestStats(usedScene);
            currentStats.GetComponent<RectTransform>().transform.localPosition = new Vector3(-150, -30, 0);
            SendHighestStats(usedScene, accuracy, hits, hits * 1000 * accuracy / 1000, true);
        }

        endscreen.enabled = true;
        menu.enabled = false;
    }

    //Check if a new stat has been made, if true then replace the previous one
    private void SendHighestStats(GameScene usedScene, int accuracy, int hits, int rating, bool hasPlayed = false) {
        // On a first play the round is the best by definition, so it is stored without comparison.
        if (!hasPlayed) {
            currentTitle.text = "Current Stats";
            usedScene.highestAccuracy = accuracy;
            usedScene.highestTargetCount = hits;
            usedScene.highestRating = rating;
            // The GameScene fields and its stats object are kept in step, because the stats object
            // is what gets serialized to disk.
            usedScene.stats.highestAccuracy = usedScene.highestAccuracy;
            usedScene.stats.highestTargetCount = usedScene.highestTargetCount;
            usedScene.stats.highestRating = usedScene.highestRating;
            usedScene.stats.hasPlayed = true;
            SaveManager.Instance.SaveGameStatsToJson(usedScene);
        } else {
            // A strictly higher rating is needed; a tie keeps the old record and the plain titles.
            if (usedScene.highestRating < rating) {
                currentTitle.text = "New Best!";
                highestTitle.text = "Previous Best";
                usedScene.highestAccuracy = accuracy;
                usedScene.highestTargetCount = hits;
                usedScene.highestRating = rating;
                usedScene.stats.highestAccuracy = usedScene.highestAccuracy;
                usedScene.stats.highestTargetCount = usedScene.highestTargetCount;
                usedScene.stats.highestRating = usedScene.highestRating;
                usedScene.stats.hasPlayed = true;
                SaveManager.Instance.SaveGameStatsToJson(usedScene);
            } else {
                currentTitle.text = "Current Stats";
                highestTitle.text = "Highest Stats";
            }
        }
    }

    private void LoadHighestStats(GameScene usedScene) {
        highestAccuracyText.text = usedScene.highestAccuracy.ToString() + "% accuracy";
        highestHitsText.text = usedScene.highestTargetCount.ToString() + " hits";
        highestRatingText.text = usedScene.highestRating.ToString() + " rating";
    }

    private void Replay() {
        // Looks the scene up by the name given to previousScene in SetupEndscreen.
        SceneController.Instance.LoadScene(previousScene);
        endscreen.enabled = false;
    }

    public void ReturnToMenu() {
        SoundGUIManager.Instance.PlaySound(menuSound, transform, 1f);
        endscreen.enabled = false;
        menu.enabled = true;
    }
}
