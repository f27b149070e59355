/*
 * Each frame, pulls the object toward the main player and pushes it away from the weapon player
 * whenever it lies inside that player's m_GravityRadius, applying attraction first. Distances are
 * measured from the collider centre, which is the position plus the collider offset scaled by
 * localScale. After each move that offset is subtracted again, so the transform follows the
 * centre.
 */
using UnityEngine;

public class BehaviourHasGravity : MonoBehaviour
{
    //// Infos or buffered values from other scripts
    private Player_Weapon m_PlayerWeapon;
    private Transform m_PlayerWeaponTr;
    private Player_Main m_PlayerMain;
    private Transform m_PlayerMainTr;
    private Collider2D m_Collider;
    private StatsManager m_StatsManager;

    void Awake()
    {
        m_PlayerWeapon = SingletonMB<Player_Weapon>.Instance;
        m_PlayerWeaponTr = m_PlayerWeapon.transform;
        m_PlayerMain = SingletonMB<Player_Main>.Instance;
        m_PlayerMainTr = m_PlayerMain.transform;
        m_Collider = GetComponent<Collider2D>();

        m_StatsManager = SingletonMB<StatsManager>.Instance;
    }

    void Update()
    {
        ApplyAttraction();
        ApplyRepulsion();
    }

    void ApplyRepulsion() {
        Vector3 center = m_Collider.offset * transform.localScale;

        // As with attraction, the push grows as the object gets closer: at radius 3 and distance 1
        // the step is (3 - 1) * m_GravityFactor * deltaTime.
        float distance = Vector3.Distance(transform.position + center, m_PlayerWeaponTr.position);
        if (distance < m_PlayerWeapon.m_GravityRadius) {
            // A negative maximum distance makes MoveTowards move away from the target, which turns
            // the same call into repulsion.
            transform.position = Vector3.MoveTowards(transform.position + center, m_PlayerWeaponTr.position, -(m_PlayerWeapon.m_GravityRadius - distance) * m_StatsManager.m_GravityFactor * Time.deltaTime) - center;
        }
    }

    void ApplyAttraction() {
        Vector3 center = m_Collider.offset * transform.localScale;

        float distance = Vector3.Distance(transform.position + center, m_PlayerMainTr.position);
        if (distance < m_PlayerMain.m_GravityRadius) {
            transform.position = Vector3.MoveTowards(transform.position + center, m_PlayerMainTr.position, (m_PlayerMain.m_GravityRadius - distance) * m_StatsManager.m_GravityFactor * Time.deltaTime) - center;
        }
    }
}
