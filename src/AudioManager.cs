/*
 * Plays the game's one-shot sound effects through a single AudioSource on this object and switches
 * audio mixer snapshots. Music snapshots follow GameManager's phase-change event, which Awake
 * subscribes to. Gameplay code calls the Play methods directly, and PlayLevelUp also swaps the
 * ambiance snapshot for the new level.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : SingletonMB<AudioManager> {

	[Header("Musics")]
    public AudioMixerSnapshot m_MainMenu;
    public AudioMixerSnapshot m_GameRunning;
    public AudioMixerSnapshot[] m_AmbianceSnapshots;

	[Header("Level Up")]
	public AudioClip[] m_LevelUpClips;

	[Header("Loop Up")]
	public AudioClip m_LoopUpClip;

	[Header("Main Player")]
	public AudioClip m_HurtClip;
	public AudioClip m_CollectibleClip;
	public AudioClip m_DieClip;

	[Header("Weapon Player")]
	public AudioClip m_ShotReadyClip;
	public AudioClip m_ShotClip;

	[Header("Enemies")]
	public AudioClip m_ImpactClip;

	GameManager m_GameManager;
    SaveManager m_SaveManager;

	AudioSource m_SfxSource;

    private void Awake()
    {
        m_GameManager = GameManager.Instance;
        m_SaveManager = SaveManager.Instance;
        m_SfxSource = GetComponent<AudioSource>();

        m_GameManager.onGamePhaseChanged += OnGamePhaseChanged;
    }

    /// <summary>
    /// Only MAIN_MENU and GAME have snapshots; PAUSE and FAILURE leave the current mix as it is.
    /// </summary>
    private void OnGamePhaseChanged(GamePhase _GamePhase)
    {
        switch(_GamePhase)
        {
            case GamePhase.MAIN_MENU:
                m_MainMenu.TransitionTo(.1f);
                break;
            case GamePhase.GAME:
                m_GameRunning.TransitionTo(.1f);
                break;
        }
    }

    /// <summary>
    /// _Level indexes both m_LevelUpClips and m_AmbianceSnapshots, so each array needs an entry for
    /// every level GameManager.LevelUp can pass, which runs from 0 to the level count minus one.
    /// </summary>
    public void PlayLevelUp(int _Level)
    {
        m_SfxSource.PlayOneShot(m_LevelUpClips[_Level]);
		m_AmbianceSnapshots[_Level].TransitionTo(0.1f);
	}

    public void PlayNextLoop()
	{
        m_SfxSource.PlayOneShot(m_LoopUpClip);
    }

    public void PlayHurt()
    {
        m_SfxSource.PlayOneShot(m_HurtClip);
    }

    public void PlayCollectible()
	{
        m_SfxSource.PlayOneShot(m_CollectibleClip);
    }

    public void PlayDie()
    {
        m_SfxSource.PlayOneShot(m_DieClip);
    }

    public void PlayShotReady()
    {
        m_SfxSource.PlayOneShot(m_ShotReadyClip);
    }

    public void PlayShot()
    {
        m_SfxSource.PlayOneShot(m_ShotClip);
    }

    public void PlayImpact()
    {
        m_SfxSource.PlayOneShot(m_ImpactClip);
    }
}
