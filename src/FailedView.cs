/*
 * Shows the failure screen when the game manager enters the failure phase, and hides it again when
 * play resumes. It also offers restart, continue and quit actions. Restart and continue both clear
 * saved progress through the save manager before switching the phase back to play.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FailedView : View<FailedView> 
{
    public GameObject m_ContinueButton;

    private GameManager m_GameManager;
    private SaveManager m_SaveManager;

    protected override void Awake() 
    {
        base.Awake();

        m_GameManager = SingletonMB<GameManager>.Instance;
        m_SaveManager = SingletonMB<SaveManager>.Instance;

        m_GameManager.onGamePhaseChanged += OnGamePhaseChanged;
    }

    public void ReloadScene() 
    {
        SceneManager.LoadScene("Game");
    }

    public void OnRestartButton() 
    {
        // Clears every saved run key before reloading, so the new scene reads default values.
        m_SaveManager.ClearGame();
        SceneManager.LoadScene("Game");

        if (m_GameManager.currentPhase == GamePhase.FAILURE)
            m_GameManager.ChangePhase(GamePhase.GAME);
    }

    public void OnContinueButton() 
    {
        // Only the level key is removed, so loop, score, life and tutorial progress carry over.
        m_SaveManager.ClearLevel();

        if (m_GameManager.currentPhase == GamePhase.FAILURE)
            m_GameManager.ChangePhase(GamePhase.GAME);
    }

    public void OnQuitButton() 
    {
        if(!Application.isEditor) Process.GetCurrentProcess().Kill();
    }

    private void OnGamePhaseChanged(GamePhase _GamePhase) 
    {
        // This runs on every phase change, so the continue button is visible only during failure
        // and hidden in every other phase.
        m_ContinueButton.SetActive(_GamePhase == GamePhase.FAILURE);

        switch (_GamePhase) 
        {
            case GamePhase.GAME:
            {
                // Hide is only called if the view is currently visible.
                if (m_Visible) Hide();
                break;
            }

            case GamePhase.FAILURE: 
            {
                Show();
                break;
            }
        }
    }
}
