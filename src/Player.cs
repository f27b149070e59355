using System.Collections;
using UnityEngine;

/// <summary>
/// This class is the parent of playert controled, it can't be instantiate, Player_Main and Player_Weapon inherit from it
/// </summary>
public class Player<T> : SingletonMB<T> where T : MonoBehaviour, IControl
{
    #region SPECIFIC FIELDS
    /// <summary>
    /// Shared base of both characters, each a singleton of its own type. It buffers IControl input
    /// and handles burst colour and the death sequence.
    /// </summary>
    public Color                        m_BurstColor;
    public Player_Sprite                m_PlayerSprite;

    /// <summary>
    /// Used only as the starting HP in Awake; Player_Main then replaces it with the saved life.
    /// </summary>
    public int                          m_Max_HP                      = 1;                   // Player maximum hit point
    public float                        m_GravityRadius               = 3.0f;                // Gravity radius where gravity is applied to player

    protected Transform                 m_Transform;                                             // Transform of the player
    protected StatsManager              m_Stats;
    protected GameManager               m_GameManager;                                           // Reference to the game manager
    protected AudioManager              m_AudioManager;                                          // Reference to the audio manager
    MainCamera                          m_MainCamera;                                            // Reference to the main camera
    protected int                       m_ObstacleMask;                                          // Layer mask for collision
    protected int                       m_DoDamageMask;                                          // Layer mask for collision
    SaveManager                         m_SaveManager;
    #endregion

    #region BUFFERED IO VARIABLES
    protected bool                      m_IsInputMoving                                          // Is input provided
                                        ;
    public Vector3                      m_InputBuffer                                            // Input for Fixed Update
                                        ;

    protected Vector3                   m_MovementOffset                                         // Movement direction for Fixed Update
                                        ;
    protected Vector3                   m_PosBuffer                                              // Position for Fixed Update
                                        ;

    protected bool                      m_IsActionOn                                             // Is action button is pressed
                                        , m_IsAction2On                                          // Is action2 button is pressed
                                        ;
    #endregion

    protected Vector3                   m_ChargeDirection;
    protected float                     m_ChargeForce;

    int                                 m_HP                                                     // Player current hit point
                                        ;
    bool                                m_IsDead                                                 // Indicates whether player is dead or not
                                        ;
    protected bool                      m_IsBursting;                                            // Is bursting?

    public ParticleSystem               m_DeathParticles                                         // Reference to death particle system
                                        ;

    public int HP
    {
        get { return m_HP; }
        set { m_HP = value; }
    }

    #region MONOBEHAVIOUR CALLS
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    protected virtual void Awake()
    {
        // GetMask returns bit masks, unlike the layer indices from NameToLayer; the two are not
        // interchangeable.
        m_ObstacleMask                 = LayerMask.GetMask("Obstacle");
        m_DoDamageMask                 = LayerMask.GetMask("DoDamage");
        m_Transform                    = transform;
        m_MainCamera                   = SingletonMB<MainCamera>.Instance;
        m_Stats                        = SingletonMB<StatsManager>.Instance;
        m_GameManager                  = SingletonMB<GameManager>.Instance;
        m_AudioManager                 = SingletonMB<AudioManager>.Instance;
        m_SaveManager                  = SingletonMB<SaveManager>.Instance;

        m_GameManager.onLevelUp        += OnLevelUp;

        m_PosBuffer.Set(m_Transform.position.x, m_Transform.position.y, m_Transform.position.z);
        m_InputBuffer.Set(0.0f, 0.0f, 0.0f);                                                      // Sets the buffered input to zero

        // Subclasses that load HP elsewhere must assign it after calling this Awake.
        m_HP                           = m_Max_HP;                                                // Sets the player's HP to maximum
        m_IsBursting                   = false;
        m_GameManager.onBurst          += OnBurst;
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    protected virtual void Update()
    {
    }

    protected virtual void OnBurst(bool _Burst)
    {
        m_PlayerSprite.ChangeColor(_Burst ? m_BurstColor : Color.white);
        m_IsBursting = _Burst;
    }
    #endregion

    #region ACTIONS
    /// <summary>
    /// Applies the charge
    /// </summary>
    protected void ApplyCharge()
    {
        // Charge decays by 10% per call, independent of frame time. For example, 10 becomes 9,
        // then 8.1.
        m_ChargeForce                   = Mathf.Lerp(m_ChargeForce, 0.0f, 0.1f);
        m_MovementOffset                += m_ChargeDirection * m_ChargeForce;
    }

    /// <summary>
    /// Applies the timit to the player if needed
    /// </summary>
    protected virtual void ApplyLimits()
    {
        // Assigning a Vector2 sets z to 0.
        transform.position = new Vector2(Mathf.Clamp(m_Transform.position.x, m_MainCamera.minX, m_MainCamera.maxX),
                                         Mathf.Clamp(m_Transform.position.y, m_MainCamera.minY, m_MainCamera.maxY));
    }

    /// <summary>
    /// Makes the player to lose a HP point
    /// </summary>
    public virtual void TakeDamage(int _Damage)
    {
        
    }

    /// <summary>
    /// Kills the player
    /// </summary>
    public void Die()
    {
        // Both characters can be told to die in the same hit; this keeps the sequence from running
        // twice.
        if (!m_IsDead)          // Isn't the player dead already?
        {
            m_DeathParticles.Play();
            StartCoroutine(DestroyAfterParticles());
            m_IsDead                     = true;
        }
    }

    IEnumerator DestroyAfterParticles()
    {
        bool failure                = false;
        // Shrinks toward zero while particles play, closing 2 × deltaTime of the gap each frame.
        while (m_DeathParticles.isPlaying)
        {
            transform.localScale
                = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 2.0f);
            // FAILURE is raised once, at 90% of the particle duration (1.8 s of 2 s). The flag
            // blocks repeats on later frames.
            if (m_DeathParticles.time / m_DeathParticles.main.duration > 0.9f
                && !failure)
            {
                m_GameManager.ChangePhase(GamePhase.FAILURE);
                failure             = true;
            }
            yield return null;
        }
        // The object is removed only after the particles stop playing.
        Destroy(gameObject);
    }

    /// <summary>
    /// Instantly moves the player at given position
    /// </summary>
    public void Jump(Vector3 _Position)
    {
        // Keeps m_PosBuffer in step with the teleported position.
        m_PosBuffer.Set(_Position.x, _Position.y, _Position.z);
        m_Transform.position = m_PosBuffer;
    }

    public void SetCharge(Vector3 _Direction, float _Force)
    {
        m_ChargeDirection               = _Direction;
        m_ChargeForce                   = _Force;
    }
    #endregion

    #region IControl Implementation
    protected virtual void OnStartMoving()
    {
    }
    protected virtual void OnEndMoving()
    {
    }

    //***********************************************
    //********************* IO **********************
    //***********************************************

    public bool IsActionOn()
    {
        return m_IsActionOn;
    }
    public bool IsAction2On()
    {
        return m_IsAction2On;
    }

    public virtual void OnMove(Vector2 _Dir)
    {
        // Raw input is stored even below the threshold; Player_Main scales it into velocity.
        m_InputBuffer.Set(_Dir.x, _Dir.y, 0.0f);
        // Squared length 0.1 means a stick magnitude of about 0.316. Start/end callbacks fire only
        // on transitions.
        bool isMoving = _Dir.sqrMagnitude > 0.1f;
        if (m_IsInputMoving != isMoving)
        {
            if (isMoving)
            {
                OnStartMoving();
            }
            else
            {
                OnEndMoving();
            }
        }
        m_IsInputMoving = isMoving;
    }

    public virtual void OnAction(bool _OnAction)
    {
        m_IsActionOn = _OnAction;
    }
    public virtual void OnAction2(bool _OnAction)
    {
        m_IsAction2On = _OnAction;
    }

    #endregion

    public void OnLevelUp(int _Level)
    {
        // Only a level-up event with level 0 grants an extra life, which is saved at once.
        if (_Level == 0)
        {
            HP += 1;
            m_SaveManager.SetLife(HP);
        }
    }
}
