/*
 * Makes an object chase a player. Awake caches the two player singletons and the main camera, then
 * places the object just outside a random edge of the camera bounds. Each Update picks a target by
 * m_PlayerToFollow, taking the nearer player for PLAYER_BOTH. FollowPlayer then moves the object
 * toward that target at m_Speed units per second and turns the optional Enemy component to face
 * it.
 */
using UnityEngine;

public class BehaviourFollow : MonoBehaviour
{
    private Transform m_Transform;
    private MainCamera m_MainCamera;

    public enum PlayerToFollow
    {
        PLAYER_MAIN,
        PLAYER_WEAPON,
        PLAYER_BOTH
    }
    public PlayerToFollow m_PlayerToFollow;

    public float m_Speed = 0.2f;
    public float m_MinLookAtDistance = 0.3f;

    private Enemy m_Enemy;

    private Player_Weapon m_PlayerWeapon;
    private Transform m_PlayerWeaponTr;
    private Player_Main m_PlayerMain;
    private Transform m_PlayerMainTr;

    void Awake()
    {
        m_Transform = transform;
        m_MainCamera = SingletonMB<MainCamera>.Instance;
        
        m_PlayerWeapon = SingletonMB<Player_Weapon>.Instance;
        m_PlayerWeaponTr = m_PlayerWeapon.transform;
        m_PlayerMain = SingletonMB<Player_Main>.Instance;
        m_PlayerMainTr = m_PlayerMain.transform;
        if (m_PlayerMain == null || m_PlayerWeapon == null) {
            Debug.LogError("[BehaviourFollow] Couldn't find one of the players");
            Destroy(this.gameObject);
        }

        // The integer Random.Range excludes its upper bound, so order runs from 0 to 3. Cases 1, 2
        // and 3 place the object above, left of and below the view, and 0 falls to the default,
        // right of the view. Each spot is one unit outside the bounds at a random point along that
        // edge.
        int order = Random.Range(0, 4);
        Vector3 position = Vector3.zero;
        switch (order) {
            case 1:
                position.x = Random.Range(m_MainCamera.minX, m_MainCamera.maxX);
                position.y = m_MainCamera.maxY + 1;
                break;
            case 2:
                position.x = SingletonMB<MainCamera>.Instance.minX - 1;
                position.y = Random.Range(m_MainCamera.minY, m_MainCamera.maxY);
                break;
            case 3:
                position.x = Random.Range(m_MainCamera.minX, m_MainCamera.maxX);
                position.y = m_MainCamera.minY - 1;
                break;
            default:
                position.x = m_MainCamera.maxX + 1;
                position.y = Random.Range(m_MainCamera.minY, m_MainCamera.maxY);
                break;
        }
        m_Transform.position = position;
        m_Enemy = gameObject.GetComponent<Enemy>();
    }

    void Update()
    {
        if (m_PlayerToFollow == PlayerToFollow.PLAYER_MAIN) {
            FollowPlayer(m_PlayerMainTr);
        } else if (m_PlayerToFollow == PlayerToFollow.PLAYER_WEAPON) {
            FollowPlayer(m_PlayerWeaponTr);
        } else {
            // Ties go to the main player, because the weapon player is chosen only when it is
            // strictly nearer.
            if (Vector3.Distance(m_Transform.position, m_PlayerMainTr.position) > Vector3.Distance(m_Transform.position, m_PlayerWeaponTr.position)) {
                FollowPlayer(m_PlayerWeaponTr);
            } else {
                FollowPlayer(m_PlayerMainTr);
            }
        }
    }

    void FollowPlayer(Transform _Target) {
        // Within m_MinLookAtDistance (0.3 by default) the object neither moves nor turns, so it
        // keeps its last position and facing.
        if (Vector2.Distance(_Target.position, m_Transform.position) > m_MinLookAtDistance) {
            // MoveTowards never overshoots the target. At the default speed of 0.2 and 60 frames
            // per second, each step is about 0.0033 units.
            m_Transform.position = Vector3.MoveTowards(m_Transform.position, _Target.position, m_Speed * Time.deltaTime);
            if (m_Enemy != null) {
                m_Enemy.LookAt(_Target.position);
            }
        }
    }
}
