/*
 * Controls the weapon twin, which is tied to Player_Main by an elastic band and attacks by dashing
 * toward it. Each FixedUpdate moves it from input and elastic pull, turns it, advances the attack
 * state machine, applies the distance limit and burst damage, then eases the transform toward
 * m_PosBuffer. The attack cycles through WAITING, READY, ATTACKING and RECOVERING, then back to
 * WAITING. Holding the stretched band steady arms it, letting go of the stick fires the dash, and
 * recovery passes part of the impulse to the twin. Both twins pressing an action together swaps
 * their places or tries a level up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player_Weapon : Player<Player_Weapon>, IControl
{
    #region ENUM

    public enum AttackPhase
    {
        WAITING,
        READY,
        ATTACKING,
        WAITING_COMBO,
        DOING_COMBO,
        RECOVERING,
    }
    #endregion

    #region CONSTANTS

    /// <summary>
    /// Caps how many hits one cast or overlap query records; hits beyond ten in a single step are
    /// ignored.
    /// </summary>
    private const int c_MaxHitCount = 10;
    #endregion

    [Header("Specific Weapon")]
    [Range(0, 1)]
    public float m_RotationSmoothTime = 0.1f;
    public LineRenderer m_CenterLine;
    public SpriteRenderer m_AimSprite;
    public ParticleSystem m_AttackReadyParticles;
    public ParticleSystem m_AttackBlastParticles;

    public int m_Damages = 1;
    public float m_DamageFreezeDuration = 0.2f;

    // Private // 
    private float m_Angle;
    private float m_AngleVelocity;
    private Color m_ColorBuffer;

    /// <summary>
    /// Set by ApplyMovement each step it runs and read by ApplyLimits and the attack code; they
    /// keep their last values while ATTACKING skips ApplyMovement.
    /// </summary>
    private float m_TwinDistance;
    private float m_ElasticityPercent;

    private int m_EnemyMask;
    /// <summary>
    /// Both casts in ComputeAttack share m_CastHitBuffer, so the obstacle cast overwrites the enemy
    /// hits after they have been handled.
    /// </summary>
    private RaycastHit2D[] m_CastHitBuffer;
    private Collider2D[] m_OverlapHitBuffer;

    #region WEAPON_ATTACK
    private Vector3 m_OldInputBuffer;
    public AttackPhase m_AttackPhase;

    private float m_AttackPowerPercent;
    private Vector3 m_AttackOrg;
    private Vector3 m_AttackDest;
    private float m_AttackTime;
    private float m_AttackDuration;
    /// <summary>
    /// These add up the per-step stick change over the trigger window in WAITING, to tell a held
    /// stick from a moving one.
    /// </summary>
    private int m_InputTestCount;
    private float m_InputXTestValue;
    private float m_InputYTestValue;

    private BehaviourTakeDamage m_Target;
    #endregion

    Player_Main m_Twin;
    private Transform m_TwinTr;




    #region METHODS

    protected override void Awake()
    {
        base.Awake();
        // The saved life count is the main character's; the twin's HP must not overwrite it on a new loop.
        m_GameManager.onLevelUp -= OnLevelUp;
        m_AimSprite.enabled = false;
        m_CenterLine.positionCount = 2;
        m_CenterLine.enabled = false;

        m_Twin = Player_Main.Instance;
        m_TwinTr = m_Twin.transform;

        m_ColorBuffer = Color.white;

        m_EnemyMask = LayerMask.GetMask("Enemy");

        m_OverlapHitBuffer = new Collider2D[c_MaxHitCount];
        m_CastHitBuffer = new RaycastHit2D[c_MaxHitCount];

        // Starting in RECOVERING makes the weapon wait m_AttackRecovery before it can begin
        // arming.
        ChangeAttackPhase(AttackPhase.RECOVERING);
    }

    public void FixedUpdate()
    {
        if (HP <= 0)
        {
            return;
        }

        Update();

        // The offset is rebuilt from zero every step from input and elasticity.
        m_MovementOffset = Vector3.zero;

        // While ATTACKING, ComputeAttack sets m_PosBuffer directly along the dash, so input and
        // elastic pull are left out.
        if (m_AttackPhase != AttackPhase.ATTACKING)
        {
            ApplyMovement();
            ApplyCharge();
        }

        if (PlayerPrefs.GetInt("GameOver") == 1)
        {
            m_CenterLine.gameObject.SetActive(false);
            m_AimSprite.gameObject.SetActive(false);
            m_AttackReadyParticles.gameObject.SetActive(false);
            m_AttackBlastParticles.gameObject.SetActive(false);
        }

        LookAtDest();

        ComputeAttack();

        ApplyLimits();
        if (m_IsBursting)
        {
            ComputeBurst();
        }

        m_PosBuffer += m_MovementOffset * Time.deltaTime;

        // The transform eases toward m_PosBuffer by the m_PlayerInputLatency fraction each step
        // instead of jumping to it.
        m_Transform.position = Vector3.Lerp(m_Transform.position, m_PosBuffer, m_Stats.m_PlayerInputLatency);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        ResolveCollision(other.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        ResolveCollision(other.gameObject);
    }

    private void ResolveCollision(GameObject _GameObject)
    {
        BehaviourDoDamage behaviour = _GameObject.GetComponent<BehaviourDoDamage>();
        if (behaviour != null)
        {
            // Damage sources hurt the weapon only when their playerBlack flag is set.
            if (behaviour.playerBlack)
            {
                TakeDamage(behaviour.m_Damages);
            }
        }
    }

    private void LookAtDest()
    {
        Vector3 l_Dir = m_TwinTr.position - m_Transform.position;
        // Atan2(x, -y) gives 0 for a direction straight down and 90 for one to the right, so the
        // object's local down axis turns toward the target.
        float l_DestAngle = Mathf.Atan2(l_Dir.x, -l_Dir.y) * Mathf.Rad2Deg;

        // While arming, a non-zero stick input turns the weapon toward the stick instead of the
        // twin.
        if(m_AttackPhase == AttackPhase.WAITING && m_InputBuffer != Vector3.zero)
        {
            l_DestAngle = Mathf.Atan2(m_InputBuffer.x, -m_InputBuffer.y) * Mathf.Rad2Deg;
        }

        m_Angle = Mathf.SmoothDampAngle(m_Angle, l_DestAngle, ref m_AngleVelocity, m_RotationSmoothTime);

        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, m_Angle);
    }

    /// <summary>
    /// Adds stick movement, then computes the stretch once the twin is farther away than the
    /// minimum distance. With distances of 2 and 6 and the twin 4 away, the curve is read at (4 -
    /// 2) / (6 - 2) = 0.5, and the result also sets the tether line's alpha.
    /// </summary>
    private void ApplyMovement()
    {
        Vector2 l_CenterDistance = GetCenterDistance();

        m_MovementOffset += m_InputBuffer * m_Stats.m_WeaponSpeed;

        Vector3 l_Diff = m_TwinTr.position - m_PosBuffer;
        m_ChargeDirection = l_Diff.normalized;
        m_TwinDistance = l_Diff.magnitude;
        if (m_TwinDistance > l_CenterDistance.x)
        {
            float l_DampDist = Mathf.Clamp(m_TwinDistance, l_CenterDistance.x, l_CenterDistance.y) - l_CenterDistance.x;
            float l_AreaDist = l_CenterDistance.y - l_CenterDistance.x;
            m_ElasticityPercent = m_Stats.m_ElasticityCurve.Evaluate(l_DampDist / l_AreaDist);
            m_CenterLine.enabled = true;
            m_ColorBuffer.a = m_ElasticityPercent;
            m_CenterLine.startColor = m_ColorBuffer;
            m_CenterLine.endColor = m_ColorBuffer;
            m_CenterLine.SetPosition(0, m_Transform.position);
            m_CenterLine.SetPosition(1, m_TwinTr.position);

            if (m_IsInputMoving)
            {
                Vector3 l_OffsetCompensation = Vector3.zero;
                // A negative dot product means the input moves away from the twin. Only that part
                // is removed, scaled by the stretch, so moving sideways or inward keeps full
                // speed.
                if (Vector3.Dot(m_MovementOffset, l_Diff) < 0)
                {
                    l_OffsetCompensation = Vector3.Project(m_MovementOffset, -l_Diff);
                }
                m_MovementOffset -= l_OffsetCompensation * m_ElasticityPercent; // Rendre moins de weapon speed si twin speed   
            }
            else
            {
                // With no input, the stretch sets m_ChargeForce, paired with m_ChargeDirection
                // toward the twin; the curve is read a second time, with the stretch as its input.
                m_ChargeForce = Mathf.Lerp(0, m_Stats.m_ElasticityForce, m_Stats.m_ElasticityCurve.Evaluate(m_ElasticityPercent));
            }
        }
        else
        {
            m_CenterLine.enabled = false;
        }
    }

    /// <summary>
    /// While the stick is moved, overshoot past the maximum distance is undone along the direction
    /// to the twin: with a maximum of 6 and the twin 6.5 away, the weapon moves 0.5 closer.
    /// </summary>
    protected override void ApplyLimits()
    {
        Vector2 l_CenterDistance = GetCenterDistance();
        float l_DiffDist = m_TwinDistance - l_CenterDistance.y;
        if (m_IsInputMoving && l_DiffDist > 0)
        {
            m_PosBuffer += m_ChargeDirection * l_DiffDist;
        }
    }

    /// <summary>
    /// x is the distance where stretching starts and y the maximum; a burst scales both by
    /// m_BurstPlayerDistanceMult.
    /// </summary>
    private Vector2 GetCenterDistance()
    {
        Vector2 l_Result = new Vector2(m_Stats.m_MinCenterDistance, m_Stats.m_MaxCenterDistance);
		if (m_IsBursting)
		{
            l_Result *= m_Stats.m_BurstPlayerDistanceMult;
		}
        return l_Result;
    }

    private void ChangeAttackPhase(AttackPhase _Phase)
    {
        switch(_Phase)
        {
            case AttackPhase.WAITING:
                // Entering WAITING restarts the steadiness window and clears its sums.
                m_AttackTime = Time.time;
                m_InputTestCount = 0;
                m_InputXTestValue = 0;
                m_InputYTestValue = 0;
                m_OldInputBuffer = m_InputBuffer;
                break;
            case AttackPhase.READY:
                m_AudioManager.PlayShotReady();
                break;
            case AttackPhase.ATTACKING:
                m_AttackTime = Time.time;
                m_AimSprite.enabled = false;

                m_AttackReadyParticles.Stop();
                m_AttackBlastParticles.Play();

                m_AttackOrg = m_Transform.position;
                Vector2 l_CenterDistance = GetCenterDistance();
                // The dash runs from the current position toward the twin for the maximum distance
                // times m_AttackRangeFactor, so a maximum of 6 and a factor of 2 give 12 units.
                // Its duration grows with that length.
                m_AttackDest = m_AttackOrg + m_ChargeDirection * l_CenterDistance.y * m_Stats.m_AttackRangeFactor;
                m_AttackDuration = m_Stats.m_AttackDurationFactor * (m_AttackDest - m_AttackOrg).magnitude;

                m_AudioManager.PlayShot();
                break;
            case AttackPhase.RECOVERING:
                m_AttackTime = Time.time;
                // Recovery turns the armed stretch into an impulse: half of the curve-weighted
                // impulse force is kept here, and a fifth of that goes to the twin in the same
                // direction.
                m_ChargeForce = Mathf.Lerp(0, m_Stats.m_ElasticityImpulseForce, m_Stats.m_ElasticityInpulseCurve.Evaluate(m_AttackPowerPercent)) * 0.5f;
                m_Twin.SetCharge(m_ChargeDirection, m_ChargeForce * 0.2f);
                break;
        }
        m_AttackPhase = _Phase;
    }

    private void ComputeAttack()
    {
        switch(m_AttackPhase)
        {
            case AttackPhase.WAITING:
                // Below m_RatioToAttack, the timer and the previous input keep resetting, so
                // arming only counts time spent stretched.
                if (m_ElasticityPercent < m_Stats.m_RatioToAttack)
                {
                    m_AttackTime = Time.time;
                    m_OldInputBuffer = m_InputBuffer;
                }
                else
                {
                    if (Time.time - m_AttackTime < m_Stats.m_AttackTriggerTime)
                    {
                        m_InputXTestValue += Mathf.Abs(m_InputBuffer.x - m_OldInputBuffer.x);
                        m_InputYTestValue += Mathf.Abs(m_InputBuffer.y - m_OldInputBuffer.y);
                        m_InputTestCount++;
                    }
                    else
                    {
                        // After m_AttackTriggerTime, the mean absolute change per step decides. If
                        // both axes stayed under m_InputTolerance, the weapon becomes READY with
                        // power equal to the current stretch; otherwise the window restarts.
                        float l_InputXMean = m_InputXTestValue / m_InputTestCount;
                        float l_InputYMean = m_InputYTestValue / m_InputTestCount;
                        if (l_InputXMean < m_Stats.m_InputTolerance && l_InputYMean < m_Stats.m_InputTolerance)
                        {
                            ChangeAttackPhase(AttackPhase.READY);
                            m_AttackPowerPercent = m_ElasticityPercent;
                            m_AttackReadyParticles.Play();
                        }
                        else
                        {
                            m_AttackTime = Time.time;
                            m_InputXTestValue = 0;
                            m_InputYTestValue = 0;
                            m_InputTestCount = 0;
                        }
                    }
                    m_OldInputBuffer = m_InputBuffer;
                }
                break;
            case AttackPhase.READY:
                // Atan2(y, x) - 90 turns the aim sprite's up axis along the weapon-to-twin
                // direction, and the sprite is placed on the twin.
                Vector3 l_Dir = m_TwinTr.position - m_Transform.position;
                float l_DestAngle = Mathf.Atan2(l_Dir.y, l_Dir.x) * Mathf.Rad2Deg;

                m_AimSprite.transform.rotation = Quaternion.AngleAxis(l_DestAngle - 90, Vector3.forward);
                m_AimSprite.transform.position = m_TwinTr.position;
                m_AimSprite.enabled = true;

                // Releasing the stick, to below 0.25 magnitude, fires the dash.
                if (m_InputBuffer.magnitude < 0.25f)
                {
                    ChangeAttackPhase(AttackPhase.ATTACKING);
                }
                break;
            case AttackPhase.ATTACKING:
                float l_Percent = (Time.time - m_AttackTime) / m_AttackDuration;
                Vector3 l_PreOrg = m_PosBuffer;
                // m_AttackAcceleration maps elapsed fraction to path fraction, and the cast sweeps
                // only this step's segment, so each step tests new ground.
                m_PosBuffer = Vector3.Lerp(m_AttackOrg, m_AttackDest, m_Stats.m_AttackAcceleration.Evaluate(l_Percent));
                Vector3 l_Diff = m_PosBuffer - l_PreOrg;
                // This cast has no layer mask, so any collider with BehaviourTakeDamage in the
                // path is damaged, and each such hit starts a freeze frame.
                int l_HitCount = Physics2D.CircleCastNonAlloc(l_PreOrg, m_Stats.m_Radius, l_Diff.normalized, m_CastHitBuffer, l_Diff.magnitude);
                for (int i = 0; i < l_HitCount; ++i)
                {
                    m_Target = m_CastHitBuffer[i].transform.gameObject.GetComponent<BehaviourTakeDamage>();
                    if (m_Target != null)
                    {
                        m_Target.TakeDamage(m_Damages);
                        StartCoroutine(FreezeFrame(m_DamageFreezeDuration));
                    }
                }
                // Hitting a weapon obstacle ends the dash early by forcing the fraction to 1; only
                // the first obstacle hit is checked.
                if (Physics2D.CircleCastNonAlloc(l_PreOrg, m_Stats.m_Radius, l_Diff.normalized, m_CastHitBuffer, l_Diff.magnitude, m_ObstacleMask) > 0)
				{
                    if (m_CastHitBuffer[0].transform.GetComponent<BehaviourBlock>() != null && m_CastHitBuffer[0].transform.GetComponent<BehaviourBlock>().m_ToBlock == MapObjectType.OBSTACLE_WEAPON)
                    {
                        l_Percent = 1f;
                    }
                }
                if (l_Percent >= 1)
                {
                    ChangeAttackPhase(AttackPhase.RECOVERING);
                }
                break;
            case AttackPhase.RECOVERING:
                if (Time.time - m_AttackTime > m_Stats.m_AttackRecovery)
                {
                    ChangeAttackPhase(AttackPhase.WAITING);
                }
                m_AttackBlastParticles.Stop();
                break;
        }
    }

    private void ComputeBurst()
    {
        // Every damageable collider within m_Radius takes damage on each fixed step while the
        // burst lasts.
        int l_HitCount = Physics2D.OverlapCircleNonAlloc(m_Transform.position, m_Stats.m_Radius, m_OverlapHitBuffer);
        for (int i = 0; i < l_HitCount; ++i)
        {
            m_Target = m_OverlapHitBuffer[i].transform.gameObject.GetComponent<BehaviourTakeDamage>();
            if (m_Target != null)
            {
                m_Target.TakeDamage(m_Damages);
            }
        }
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time, so the wait is multiplied by the same 0.0001 as the time
    /// scale. A 0.2 duration waits 0.00002 scaled seconds, which is about 0.2 real seconds.
    /// </summary>
    IEnumerator FreezeFrame(float duration)
    {
        Time.timeScale = 0.0001f;
        yield return new WaitForSeconds(duration * 0.0001f);
        Time.timeScale = 1f;
        yield return 0f;
    }

    /// <summary>
    /// The swap happens only when both twins hold their action. The weapon's position is read
    /// before Jump, so the twin's target is where the weapon stood.
    /// </summary>
    public override void OnAction(bool _OnAction)
    {
        base.OnAction(_OnAction);
        if (m_IsActionOn && m_Twin.IsActionOn())
        {
            Vector3 l_WeaponPos = m_Transform.position;
            Jump(m_TwinTr.position);
            m_Twin.Jump(l_WeaponPos);
        }
    }

    public override void OnAction2(bool _OnAction)
    {
        // A level up is attempted only when both twins hold their second action.
        base.OnAction2(_OnAction);
        if (m_IsAction2On && m_Twin.IsAction2On())
        {
            m_GameManager.TryToLevelUp();
        }
    }

	#endregion

	#region GIZMOS
	private void OnDrawGizmos()
    {
        if (StatsManager.Instance != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, StatsManager.Instance.m_MinCenterDistance);
            Gizmos.DrawWireSphere(transform.position, StatsManager.Instance.m_MaxCenterDistance);

            Gizmos.color = Color.magenta;
            // The magenta ring sits at the maximum distance times m_RatioToAttack, and the black
            // line points toward the twin.
            Gizmos.DrawWireSphere(transform.position, StatsManager.Instance.m_MaxCenterDistance * StatsManager.Instance.m_RatioToAttack);

            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, StatsManager.Instance.m_Radius);
        }

        Gizmos.color = Color.black;
        if (m_Twin != null)
        {
            Gizmos.DrawLine(transform.position, transform.position + (m_Twin.transform.position - transform.position).normalized * 100);
        }
    }

    #endregion
}
