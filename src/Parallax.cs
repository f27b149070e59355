using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background of one level; ParallaxManager fades it in and out through its children's sprites.
/// </summary>
public class Parallax : MonoBehaviour
{
    private List<SpriteRenderer> m_Elements;

    public void SetupElements()
    {
        m_Elements = new List<SpriteRenderer>();
        foreach (Transform lChild in transform)
        {
            SpriteRenderer lRenderer = lChild.GetComponent<SpriteRenderer>();
            if (lRenderer != null)
            {
                m_Elements.Add(lRenderer);
            }
        }
    }

    public void SetAlpha(float _Alpha)
    {
        for (int i = 0; i < m_Elements.Count; ++i)
        {
            Color lColor = m_Elements[i].color;
            lColor.a = _Alpha;
            m_Elements[i].color = lColor;
        }
    }
}
