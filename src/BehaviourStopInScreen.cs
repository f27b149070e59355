/*
 * Spawns the object just outside a random edge of the camera bounds and picks a random destination
 * inside those bounds. Each frame it moves toward that destination at m_Speed scaled by the
 * StatsManager speed factor, and it stops there because MoveTowards never overshoots. An optional
 * Enemy component is turned to face the destination every frame.
 */
using UnityEngine;

public class BehaviourStopInScreen : MonoBehaviour
{
    public float m_Speed = 0.2f;

    private Vector3 m_Dest;

    private StatsManager m_StatsManager;
    private Enemy m_Enemy;

    void Awake()
    {
        // The integer Random.Range gives 0 to 3. Cases 1, 2 and 3 spawn above, left of and below
        // the view, and 0 falls to the default, right of the view, one unit outside.
        int order = Random.Range(0, 4);
        Vector3 position = Vector3.zero;
        switch (order) {
            case 1:
                position.x = Random.Range(SingletonMB<MainCamera>.Instance.minX, SingletonMB<MainCamera>.Instance.maxX);
                position.y = SingletonMB<MainCamera>.Instance.maxY + 1;
                break;
            case 2:
                position.x = SingletonMB<MainCamera>.Instance.minX - 1;
                position.y = Random.Range(SingletonMB<MainCamera>.Instance.minY, SingletonMB<MainCamera>.Instance.maxY);
                break;
            case 3:
                position.x = Random.Range(SingletonMB<MainCamera>.Instance.minX, SingletonMB<MainCamera>.Instance.maxX);
                position.y = SingletonMB<MainCamera>.Instance.minY - 1;
                break;
            default:
                position.x = SingletonMB<MainCamera>.Instance.maxX + 1;
                position.y = Random.Range(SingletonMB<MainCamera>.Instance.minY, SingletonMB<MainCamera>.Instance.maxY);
                break;
        }
        transform.position = position;

        // The destination is drawn only once, with z at 0, so after arriving the object stays put.
        m_Dest = new Vector3(Random.Range(SingletonMB<MainCamera>.Instance.minX, SingletonMB<MainCamera>.Instance.maxX),
                             Random.Range(SingletonMB<MainCamera>.Instance.minY, SingletonMB<MainCamera>.Instance.maxY), 0);

        m_Enemy = gameObject.GetComponent<Enemy>();

        m_StatsManager = SingletonMB<StatsManager>.Instance;
    }

    void Update()
    {
        // With speed 0.2, a speed factor of 1.5 and 60 frames per second, the step is 0.005 units
        // per frame.
        float speed = m_Speed * Time.deltaTime * m_StatsManager.m_SpeedFactor;
        transform.position = Vector3.MoveTowards(transform.position, m_Dest, speed);

        if (m_Enemy != null) {
            m_Enemy.LookAt(m_Dest);
        }
    }
}
