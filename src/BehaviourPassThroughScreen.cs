/*
 * Spawns the object one unit right of the camera bounds at a random height, then moves it left
 * each frame at m_Speed scaled by the StatsManager speed factor. The object is destroyed once it
 * is more than 250 units left of the view's minimum X.
 */
using UnityEngine;

public class BehaviourPassThroughScreen : MonoBehaviour
{
    public float m_Speed = 0.2f;

    private StatsManager m_StatsManager;

    void Awake()
    {
        Vector3 pos = Vector3.zero;
        pos.x = SingletonMB<MainCamera>.Instance.maxX + 1;
        pos.y = Random.Range(SingletonMB<MainCamera>.Instance.minY, SingletonMB<MainCamera>.Instance.maxY);
        transform.position = pos;

        m_StatsManager = SingletonMB<StatsManager>.Instance;
    }

    void Update()
    {
        transform.Translate(-(m_Speed * Time.deltaTime * m_StatsManager.m_SpeedFactor), 0, 0);

        if (transform.position.x < SingletonMB<MainCamera>.Instance.minX - 250) {
            Destroy(gameObject);
        }
    }
}
