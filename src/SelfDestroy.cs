using UnityEngine;

/// <summary>
/// Destroys its GameObject m_Delay seconds after it starts.
/// </summary>
public class SelfDestroy : MonoBehaviour
{
    public float m_Delay;

    void Start()
    {
        Destroy(gameObject, m_Delay);
    }
}
