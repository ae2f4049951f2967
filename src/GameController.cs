/*
 * Switches the game between menu and play states and shows the panel that matches each moment:
 * start, score, success or fail. Awake sets the static instance so other scripts can report to it,
 * and Start initializes analytics and builds the first level through LevelManager. Score changes
 * arrive through updateScoreTable, which ends the level once the collected count reaches the
 * target. The replay buttons regenerate a level, return to the start panel and show an ad.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
/// <summary>
/// controls high level states of the game
/// </summary>
public class GameController : MonoBehaviour {

    public GameObject startPanel, successPanel, failPanel, scorePanel;
    public Text targetText,collectedText;//score Panel elements
    public Image progressBarImage;
    public Text levelText;

    public GameState gameState { get; private set; }
    /// <summary>
    /// Assigned in Awake, so other scripts should read it no earlier than their Start.
    /// </summary>
    public static GameController instance; 

    void Awake () {
        instance=this;
        gameState = GameState.MENU;//the only state we need to care of at the beginning.
	}

    private void Start()
    {
        GameAnalytics.Initialize();
        LevelManager.instance.generate(false);
        scorePanel.SetActive(true);
    }

    public void startGameClicked()
    {
        startPanel.SetActive(false);
        scorePanel.SetActive(true);
        failPanel.SetActive(false);
        successPanel.SetActive(false);
        // The player's Update moves the basket only while the state is GAME.
        gameState = GameState.GAME;
    }

    public void gameOver()
    {
        gameState = GameState.MENU;
        LevelManager.instance.destroyAllBalls();
        startPanel.SetActive(false);
        scorePanel.SetActive(false);
        failPanel.SetActive(true);
        successPanel.SetActive(false);
    }

    public void levelCompleted()
    {
        gameState = GameState.MENU;
        startPanel.SetActive(false);
        scorePanel.SetActive(false);
        failPanel.SetActive(false);
        successPanel.SetActive(true); 
    }

    public void playNextLevelClicked()
    {
        // LEVEL is stored in PlayerPrefs, so the increment persists between sessions; it is raised
        // before generate so the level text shows the new number.
        LevelManager.instance.LEVEL++;
        LevelManager.instance.generate(false);
        startPanel.SetActive(true);
        scorePanel.SetActive(false);
        failPanel.SetActive(false);
        successPanel.SetActive(false);
        AdManager.instance.showAd();
    }

    public void playSameLevelClicked()
    {
        // Passing true makes LevelManager reuse the previous ball and miss counts.
        LevelManager.instance.generate(true);
        startPanel.SetActive(true);
        scorePanel.SetActive(false);
        failPanel.SetActive(false);
        successPanel.SetActive(false);
        AdManager.instance.showAd();
    }

    public void updateScoreTable(int targetValue, int collectedValue)
    {
        targetText.text = string.Empty+ targetValue;
        collectedText.text = string.Empty + collectedValue;
        // Multiplying by 1f forces float division; for example, 18 collected of a 36 target gives
        // a fill of 0.5.
        progressBarImage.fillAmount = (collectedValue) * 1f / targetValue;
       if (collectedValue >= targetValue)
        {
            LevelManager.instance.destroyAllBalls();
            levelCompleted();
        }
    }

    public void updateLevel()
    {
        levelText.text = "level "+LevelManager.instance.LEVEL;
    }
}
