/*
 * Holds tuning values for movement, attack, gameplay, burst and difficulty, and derives speed,
 * gravity and elasticity from a difficulty counter. Awake records the inspector speed and
 * elasticity as bases. Each GoToNextLoop raises the difficulty and recomputes the derived values
 * from those bases, so the scaling does not compound between loops.
 */
using UnityEngine;

public class StatsManager : SingletonMB<StatsManager> 
{
    public AnimationCurve m_ElasticityCurve;
    public AnimationCurve m_ElasticityInpulseCurve;
    public AnimationCurve m_AttackAcceleration;

    [Header("Speed")]
    public float m_MainSpeed = 5;
    public float m_WeaponSpeed = 10;
    public float m_PlayerInputLatency = 0.2f;
    public float m_MinCenterDistance = 1.0f;
    public float m_MaxCenterDistance = 5.0f;
    public float m_ElasticityForce = 20;
    public float m_ElasticityImpulseForce = 100;

    public float m_RatioToAttack = 0.8f;

    [Header("Attack")]
    public float m_Radius = 1.0f;
    public float m_AttackTriggerTime = 0.2f;
    public float m_AttackDurationFactor = 0.5f;
    public float m_AttackRangeFactor = 3;
    public float m_InputTolerance = 0.01f;
    public float m_AttackRecovery = 0.5f;


    /// <summary>
    /// m_LevelCount below is read by ParallaxManager to wrap level 0 back to its last layer.
    /// </summary>
    [Header("Gameplay")]
    public int m_LevelCount = 4;
    public int m_ResourceToLevelUp = 10;
    
    public float m_WaveSpeed = 5;


    [Header("Burst")]
    public float m_BurstWaveSpeedMult = 1.2f;
    public float m_BurstPlayerDistanceMult = 1.2f;
    public float m_BurstDuration = 3;
    
    
    [Header("Difficulty")]
    public float m_SpeedMultiplier = 1;
    public float m_GravityForceMin = 1;
    public float m_GravityForceMax = 10;

    [Header("Read Only")]
    public int m_Difficulty;
    public float m_GravityFactor = 1;
    public float m_SpeedFactor = 1;

    private float m_OriginSpeed;
    private float m_OriginElasticity;

    void Awake()
    {
        m_OriginSpeed = m_MainSpeed;
        m_OriginElasticity = m_ElasticityForce;
        UpdateGameValues();
    }

    public void GoToNextLoop()
    {
        ++m_Difficulty;                                     
        UpdateGameValues();
    }

    public void UpdateGameValues()
    {
        // The speed factor grows linearly. With m_SpeedMultiplier 1, difficulty 2 gives factor 3,
        // or three times the base speed.
        m_SpeedFactor = 1 + (m_Difficulty * m_SpeedMultiplier);
        m_MainSpeed = m_OriginSpeed * m_SpeedFactor;
                                                            
        // The resources needed to level up never fall below the difficulty. Once raised, this
        // field is never lowered here.
        if (m_ResourceToLevelUp < m_Difficulty)             
            m_ResourceToLevelUp = m_Difficulty;             
                                                            
        // Gravity moves from min to max over the first ten difficulty steps, then stays at max.
        // With 1 and 10, difficulty 5 gives 5.5.
        m_GravityFactor = Mathf.Lerp(m_GravityForceMin,
                                     m_GravityForceMax,
                                     Mathf.Min(1, m_Difficulty / 10f));

        // Elasticity is rebuilt from its own base using the same factor as speed.
        m_ElasticityForce = m_OriginElasticity * m_SpeedFactor; //increasing elasticity too slow
                                                        //but there has to be a factor here
    }
}
