/*
 * Drives the game phase and the player's resource, level and burst state, and broadcasts changes
 * through three events. ChangePhase is the one method that sets the phase and raises
 * onGamePhaseChanged, and entering GAME reloads resources and score from SaveManager. AddResource
 * and TryToLevelUp keep the in-memory resource count, the save data, the HUD and Player_Main's
 * seed threshold in step. LevelUp wraps levels into loops and starts a timed burst that Update
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;

public enum GamePhase
{
    MAIN_MENU,
    GAME,
    PAUSE,
    FAILURE
}

public class GameManager : SingletonMB<GameManager> {

    public delegate void OnGamePhaseChanged(GamePhase _GamePhase);
	public delegate void OnLevelUp(int _Level);
	public delegate void OnBurst(bool _Burst);
    public event OnGamePhaseChanged onGamePhaseChanged;
	public event OnLevelUp onLevelUp;
	public event OnBurst onBurst;

    public bool m_StartScreen;
    public bool m_ShowMode;
	public Text HiScore;

	// private // 
	private GamePhase m_CurrentPhase;
    /// <summary>
    /// Lets the first level up of this session skip the burst.
    /// </summary>
    private bool m_IsFirstTime = true;
    private bool m_SeedTresh = true;

    StatsManager m_StatsManager;
    AudioManager m_AudioManager;
    SaveManager m_SaveManager;
    WaveManager m_WaveManager;
    protected ScoreCounter m_ScoreCounter;
    ProgressionView m_ProgressionView;
    Player_Main m_PlayerMain;

    int m_Resources;
    int m_Score;

    bool m_IsBursting;
    float m_BurstTime;

    private void Awake()
	{
        Application.targetFrameRate = 60;

        m_PlayerMain = Player_Main.Instance;
        m_ProgressionView = ProgressionView.Instance;
        m_StatsManager = StatsManager.Instance;
        m_SaveManager = SaveManager.Instance;
        m_AudioManager = AudioManager.Instance;
        m_WaveManager = WaveManager.Instance;
        m_ScoreCounter = ScoreCounter.Instance;
    }

    private void Start()
    {
        if (m_StartScreen)
        {
            ChangePhase(GamePhase.MAIN_MENU);
        }
        else
        {
            ChangePhase(GamePhase.GAME);
        }
    }

    /// <summary>
    /// Per-phase setup runs before m_CurrentPhase changes and before listeners are told, so by the
    /// time listeners run for GAME the resource and score fields already hold the saved values.
    /// </summary>
    public void ChangePhase(GamePhase _GamePhase)
    {
        switch(_GamePhase)
        {
            case GamePhase.MAIN_MENU:
                m_IsBursting = false;
                break;
            case GamePhase.GAME:
                m_SaveManager.SetGameOver(0);
                m_Resources = m_SaveManager.GetResources();
                m_ProgressionView.SetResourceCount(m_Resources);
                m_Score = m_SaveManager.GetScore();
                break;
            case GamePhase.PAUSE:
                break;
            case GamePhase.FAILURE:
                break;
        }

        m_CurrentPhase = _GamePhase;

        if (onGamePhaseChanged != null)
		{
            onGamePhaseChanged(_GamePhase);
        }
    }

	public GamePhase currentPhase
	{
		get { return m_CurrentPhase;  }
	}

	/// <summary>
	/// Each unit adds m_BasePointsForSeed points: with _Count 2 and 10 base points, the score gains
	/// 20. While the tutorial is not done, every pickup also advances the tutorial wave.
	/// </summary>
	public void AddResource(int _Count)
    {
        m_Resources += _Count;
        m_Score += _Count * m_ScoreCounter.m_BasePointsForSeed;
        m_SaveManager.SetResources(m_Resources);
        m_ScoreCounter.GivePoints(_Count * m_ScoreCounter.m_BasePointsForSeed);
        m_ProgressionView.SetResourceCount(m_Resources);
        m_PlayerMain.SetSeedTresh(m_Resources);
        if (!m_SaveManager.IsTutoDone())
        {
            m_WaveManager.NextTutorialWave();
        }
    }

    /// <summary>
    /// Spends exactly m_ResourceToLevelUp: with 5 held and a cost of 3, 2 remain and LevelUp runs.
    /// Below the cost nothing changes and false is returned.
    /// </summary>
    public bool TryToLevelUp()
    {
        if (m_Resources >= m_StatsManager.m_ResourceToLevelUp)
        {
            m_Resources -= m_StatsManager.m_ResourceToLevelUp;
            m_SaveManager.SetResources(m_Resources);
            m_PlayerMain.SetSeedTresh(m_Resources);
            LevelUp();
            return true;
        }
        return false;
    }

    public bool isBursting
    {
        get { return m_IsBursting; }
    }

    public void LevelUp()
    {
        // Levels wrap into loops. With a level count of 3 and saved level 2, l_Level becomes 3, is
        // reset to 0, and the next loop starts with a higher score multiplier.
        int l_Level = m_SaveManager.GetLevel() + 1;
        if (l_Level >= m_StatsManager.m_LevelCount)
        {
            l_Level = 0;
            m_StatsManager.GoToNextLoop();
            m_SaveManager.GoToNextLoop();
            m_AudioManager.PlayNextLoop();
            m_ScoreCounter.ChangeMultiplier(m_ScoreCounter.m_BaseMultiplierIncrease);
            m_SaveManager.SetResources(m_Resources);
        }
        m_SaveManager.SetLevel(l_Level);
        m_AudioManager.PlayLevelUp(l_Level);
        m_ScoreCounter.GivePoints( m_ScoreCounter.m_BasePointsForLevel );
        if (onLevelUp != null)
        {
            onLevelUp(m_SaveManager.GetLevel());
        }
        m_ProgressionView.SetResourceCount(m_Resources);
        if (m_IsFirstTime)
        {
            m_IsFirstTime = false;
            return;
        }
        // Update reads the burst start time and ends the burst once m_BurstDuration has passed.
        m_IsBursting = true;
        m_BurstTime = Time.time;
        onBurst(true);
    }

    private void Update()
    {
        if (m_IsBursting)
        {
			if (Time.time - m_BurstTime > m_StatsManager.m_BurstDuration)
			{
                m_IsBursting = false;
                onBurst(false);
			}
		}
		// The high score is kept in step with the saved score every frame.
		if (m_SaveManager.GetScore() > m_SaveManager.GetHiScore())
		{
			m_SaveManager.SetHiScore(m_SaveManager.GetScore());
		}
		HiScore.text = m_SaveManager.GetHiScore().ToString();

		#region INPUT
		// Start toggles between GAME and PAUSE only; in MAIN_MENU or FAILURE it does nothing.
		// Resources are saved before pausing.
		if (GamepadInput.GamePad.GetButtonDown(GamepadInput.GamePad.Button.Start, GamepadInput.GamePad.Index.Any))
        {
            if (currentPhase == GamePhase.PAUSE)
            {
                ChangePhase(GamePhase.GAME);
            }
            else if (currentPhase == GamePhase.GAME)
            {
                m_SaveManager.SetResources(m_Resources);
                ChangePhase(GamePhase.PAUSE);
            }
        }
        #endregion
    }
}
