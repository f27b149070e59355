/*
 * Gives an object hit points. TakeDamage lowers them and plays an impact sound, and the next
 * Update that finds them at zero or below calls Die. Die awards the base enemy points and detaches
 * the death particle effect to the sprite child's position. It then gives the effect a SelfDestroy
 * with a delay of 5, plays it and destroys the object.
 */
using UnityEngine;

public class BehaviourTakeDamage : MonoBehaviour
{
    public int m_Max_HP = 1;

    public ParticleSystem m_DeathEffect;

    private int m_HP;

    private AudioManager m_AudioManager;
    protected ScoreCounter m_ScoreCounter;
    private SpriteRenderer m_SpriteRenderer;
    private Collider2D m_collider;

    void Awake() {
        m_AudioManager = SingletonMB<AudioManager>.Instance;
        m_ScoreCounter = SingletonMB<ScoreCounter>.Instance;

        m_collider = GetComponent<Collider2D>();
        if (m_collider == null) {
            Debug.LogError("[BehaviourTakeDamage] BehaviourTakeDamage can't find any Collider2D on " + gameObject.name);
        }

        // Takes the SpriteRenderer of the first direct child that has one. The object's own
        // renderer and deeper descendants are not searched.
        foreach (Transform item in transform) {
            m_SpriteRenderer = item.GetComponent<SpriteRenderer>();
            if (m_SpriteRenderer != null) {
                break;
            }
        }
        if (m_SpriteRenderer == null) {
            Debug.LogError("[BehaviourTakeDamage] BehaviourTakeDamage can't find any sprite in  " + gameObject.name + "'s children");
        }

        m_HP = m_Max_HP;
    }

    void Update() {
        // Death is checked here rather than in TakeDamage, so several hits in one frame still lead
        // to a single Die call before the object is destroyed.
        if (m_HP <= 0) {
            Die();
        }
    }

    public void TakeDamage(int _Damages) {
        m_HP -= _Damages;
        m_AudioManager.PlayImpact();
    }

    private void Die() {
        m_ScoreCounter.GivePoints(m_ScoreCounter.m_BasePointsForEnemy);

        m_DeathEffect.gameObject.AddComponent<SelfDestroy>().m_Delay = 5;

        Transform trans = m_DeathEffect.transform;
        // Unparenting lets the effect outlive Destroy(gameObject), which removes this object and
        // its children. Resetting rotation and scale drops the transform it inherited from the
        // enemy.
        trans.SetParent(null);
        trans.position = m_SpriteRenderer.transform.position;
        trans.rotation = Quaternion.identity;
        trans.localScale = Vector3.one;

        m_DeathEffect.Play();
        Destroy(gameObject);
    }
}
