/*
 * Pauses and resumes play by toggling the pause panel together with GameplayController.gamePaused,
 * which GameplayController.Update checks so taps neither shoot nor swap while paused.
 */
using UnityEngine;

public class GameSceneController : MonoBehaviour
{
    public static GameSceneController instance;
    public GameObject pausePanel;
    public GameplayController gameplayController;

    void Awake()
    {
        instance = this;
    }

    /// <summary>The pause button: shows the pause panel and pauses play.</summary>
    public void ShowPause()
    {
        pausePanel.SetActive(true);
        gameplayController.gamePaused = true;
    }

    public void ClosePauseIfClickOutside()
    {
        pausePanel.SetActive(false);
        // Clearing the flag lets the next tap shoot or swap again.
        gameplayController.gamePaused = false;
    }
}
