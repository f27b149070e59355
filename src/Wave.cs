/*
 * Moves a wave left at the stats wave speed, multiplied during a burst. It destroys the wave once
 * it is 250 units past the camera's minimum X, on the failure phase, or when the wave manager
 * clears waves. Subscriptions made in Awake are removed in OnDestroy.
 */
using UnityEngine;

public class Wave : MonoBehaviour
{
    Transform m_Transform;
    GameManager m_GameManager;
    WaveManager m_WaveManager;
    StatsManager m_StatsManager;
    
    Vector3 m_MoveOffset;
    float m_ClearX;

    void Awake()
    {
        m_Transform          = transform;
        m_GameManager        = SingletonMB<GameManager>.Instance;
        m_WaveManager        = SingletonMB<WaveManager>.Instance;
        m_StatsManager       = SingletonMB<StatsManager>.Instance;
        m_MoveOffset.Set(-m_StatsManager.m_WaveSpeed, 0.0f, 0.0f);
        if (m_GameManager.isBursting)
        {
            m_MoveOffset.x *= m_StatsManager.m_BurstWaveSpeedMult;
        }
        // The clearing threshold is computed once, from the camera bounds at Awake.
        m_ClearX             = SingletonMB<MainCamera>.Instance.minX - 250.0f;

        m_GameManager.onGamePhaseChanged        += OnGamePhaseChanged;
        m_GameManager.onBurst                   += OnBurst;
        m_WaveManager.onClearWaves              += OnClearWaves;
    }

    void OnDestroy()
    {
        if (m_GameManager != null)
        {
            m_GameManager.onGamePhaseChanged        -= OnGamePhaseChanged;
            m_GameManager.onBurst                   -= OnBurst;
        }
        if (m_WaveManager != null)
        {
            m_WaveManager.onClearWaves              -= OnClearWaves;
        }
    }

    void OnBurst(bool _Burst)
    {
        // The speed is rebuilt from the base value rather than scaling the current one, so
        // repeated burst events don't compound. With speed 5 and a multiplier of 2, it is -10
        // during a burst and -5 after.
        m_MoveOffset.x = -m_StatsManager.m_WaveSpeed;
        if (_Burst)
        {
            m_MoveOffset.x *= m_StatsManager.m_BurstWaveSpeedMult;
        }
    }

    void OnClearWaves()
    {
        Destroy(gameObject);
    }
    // Update is called once per frame
    void Update()
    {
        m_Transform.position    += m_MoveOffset * Time.deltaTime;
        if (m_Transform.position.x < m_ClearX)
        {
            Destroy(gameObject);
        }
    }

    void OnGamePhaseChanged(GamePhase _GamePhase)
    {
        if (_GamePhase == GamePhase.FAILURE)
        {
            Destroy(gameObject);
        }
    }
}
