using UnityEngine;

/// <summary>
/// A screen of the UI: hidden when it wakes, then shown or hidden with its GameObject.
/// </summary>
public class View<T> : SingletonMB<T> where T : MonoBehaviour
{
    protected bool m_Visible;

    protected virtual void Awake()
    {
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        m_Visible = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        m_Visible = false;
    }
}
