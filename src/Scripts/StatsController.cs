/*
 * Shows a popup with a scene's best results. ShowStats enables the canvas and moves the frame to
 * the mouse position. It shows the results menu, or the status object for a scene never played.
 * The return button, Escape or any left click hides the canvas again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatsController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI sceneName;
    [SerializeField]
    private TextMeshProUGUI accuracyText;
    [SerializeField]
    private TextMeshProUGUI hitsText;
    [SerializeField]
    private TextMeshProUGUI ratingText;
    [SerializeField]
    private GameObject statsMenu;
    [SerializeField]
    private GameObject statsFrame;
    [SerializeField]
    private GameObject status;
    [SerializeField]
    private Canvas statsCanvas;
    [SerializeField]
    private Button returnButton;
    void Start()
    {
        returnButton.onClick.AddListener(CloseStats);
    }
    public void ShowStats(GameScene scene)
    {
        statsCanvas.enabled = true;
        status.SetActive(!scene.hasPlayed);
        statsMenu.SetActive(scene.hasPlayed);
        statsFrame.transform.position = Input.mousePosition;

        if (!scene.hasPlayed)
        {
            sceneName.text = scene.name;
        }

        // scene.name is the asset's object name, not its sceneName field.
        sceneName.text = scene.name;
        accuracyText.text = scene.highestAccuracy.ToString() + "% accuracy";
        hitsText.text = scene.highestTargetCount.ToString() + " hits";
        ratingText.text = scene.highestRating.ToString() + " rating";
    }

    private void CloseStats()
    {
        statsCanvas.enabled = false;
    }

    void Update()
    {
        // While the canvas is disabled no input is checked, so clicks elsewhere in the game do
        // nothing here.
        if (!statsCanvas.enabled) return;

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0))
        {
            CloseStats();
        }
    }
}
