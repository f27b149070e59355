/*
 * Base for input sources: Awake finds an IControl component on the same GameObject, which
 * subclasses then send input to.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{
    protected IControl m_Control;

    /// <summary>
    /// Set m_Control.
    /// </summary>
    protected virtual void Awake()
    {
        m_Control = GetComponent<IControl>();
    }
}
