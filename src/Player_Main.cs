/*
 * Drives the main player character. Each frame it smooths the Rigidbody2D velocity toward the
 * buffered input scaled by the stats speed, adds a decaying charge offset, eases its rotation
 * toward the input direction and clamps it to the camera bounds. Collision and trigger contacts
 * collect resources and apply damage, which an invincibility timer limits. HP is mirrored to the
 * save manager, and at zero HP both this character and its twin die. Holding action on both
 * characters swaps their positions, holding action2 on both asks the game manager to level up, and
 * a burst turns off collisions with damage and wall layers.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player_Main : Player<Player_Main>, IControl
{
    [Header("Specific Main")]
    public ParticleSystem              m_HitParticles;
    public ParticleSystem              m_InvincibilityParticles;
    public ParticleSystem              m_SeedReady;
    public Text                        m_lifeUI;
    [Range(0f, 1f)] public float       m_RotationSmoothTime = 0.1f; 
    [Range(0f, 1f)] public float       m_MovementSmoothTime = 0.1f; 
    public float                       m_InvincibilityDuration              = 1.0f;             // Invincibility duration after getting a hit

    Vector3                            m_MovementVelocity;                                      // Current movement velocity of the smooth damp
    float                              m_Angle;                                                 // Current rotation angle of the smooth damp
    float                              m_AngleVelocity;                                         // Current rotation velocity of the smooth damp
    Rigidbody2D                        m_RigidBody;                                             // Rigidbidy2D of the player
    Collider2D                         m_Collider;                                              // Collider2D of the player
    int                                m_MainPlayerLayer;                                       // Layer for collision / ignore
    int                                m_DoDamageLayer;                                         // Layer for collision / ignore
    int                                m_WallLayer;                                             // Layer for collision / ignore
    int                                m_ResourceMask;                                          // Layer mask for collision / ignore
    int                                m_ObstacleMainMask;                                      // Layer mask for collision / ignore
    float                              m_InvincibilityTimer;                                    // Duration counter for invincibility
    Player_Weapon                      m_Twin;                                                  // Twin shooter, will swap position when bursting
    Transform                          m_TwinTr;                                                // Transform of the twin shooter
    StatsManager                       m_StatsManager;
    SaveManager                        m_SaveManager;

    protected override void Awake()
    {
        base.Awake();
        m_Twin                        = SingletonMB<Player_Weapon>.Instance;
        m_SaveManager                 = SingletonMB<SaveManager>.Instance;
        m_TwinTr                      = m_Twin.transform;
        m_RigidBody                   = GetComponent<Rigidbody2D>();
        m_Collider                    = GetComponent<Collider2D>();
        // Replaces the HP that base.Awake set from m_Max_HP with the life stored by the save
        // manager.
        HP                            = m_SaveManager.GetLife();
        m_MainPlayerLayer             = LayerMask.NameToLayer("MainPlayer");
        m_DoDamageLayer               = LayerMask.NameToLayer("DoDamage");
        m_WallLayer                   = LayerMask.NameToLayer("Wall");
        m_ResourceMask                = LayerMask.GetMask("Resource");
        m_ObstacleMainMask            = LayerMask.GetMask("ObstacleMain");
        m_Angle                       = transform.eulerAngles.z;
        // Starting at the full duration gives a blink coefficient of 1 at once. A hit needs the
        // timer strictly above the duration, which the first Update's deltaTime provides.
        m_InvincibilityTimer          = m_InvincibilityDuration;
        m_StatsManager                = SingletonMB<StatsManager>.Instance;
    }

    protected override void Update()
    {
        // At zero HP the body is held still and everything below is skipped: UI, movement, limits
        // and blinking.
        if (HP <= 0)
        {
            m_RigidBody.velocity = Vector3.zero;
            return;
        }
        base.Update();
        m_lifeUI.text = HP.ToString();

        // The velocity eases toward input times m_MainSpeed and gets close in about
        // m_MovementSmoothTime seconds. Example: with speed 5 and input (1,0), the target is
        // (5,0).
        m_RigidBody.velocity                    = Vector3.SmoothDamp(m_RigidBody.velocity, m_InputBuffer * (m_StatsManager.m_MainSpeed), ref m_MovementVelocity, m_MovementSmoothTime);
        // The charge handed on by the twin at the end of its attack pulls this character, decaying each frame.
        m_MovementOffset                        = Vector3.zero;
        // ApplyCharge keeps 90% of the force on each call, so a force of 10 becomes 9, then 8.1.
        // The decay is per frame, not per second.
        ApplyCharge();
        // The charge moves the transform directly, outside the rigidbody velocity, and is scaled
        // to units per second.
        m_Transform.position                    += m_MovementOffset * Time.deltaTime;
        LookAtDest();
        
        // Clamping comes after all movement, so the position set this frame stays inside the
        // camera bounds. The write uses a Vector2, so z becomes 0.
        ApplyLimits();

        // The timer grows without bound. The blink coefficient is capped at 1, so with a duration
        // of 1 and a timer of 0.5 it is 0.5.
        m_InvincibilityTimer += Time.deltaTime;
        m_PlayerSprite.BlinkInvicibility(Mathf.Min(1.0f, m_InvincibilityTimer / m_InvincibilityDuration));
    }

    public void FixedUpdate()
    {
        // Checked on every physics step, this hides the seed-ready effect once the GameOver
        // preference is 1.
        if (PlayerPrefs.GetInt("GameOver") == 1)
        {
            m_SeedReady.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Plays the seed-ready particles while the count is at or above the level-up threshold and
    /// stops them below it.
    /// </summary>
    public void SetSeedTresh(int _SeedCount)
    {
        if(_SeedCount >= m_StatsManager.m_ResourceToLevelUp)
        {
           
            m_SeedReady.Play();
        }
        else
        {
            m_SeedReady.Stop();
        }
    }

    protected override void OnBurst(bool _Burst)
    {
        if (_Burst)
        {
            m_InvincibilityParticles.Play();
        }
        else
        {
            m_InvincibilityParticles.Stop();
        }
        base.OnBurst(_Burst);
        // Passing _Burst turns off these layer pairs when a burst starts and turns them back on
        // when it ends.
        Physics2D.IgnoreLayerCollision(m_MainPlayerLayer, m_DoDamageLayer, _Burst);
        Physics2D.IgnoreLayerCollision(m_MainPlayerLayer, m_WallLayer, _Burst);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        ResolveCollision(other.gameObject);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        ResolveCollision(other.gameObject);
    }

    /// <summary>
    /// The stay callbacks also call ResolveCollision, so a lasting contact keeps calling
    /// TakeDamage. The invincibility timer limits this to one hit per duration.
    /// </summary>
    void OnCollisionStay2D(Collision2D other)
    {
        ResolveCollision(other.gameObject);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        ResolveCollision(other.gameObject);
    }

    void ResolveCollision(GameObject _GameObject)
    {
        BehaviourResource behaviourResource     = _GameObject.GetComponent<BehaviourResource>();
        if (behaviourResource != null)
        {
            m_GameManager.AddResource(behaviourResource.m_ResourceCount);
            m_AudioManager.PlayCollectible();
            Destroy(_GameObject);
        }
        BehaviourDoDamage behaviourDoDamage      = _GameObject.GetComponent<BehaviourDoDamage>();
        // Only damage sources flagged playerBlack hurt this character. An object holding both
        // components is collected and also deals damage.
        if (behaviourDoDamage != null && behaviourDoDamage.playerBlack)
        {
            TakeDamage(behaviourDoDamage.m_Damages);
        }
    }

    void LookAtDest()
    {
        // With no input, the last angle is kept.
        if (m_InputBuffer != Vector3.zero)
        {
            // Calcule l'angle de deplacement - Compute rotation angle
            Vector2 diff                            = m_InputBuffer;
            // Atan2(x, -y) gives 0 for downward input, so the sprite's local -Y follows the
            // movement. Input (1,0) gives 90.
            float rot_z                             = Mathf.Atan2(diff.x, -diff.y) * Mathf.Rad2Deg;
            // SmoothDampAngle takes the shorter way around 360 degrees.
            m_Angle                                 = Mathf.SmoothDampAngle(m_Angle, rot_z, ref m_AngleVelocity, m_RotationSmoothTime);
            transform.eulerAngles                   = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, m_Angle);
        }
    }

    public override void TakeDamage(int _Damage)
    {
        base.TakeDamage(_Damage);
        // Resetting the timer to 0 ignores further hits until it passes the duration again.
        if (m_InvincibilityTimer > m_InvincibilityDuration)
        {
            m_InvincibilityTimer = 0.0f;
            HP -= _Damage;
            m_SaveManager.SetLife(HP);
            // Hit feedback plays only if the particles are not already running and the hit was not
            // fatal.
            if(HP > 0 && m_HitParticles.isStopped)
            {
                m_HitParticles.Play();
                m_AudioManager.PlayHurt();
            }
            if (HP <= 0)
            {
                // On death the saved game is cleared and game over is flagged before this
                // character and its twin die.
                m_SaveManager.ClearGame();
                m_SaveManager.SetGameOver(1);
                Die();
                m_Twin.Die();
                m_AudioManager.PlayDie();
            }
        }
    }

    public override void OnAction(bool _OnAction)
    {
        base.OnAction(_OnAction);
        // Runs whenever this side's button changes. The swap needs both buttons held, and buffer
        // keeps this position before Jump overwrites it.
        if (m_IsActionOn && m_Twin.IsActionOn())
        {
            Vector3 buffer                              = m_Transform.position;
            Jump(m_TwinTr.position);
            m_Twin.Jump(buffer);
        }
    }

    public override void OnAction2(bool _OnAction)
    {
        base.OnAction2(_OnAction);
        if (m_IsAction2On && m_Twin.IsAction2On())
        {

            // A level-up is requested only while action2 is held on both characters.
            m_GameManager.TryToLevelUp();
        }
    }
}
