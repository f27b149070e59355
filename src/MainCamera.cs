/*
 * Computes once, in Awake, the world-space rectangle seen by the attached camera and exposes it
 * through read-only bounds. Viewport (0,0) gives the minimum corner and (1,1) the maximum. The
 * values are not recomputed if the camera later moves or changes size.
 */
using UnityEngine;

public class MainCamera : SingletonMB<MainCamera> {
    Camera m_Camera;
    Transform m_Transform;
    Vector3 m_PosBuffer;
    float m_MinX;
    float m_MaxX;
    float m_MinY;
    float m_MaxY;

    public float minX
    {
        get { return m_MinX; }
    }

    public float maxX
    {
        get { return m_MaxX; }
    }

    public float minY
    {
        get { return m_MinY; }
    }

    public float maxY
    {
        get { return m_MaxY; }
    }

    private void Awake()
    {
        m_Camera = GetComponent<Camera>();
        m_Transform = transform;
        m_PosBuffer = m_Camera.ViewportToWorldPoint(Vector3.zero);
        m_MinX = m_PosBuffer.x;
        m_MinY = m_PosBuffer.y;
        m_PosBuffer = m_Camera.ViewportToWorldPoint(Vector3.one);
        m_MaxX = m_PosBuffer.x;
        m_MaxY = m_PosBuffer.y;
        m_PosBuffer = m_Transform.position;
    }
}
