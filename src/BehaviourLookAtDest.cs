/*
 * Each frame, rotates the object about Z to face the direction it moved since the previous frame.
 */
using UnityEngine;

public class BehaviourLookAtDest : MonoBehaviour
{
    private Vector3 m_PrevPos;
    private Vector3 m_Pos;

    void Awake() {
        m_PrevPos = transform.position;
        m_Pos = transform.position;
    }

    void Update()
    {
        m_PrevPos = m_Pos;
        m_Pos = transform.position;

        Vector2 dir = m_Pos - m_PrevPos;
        if (dir != Vector2.zero) { // Else, keep previous direction
            // Atan2 gives the heading, so a move of (0, 1) gives 90 degrees.
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, angle);
        }
    }
}
