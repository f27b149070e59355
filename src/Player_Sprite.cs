/*
 * Shows one child sprite per player level and handles tinting and fading. At Start the direct
 * children are collected in order. The child whose index equals the saved level is activated and
 * the others deactivated, and each level-up event does the same. The active child's nested TailEnd
 * transform is passed to the ink splatter. BlinkInvicibility fades the active sprite's alpha using
 * a curve, and ChangeColor tints the listed renderers.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player_Sprite : MonoBehaviour
{
    public AnimationCurve                      m_BlinkingSpeedCurve;                             // Curve from 0 to 1 (get duration, blink duration every duration)
    public inkSplatter                         m_InkSplatter;
    public List<SpriteRenderer>                m_Renderers;                                      // Sprites to change s color
    List<GameObject>                           m_Sprites;                                        // Sprites to choice
    SpriteRenderer                             m_CurrentSprite;                                  // Reference to current sprite
    Transform                                  m_TailEnd;
    GameManager                                m_GameManager;
    SaveManager                                m_SaveManager;

    void Awake()
    {
        m_GameManager                   = SingletonMB<GameManager>.Instance;
        m_SaveManager                   = SingletonMB<SaveManager>.Instance;
        m_GameManager.onLevelUp         += ChangeSprite;
    }

    // Start is called before the first frame update
    void Start()
    {
        m_Sprites               = new List<GameObject>();
        foreach (Transform tr in transform)
        {
            m_Sprites.Add(tr.gameObject);
        }
        ChangeSprite(m_SaveManager.GetLevel());
    }

    public void ChangeSprite(int _Level)
    {
        // An out-of-range level only logs an error. The loop then deactivates every child, so no
        // sprite is shown.
        if (_Level >= m_Sprites.Count)
        {
            Debug.LogError("No sprite defined for level " + _Level);
        }
        for (int i = 0; i < m_Sprites.Count; i++)
        {
            if (i == _Level)
            {
                m_Sprites[i].SetActive(true);
                SetTailEnd(m_Sprites[i].transform);
                // m_CurrentSprite is what BlinkInvicibility fades, so it follows the active level.
                m_CurrentSprite         = m_Sprites[i].GetComponent<SpriteRenderer>();
            }
            else
            {
                m_Sprites[i].SetActive(false);
            }
        }
    }

    void SetTailEnd(Transform root)
    {
        m_TailEnd                       = null;
        FindTailEnd(root);
        if (m_TailEnd == null)
        {
            Debug.LogError(root.name + " needs a component named TailEnd.");
        }
        m_InkSplatter.tailEnd           = m_TailEnd;
    }

    void FindTailEnd(Transform root)
    {
        foreach (Transform tr in root)
        {
            // The search goes on after a match, so the last TailEnd found depth-first wins.
            if (tr.name.CompareTo("TailEnd") == 0)
            {
                m_TailEnd               = tr;
            }
            FindTailEnd(tr);
        }
    }

    public void BlinkInvicibility(float coef)
    {
        Color color                     = m_CurrentSprite.color;
        if (coef < 1.0f)
        {
            // The alpha runs from 0.2 to 1.0 as the cosine of the curve value in radians. A value
            // of 0 gives 1.0 and a value of π gives 0.2.
            color.a                     = 0.2f + 0.4f*(1.0f + Mathf.Cos(m_BlinkingSpeedCurve.Evaluate(coef)));
        }
        else
        {
            // After invincibility the alpha eases back toward 1. With a deltaTime of 0.016 it
            // covers 98.4% of the gap each frame.
            color.a                     = Mathf.Lerp(color.a, 1.0f, 1.0f - Time.deltaTime);
        }
        m_CurrentSprite.color           = color;
    }

    public void ChangeColor(Color _Color)
    {
        for (int i = 0; i < m_Renderers.Count; i++)
        {
            m_Renderers[i].color               = _Color;
        }
    }
}
